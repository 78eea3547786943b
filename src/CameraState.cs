// Token: 0x020000B8 RID: 184
public enum CameraState
{
    // Token: 0x04000473 RID: 1139
    forward,
    // Token: 0x04000474 RID: 1140
    right,
    // Token: 0x04000475 RID: 1141
    left
}
