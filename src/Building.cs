using UnityEngine;

/// <summary>
/// A construction the player interacts with while standing in its trigger; each kind of building
/// says what the interaction does.
/// </summary>
public abstract class Building : MonoBehaviour
{
    public abstract void Interact(Player player);

    public abstract void StopInteracting();
}
