using UnityEngine;

/// <summary>
/// On-screen stick: Direction is the touch input; while ControllingByTouch it is handed to the
/// player's movement every frame.
/// </summary>
public class Joystick : MonoBehaviour
{
    public bool ControllingByTouch = true;
    public Vector3 Direction;

    private void Update()
    {
        if (ControllingByTouch)
            PlayerMovement._instance.Move(Direction);
    }
}
