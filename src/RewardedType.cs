public enum RewardedType
{
    Jetpack,
    Howerboard,
    MoneyBag,
    MoneyCase,
    Tip,
    Cone,
    Happy,
    None,
    SingleOffer
}
