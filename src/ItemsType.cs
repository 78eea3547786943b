public enum ItemsType
{
    Cola,
    Popcorn,
    Trash,
    Burger,
    Lobster,
    ToiletPaper,
    StackItem
}
