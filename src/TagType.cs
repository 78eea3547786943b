// Token: 0x020000D0 RID: 208
public enum TagType : byte
{
    // Token: 0x0400051C RID: 1308
    None,
    // Token: 0x0400051D RID: 1309
    Player
}
