/*
 * Seats customers on the chairs found under this object and tracks which chairs are free.
 * PassSingleClient records a customer and reserves a chair for it. TakeASit moves the customer
 * there and parents it to the chair. FreeTheChair drops the owner and returns the chair to the
 * free list. CanTakePlace admits places while fewer than eight customers are active and no worker
 * holds the place.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SingleCafe : MonoBehaviour, IWorkerPlace
{
    /// <summary>
    /// Counted by CanTakePlace to cap how many customers the cafe accepts.
    /// </summary>
    private List<Customer> _activeClients;

    private Chair[] _chairs;

    /// <summary>
    /// Starts as a copy of all chairs found under this object in Awake.
    /// </summary>
    private List<Chair> _freeChairs;

    public Sprite LobsterSprite;

    public Sprite BurgerSprite;

    public CommonWorker[] workers;

    private bool hasWorker;

    public bool HasWorker
    {
        get => hasWorker;
        set => hasWorker = value;
    }

    private void Awake()
    {
        _activeClients = new List<Customer>();

        _chairs = GetComponentsInChildren<Chair>();

        _freeChairs = new List<Chair>(_chairs);
    }

    public void TakePlace()
    {
        HasWorker = true;
    }

    public void FreePlace()
    {
        HasWorker = false;
    }

    public void PassSingleClient(Customer customer)
    {
        // With no free chair left, indexing the empty list throws.
        _activeClients.Add(customer);

        // The customer is sent to the first free chair, which stays taken until FreeTheChair.
        var chair = _freeChairs[0];

        _freeChairs.Remove(chair);

        customer.GoToPositionAndSit(chair, this);
    }

    public void TakeASit(Customer customer, Chair chair)
    {
        // Stops any tween still moving the customer, so the seat move is not fought by an earlier
        // one.
        customer.transform.DOKill();

        // SetSpeedBased makes CustomerSpeed a speed rather than a duration, so farther chairs take
        // longer.
        customer.transform.DOMove(chair.transform.position, DataHandler.CurrentDataSet.CustomerSpeed).SetSpeedBased()
            .onComplete = () =>
        {
            customer.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);

            customer.transform.parent = chair.transform;

            customer.transform.rotation = chair.transform.rotation;

            customer.transform.localPosition = Vector3.zero;

            chair.owner = customer;

            // Remove on a chair already taken out by PassSingleClient does nothing, so seating
            // works either way.
            _freeChairs.Remove(chair);
        };
    }

    public void FreeTheChair(Chair chair)
    {
        // Stops tweens on the chair's guest target before the owner is released.
        chair.guestTarget.DOKill();

        // A customer is only removed if still listed and a chair only added if not, so freeing a
        // chair twice leaves both lists unchanged.
        if (_activeClients.Contains(chair.owner))
            _activeClients.Remove(chair.owner);

        if (!_freeChairs.Contains(chair))
            _freeChairs.Add(chair);
    }

    public bool CanTakePlace()
    {
        // For example, seven active customers and no worker gives true; eight gives false.
        return _activeClients.Count < 8 && !HasWorker;
    }
}
