/// <summary>
/// Holds the currency and ad type enums, each with one value.
/// </summary>
public static class EnumClass
{
    public enum Currency
    {
        Soft
    }

    public enum AdType
    {
        MultiplyMoney
    }
}
