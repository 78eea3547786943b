using System.Collections.Generic;

/// <summary>
/// The worker places of a Supplier or a Cinema: up to capacity workers may reserve one, and each reservation
/// hands back the place once per item the worker handles there.
/// </summary>
public class WorkerQueue
{
    private readonly IWorkerPlace _place;
    private readonly int _capacity;
    private readonly List<Worker> _workers = new List<Worker>();
    private readonly List<IWorkerPlace> _places = new List<IWorkerPlace>();

    public WorkerQueue(IWorkerPlace place, int capacity)
    {
        _place = place;
        _capacity = capacity;
    }

    public bool HasAvailablePlace() => _workers.Count < _capacity;

    public int GetOccupiedPlacesCount() => _workers.Count;

    /// <summary>
    /// How many workers stand in this queue, as seen by one of them; 0 when that worker is not in it.
    /// </summary>
    public int GetClientsCount(Worker worker) => _workers.Contains(worker) ? _workers.Count : 0;

    public List<IWorkerPlace> GetPlaces() => new List<IWorkerPlace>(_places);

    public List<IWorkerPlace> GetPlacesForTrash(Worker worker, int count) => Reserve(worker, count);

    public List<IWorkerPlace> Reserve(Worker worker, int count)
    {
        if (_workers.Contains(worker) == false)
            _workers.Add(worker);

        _place.HasWorker = true;
        _places.Clear();
        for (int i = 0; i < count; i++)
            _places.Add(_place);

        return GetPlaces();
    }

    public void Free(Worker worker)
    {
        _workers.Remove(worker);
        _place.HasWorker = _workers.Count > 0;
    }
}
