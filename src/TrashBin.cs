using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TakePlace and FreePlace only set the HasWorker flag and keep no count, so calling either one
/// twice leaves the same state as calling it once.
/// </summary>
public class TrashBin : IStack, IWorkerPlace
{
    public Transform WorkerPlace;
    [SerializeField] private float _trashDelay;
    [SerializeField] private Transform _trashPosition;

    private Animator _animator;
    private ADSController _adsController;
    private Coroutine _throwOut;

    public bool HasWorkerw;

    /// <summary>
    /// Occupancy read by workers through IWorkerPlace, separate from the serialized HasWorkerw
    /// field.
    /// </summary>
    public bool HasWorker { get; set; }
    
    public bool OnlyForTrash;

    /// <summary>
    /// Pieces of trash in the bin, and whether a worker is filling or emptying it.
    /// </summary>
    [HideInInspector] public int _count;
    [HideInInspector] public bool _isUsed;

    public event Action onUse;

    private void Start() {
    }

    public void TakePlace() => HasWorker = true;

    public void FreePlace() => HasWorker = false;

    private void OnTriggerEnter(Collider other) {
        if (other.TryGetComponent(out Hands hands))
            _throwOut = StartCoroutine(DestroyDishes(hands));
    }

    private void OnTriggerStay(Collider other) {
    }

    private void OnTriggerExit(Collider other) {
        if (_throwOut != null && other.TryGetComponent(out Hands _))
            StopCoroutine(_throwOut);
    }

    /// <summary>
    /// Throws the top item of the hands away every _trashDelay; an OnlyForTrash bin stops at anything but trash.
    /// </summary>
    private IEnumerator DestroyDishes(Hands hands) {
        while (hands.GetLastItem() is IStack item && (OnlyForTrash == false || item.type == ItemsType.Trash)) {
            hands.RemoveItem(item);
            item.SetParent(_trashPosition);
            item.Disappear();
            onUse?.Invoke();
            yield return new WaitForSeconds(_trashDelay);
        }
    }
}
