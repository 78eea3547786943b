using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

public class SingleArcadeRoom : MonoBehaviour, IWorkerPlace
{
    private List<Customer> _activeClients;

    private Chair[] _chairs;
    private SinglePlayPlace[] _playPlaces;

    [SerializeField] private List<Chair> _freeChairs;
    [SerializeField] private List<SinglePlayPlace> _freePlaces;
    public ArcadeControl arcadeControl;
    public int nustrasConut;
    private bool isWorkerPlaceTaken;
    public bool HasWorker { get { return isWorkerPlaceTaken; } set { isWorkerPlaceTaken = value; } }

    void Awake()
    {
        _chairs = GetComponentsInChildren<Chair>(true);
        _playPlaces = GetComponentsInChildren<SinglePlayPlace>(true);
    }
    public void TakePlace()
    {
        UpdateClientSpots();
    }

    public void FreePlace()
    {
        UpdateClientSpots();
    }

    /// <summary>
    /// Rebuilds both free lists from scratch. A chair is free when not busy, and a play place, which
    /// counts only through a child Chair, while it needs a player.
    /// </summary>
    public void UpdateClientSpots()
    {
        _freeChairs.Clear();
        _freePlaces.Clear();
        foreach (var chair in _chairs)
        {
            if (!chair.IsBusy())
                _freeChairs.Add(chair);
        }

        foreach (var place in _playPlaces)
        {
            Chair chair = place.gameObject.GetComponentInChildren<Chair>(true);

            if (chair != null && place.NeedsWorkingPlayer)
                _freePlaces.Add(place);
        }
    }
    public void PassSingleClient(Customer customer)
    {
        // Draws one index across both lists: indexes below the chair count pick a chair, and the
        // rest map onto play places. With no free spot, the customer is left as is. The spot is
        // taken at once, so the next customer gets another.
        if (_freeChairs.Count + _freePlaces.Count > 0)
        {
            int i = Random.Range(0, _freeChairs.Count + _freePlaces.Count);

            if (i >= _freeChairs.Count)
            {
                var place = _freePlaces[i - _freeChairs.Count];
                customer.GoToPosition(place, this);
                StarPlaying(customer, place);
            }
            else
            {
                var chair = _freeChairs[i];
                customer.GoToPositionAndSit(chair, this);
                StarPlaying(customer, chair);
            }
        }
    }

    public void StarPlaying(Customer customer, Chair chair)
    {
        StarPlaying(customer, chair.Place);
    }
    /// <summary>
    /// Marks the machine as being played and then refreshes the lists, so its chair state is read
    /// again.
    /// </summary>
    public void StarPlaying(Customer customer, SinglePlayPlace place)
    {
        customer.AnimationController.PlayStrike();

        place.NeedsWorkingPlayer = false;

        place.StartPlaying();

        UpdateClientSpots();
    }

    public void FreeThePlace(Chair chair)
    {
        FreeThePlace(chair.Place);
    }
    public void FreeThePlace(SinglePlayPlace place)
    {
        place.NeedsWorkingPlayer = true;

        place.StopPlaying();

        UpdateClientSpots();
    }

    /// <summary>
    /// Refreshes the lists before answering, so the result does not depend on the last TakePlace or
    /// FreePlace call.
    /// </summary>
    public bool CanTakePlace()
    {
        UpdateClientSpots();

        return _freeChairs.Count + _freePlaces.Count > 0;
    }
}
