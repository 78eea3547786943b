using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public partial class Worker
{
    public GameObject WorkerObject;

    /// <summary>
    /// Set by the BuyObject that hired this worker. A worker goes to work once its object is enabled, as a purchase does.
    /// </summary>
    [HideInInspector] public BuyObject _buyObject;
    [HideInInspector] public bool _start;

    private GameObject _handsView;

    private void OnEnable()
    {
        ActivateWorker();
    }

    /// <summary>
    /// Holding and Selling levels both make the worker walk faster by force, as they do the player; a worker not yet
    /// bought is upgraded too.
    /// </summary>
    public void Upgrade(float force, UpgradeType type)
    {
        GetComponent<NavMeshAgent>().speed += force;
    }

    /// <summary>
    /// Shows a copy of view in the hands; null leaves them empty.
    /// </summary>
    private void UpdateHandsView(GameObject view)
    {
        if (_handsView != null)
            Destroy(_handsView);

        _handsView = view != null ? Instantiate(view, _hands.transform) : null;
    }

    /// <summary>
    /// While the worker walks and turns the hands let go of their places; standing still they reach for them again.
    /// </summary>
    private void IkCanRotated(bool canRotate)
    {
        _handsIK.ikActive = !canRotate;
    }

    /// <summary>
    /// The trash still in the hands; the bin throws it away while the worker stands in it.
    /// </summary>
    private int GetCurrentPaperTrash()
    {
        return _hands.ItemsAmount(ItemsType.Trash);
    }

    private void ClearTrashBin()
    {
        _currentTrashBin._count = 0;
        _currentTrashBin._isUsed = false;
    }

    private List<IStack> GetTrashForCurrentCinema()
    {
        return _currentCinema.HasTrash() ? _currentCinema.GetTrash() : null;
    }

    /// <summary>
    /// Takes one supply per place, spread over the 0.2 s the pickup timer allows, then the hands are full.
    /// </summary>
    private IEnumerator GetPopcornAnimation(int count)
    {
        for (int i = 0; i < count; i++)
        {
            _animator.SetTrigger("Take");
            yield return new WaitForSeconds(0.2f / count);
        }

        _hands._type = HandsType.Full;
    }

    /// <summary>
    /// Picks up to count pieces of the hall's litter into the hands, counted in the trash bin; the next piece, if any
    /// and with room in the hands, becomes the current trash.
    /// </summary>
    private IEnumerator ThrowAwayTrashAnimation(int count)
    {
        for (int i = 0; i < count && _trash.Count > 0 && _hands.TakeItem(_trash[^1]); i++)
        {
            _animator.SetTrigger("Take");
            _trash[^1].OnTake();
            _trashBin._count++;
            _trashBin._isUsed = true;
            yield return new WaitForSeconds(0.2f / count);
        }

        _currentTrash = _trash.Count > 0 && _hands.CanTakeItems() ? _trash[^1] : null;
        _hands._type = HandsType.Full;
    }

    /// <summary>
    /// Throws count pieces of paper trash out of the current bin, then the hands are empty.
    /// </summary>
    private IEnumerator ThrowPaperTrashAnimation(int count)
    {
        for (int i = 0; i < count; i++)
        {
            _animator.SetTrigger("Throw");
            _currentTrashBin._count--;
            yield return new WaitForSeconds(0.2f / count);
        }

        _hands._type = HandsType.Empty;
    }
}
