public enum AppStoreType
{
    unspecified,
    googleplay,
    amazon,
    other
}
