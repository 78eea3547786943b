// Token: 0x02000082 RID: 130
public enum ItemsType
{
    // Token: 0x04000329 RID: 809
    Cola,
    // Token: 0x0400032A RID: 810
    Popcorn,
    // Token: 0x0400032B RID: 811
    Trash,
    // Token: 0x0400032C RID: 812
    Burger,
    // Token: 0x0400032D RID: 813
    Lobster,
    // Token: 0x0400032E RID: 814
    ToiletPaper,
    StackItem
}
