// Token: 0x0200000A RID: 10
public enum JoystickType
{
    // Token: 0x0400001C RID: 28
    Fixed,
    // Token: 0x0400001D RID: 29
    Floating,
    // Token: 0x0400001E RID: 30
    Dynamic
}
