using UnityEngine;

/// <summary>
/// The arcade room's machines, switched on once the room is bought.
/// </summary>
public class ArcadeControl : MonoBehaviour
{
    public void Activity(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
