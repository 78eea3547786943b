/*
 * Base for components driven by one assigned TriggerObject: Awake wires the three abstract
 * handlers to its start, end and staying events, so _trigger must be set before Awake runs.
 */
using UnityEngine;

public abstract class INeedTrigger : MonoBehaviour
{
    [Header("Trigger")] [SerializeField] protected TriggerObject _trigger;

    public Transform takePosition;

    protected void Awake()
    {
        SubscribeToTriggers();
    }

    protected virtual void SubscribeToTriggers()
    {
        _trigger.OnTriggerStart += OnTriggerStart;
        _trigger.OnTriggerEnd += OnTriggerEnd;
        _trigger.OnTriggerStaying += OnTriggerStaying;
    }

    public abstract void OnTriggerStart(Component Flag);
    public abstract void OnTriggerEnd(Component Flag);
    public abstract void OnTriggerStaying(Component Flag);
}
