public enum TagType : byte
{
    None,
    Player
}
