/*
 * Base physics trigger that passes enter, stay and exit callbacks through the subclass's
 * CheckTrigger and re-raises accepted ones as events carrying the returned flag component. Enter
 * remembers the collider in _triggerObject and exit clears it, so stay events are raised only
 * between an accepted enter and its exit. Block suspends all three callbacks until UnBlock.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public abstract class TriggerObject : MonoBehaviour
{
    // A Fixed trigger keeps its own layer; a Shared one gives it to its whole zone.
    public enum TriggerType
    {
        Fixed,
        Shared
    }

    [field: SerializeField] public TriggerType Type { get; private set; }
    [SerializeField] private SpriteRenderer _circleSprite;
    [SerializeField] private Color _normalColor, _blockedColor;
    [SerializeField] protected Collider _myCollider;
    protected Collider _triggerObject;
    private bool _isBlocked;

    public virtual event Action<Component> OnTriggerStart;
    public virtual event Action<Component> OnTriggerEnd;
    public virtual event Action<Component> OnTriggerStaying;

    /// <summary>
    /// Sets the enter and exit listeners, replacing the ones set before.
    /// </summary>
    public void Init(Action<Component> onEnter, Action<Component> onExit)
    {
        // Plain assignment drops every handler added with +=, including the ones INeedTrigger adds
        // in Awake; OnTriggerStaying keeps its handlers.
        OnTriggerStart = onEnter;
        OnTriggerEnd = onExit;
    }

    protected virtual void UpdateTrigger()
    {
    }

    public virtual void Block()
    {
        _isBlocked = true;
    }

    public virtual void UnBlock()
    {
        _isBlocked = false;
    }

    /// <summary>
    /// Returns whether the collider counts for this trigger and, through flag, the component passed
    /// to listeners.
    /// </summary>
    protected abstract bool CheckTrigger(Collider trigger, out Component flag);

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (_isBlocked == true)
        {
            return;
        }

        if (CheckTrigger(other, out Component flag) == true)
        {
            _triggerObject = other;
            OnTriggerStart?.Invoke(flag);
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        if (_isBlocked == true)
        {
            return;
        }

        if (CheckTrigger(other, out Component flag) == true)
        {
            OnTriggerEnd?.Invoke(flag);
            // Cleared after listeners run, which stops stay events until another accepted enter.
            _triggerObject = null;
        }
    }

    protected virtual void OnTriggerStay(Collider other)
    {
        if (_isBlocked == true)
        {
            return;
        }

        if (_triggerObject == null)
        {
            return;
        }

        if (CheckTrigger(other, out Component flag) == true)
        {
            OnTriggerStaying?.Invoke(flag);
        }
    }
}
