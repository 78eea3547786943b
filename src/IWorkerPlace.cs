// Token: 0x0200008B RID: 139
public interface IWorkerPlace
{
    // Token: 0x17000052 RID: 82
    // (get) Token: 0x060005EE RID: 1518
    // (set) Token: 0x060005EF RID: 1519
    bool HasWorker { get; set; }

    // Token: 0x060005F0 RID: 1520
    void TakePlace();

    // Token: 0x060005F1 RID: 1521
    void FreePlace();

    UnityEngine.GameObject gameObject { get; }
}
