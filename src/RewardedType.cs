// Token: 0x020000CA RID: 202
public enum RewardedType
{
    // Token: 0x040004FD RID: 1277
    Jetpack,
    // Token: 0x040004FE RID: 1278
    Howerboard,
    // Token: 0x040004FF RID: 1279
    MoneyBag,
    // Token: 0x04000500 RID: 1280
    MoneyCase,
    Tip,
    Cone,
    Happy,
    None,
    SingleOffer
}
