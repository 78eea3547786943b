// Token: 0x0200005B RID: 91
public enum AppStoreType
{
    // Token: 0x0400024D RID: 589
    unspecified,
    // Token: 0x0400024E RID: 590
    googleplay,
    // Token: 0x0400024F RID: 591
    amazon,
    // Token: 0x04000250 RID: 592
    other
}
