using UnityEngine;

public class WaiterZone : MonoBehaviour
{
    /// <summary>
    /// Places taken in all waiter zones, shared by every chair.
    /// </summary>
    public static int OccupiedPlace;
}
