/// <summary>
/// Kind of a hired worker; only Worker.Type is declared with it and nothing reads it, so no kinds are named yet.
/// </summary>
public enum WorkerType
{
}
