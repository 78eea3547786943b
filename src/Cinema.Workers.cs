using System.Collections.Generic;

/// <summary>
/// The part of Cinema that workers use: free places for litter and the reservation of the hall's worker place.
/// </summary>
public partial class Cinema
{
    private WorkerQueue _workerQueue;

    public WorkerQueue _queue => _workerQueue ??= new WorkerQueue(this, 1);

    /// <summary>
    /// Chairs held neither by a customer nor by litter.
    /// </summary>
    public int CountAvailablePlaceForTrash => _chairs.Length - _trashAmount - _takenChairs;

    public List<IWorkerPlace> ReservePlace(Worker worker, List<IStack> trash)
    {
        return _queue.Reserve(worker, trash.Count);
    }
}
