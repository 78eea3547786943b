/// <summary>
/// Six task values a worker can be set, TicketService through HangAround.
/// </summary>
public enum WorkerTask
{
    TicketService,
    TrashService,
    TrashCollected,
    PopcornSupplier,
    ColaSupplier,
    HangAround
}
