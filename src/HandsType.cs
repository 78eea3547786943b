/// <summary>
/// Whether a worker's hands hold items (Full) or nothing (Empty).
/// </summary>
public enum HandsType
{
    Empty,
    Full
}
