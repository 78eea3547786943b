/*
 * Tracks whether a seat is taken and drives its sitting animation. StartPlaying and StopPlaying
 * show or hide sitPlace, whose active state is what IsBusy reports, and each passes the call on to
 * the linked neighbour chair, so a chain of linked chairs changes together. Stopping also frees
 * the client table and lowers the waiter zone's shared count.
 */
using UnityEngine;

public class Chair : MonoBehaviour
{
    public Transform sitPlace;
    public SingleClientTable ClientTable;
    public Transform moneyPoint;
    public Transform guestTarget;
    public bool _randomSittingPosition;
    [HideInInspector] public Customer owner;
    /// <summary>
    /// Set by the cinema while a film runs.
    /// </summary>
    [HideInInspector] public bool IsInfinite;
    private Animator _animator;

    [SerializeField] private Chair _neighbourPlace;
    [SerializeField] private bool _hasClient;

    private void Awake()
    {
        // Passing true searches inactive children too, so a hidden model's animator is still
        // found.
        _animator = GetComponentInChildren<Animator>(true);
        if (_hasClient)
        {
            StartPlaying();
        }
        else
        {
            if (_animator != null)
            {
                _animator.SetBool("isMoving", false);
                _animator.SetBool("isSitStanding", false);
                _animator.SetBool("isSitting", false);
            }
        }
    }

    public void StartPlaying()
    {
        if (sitPlace != null)
            sitPlace.gameObject.SetActive(true);

        if (_neighbourPlace != null)
            _neighbourPlace.StartPlaying();

        if (_animator != null)
            _animator.SetBool("isSitStanding", true);
    }

    public void StopPlaying()
    {
        // The seat is left, so IsBusy reads the chair as free again.
        if (sitPlace != null)
            sitPlace.gameObject.SetActive(false);

        if (ClientTable != null)
        {
            ClientTable.isBusy = false;
        }

        if (_neighbourPlace != null)
        {
            // Lowered once for each chair in the chain that has a neighbour, before the neighbour
            // is stopped.
            WaiterZone.OccupiedPlace--;
            _neighbourPlace.StopPlaying();
        }

        if (_animator != null)
        {
            _animator.SetBool("isSitStanding", false);
            _animator.SetBool("isSitting", false);
        }
    }

    /// <summary>
    /// The play place an arcade chair belongs to.
    /// </summary>
    public SinglePlayPlace Place => GetComponentInParent<SinglePlayPlace>();

    public bool IsBusy()
    {
        return sitPlace.gameObject.activeSelf;
    }
}
