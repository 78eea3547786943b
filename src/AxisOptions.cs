public enum AxisOptions
{
    Both,
    Horizontal,
    Vertical
}
