// Token: 0x02000005 RID: 5
public enum AxisOptions
{
    // Token: 0x04000014 RID: 20
    Both,
    // Token: 0x04000015 RID: 21
    Horizontal,
    // Token: 0x04000016 RID: 22
    Vertical
}
