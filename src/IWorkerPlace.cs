public interface IWorkerPlace
{
    bool HasWorker { get; set; }

    void TakePlace();

    void FreePlace();

    UnityEngine.GameObject gameObject { get; }
}
