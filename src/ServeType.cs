public enum ServeType
{
    Ticket,
    Cola,
    Popcorn,
    Cinema,
    Cafe,
    Lobster,
    Burger,
    Arcade,
    End,
    OrderServe,
    Trash
}
