/*
 * A spot with a stand position and food type whose Animator is turned on by StartPlaying and off
 * by StopPlaying. It reports itself busy through the public _hasClient flag, which this class
 * never changes.
 */
using UnityEngine;

public class SinglePlayPlace : MonoBehaviour
{
    public Transform StandPlace;
    public ItemsType foodType;
    [HideInInspector] public Customer nextUser;
    [HideInInspector] public bool nowHasGetTired;
    [HideInInspector] public bool NeedsWorkingPlayer = true;

    private Animator _animator;

    [SerializeField]
    private SinglePlayPlace _neighbourPlace;

    public bool _hasClient;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    public void StartPlaying()
    {
        // Fetches the Animator lazily in case StartPlaying runs before Awake.
        if (_animator == null)
            _animator = GetComponent<Animator>();

        _animator.enabled = true;
    }

    public void StopPlaying()
    {
        // Without an Animator, stopping does nothing.
        if (_animator == null)
            return;

        _animator.enabled = false;
    }

    public bool IsBusy()
    {
        return _hasClient;
    }
}
