// Token: 0x02000098 RID: 152
public enum ServeType
{
    // Token: 0x040003AE RID: 942
    Ticket,
    // Token: 0x040003AF RID: 943
    Cola,
    // Token: 0x040003B0 RID: 944
    Popcorn,
    // Token: 0x040003B1 RID: 945
    Cinema,
    // Token: 0x040003B2 RID: 946
    Cafe,
    // Token: 0x040003B3 RID: 947
    Lobster,
    // Token: 0x040003B4 RID: 948
    Burger,
    // Token: 0x040003B5 RID: 949
    Arcade,
    // Token: 0x040003B6 RID: 950
    End,
    OrderServe,
    Trash
}
