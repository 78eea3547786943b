public enum SaveType
{
    Defaul,
    Buys,
    BuysWithProgress,
    Tutorial,
    Level,
    Money,
    Roads
}
