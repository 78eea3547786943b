using UnityEngine;

/// <summary>
/// Marks the colliders (the player's) that open an upgrade zone.
/// </summary>
public class TriggerFlag : MonoBehaviour
{
}
