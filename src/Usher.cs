/// <summary>
/// Leads customers to the cinema; customers still held by an usher are seated when a film ends.
/// </summary>
public class Usher : CommonWorker
{
}
