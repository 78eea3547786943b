/// <summary>
/// Adds no members, so all its behaviour comes from the IStack base.
/// </summary>
public class WoodResource : IStack
{
}
