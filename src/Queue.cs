using UnityEngine;

/// <summary>
/// A queue; Worker is the worker a purchase puts in charge of it.
/// </summary>
public class Queue : MonoBehaviour
{
    public Worker Worker;
}
