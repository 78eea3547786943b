// Token: 0x02000097 RID: 151
public enum SaveType
{
    // Token: 0x040003A6 RID: 934
    Defaul,
    // Token: 0x040003A7 RID: 935
    Buys,
    // Token: 0x040003A8 RID: 936
    BuysWithProgress,
    // Token: 0x040003A9 RID: 937
    Tutorial,
    // Token: 0x040003AA RID: 938
    Level,
    // Token: 0x040003AB RID: 939
    Money,
    // Token: 0x040003AC RID: 940
    Roads
}
