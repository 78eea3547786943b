/// <summary>
/// Kinds of upgrade passed to Worker.Upgrade with a force.
/// </summary>
public enum UpgradeType
{
    Speeding,
    Holding,
    Selling
}
