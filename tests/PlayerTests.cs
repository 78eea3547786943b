using UnityEngine;
using Xunit;

public class PlayerTests : LevelTest
{
    [Fact]
    public void TheStickMovesThePlayer()
    {
        Level.Stick.Direction = new Vector3(1, 0, 0);
        Engine.Step(2);
        Assert.True(Level.Player.transform.position.x > 0.1f);
    }
}
