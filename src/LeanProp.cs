// Token: 0x0200003E RID: 62
public enum LeanProp
{
    // Token: 0x04000165 RID: 357
    position,
    // Token: 0x04000166 RID: 358
    localPosition,
    // Token: 0x04000167 RID: 359
    x,
    // Token: 0x04000168 RID: 360
    y,
    // Token: 0x04000169 RID: 361
    z,
    // Token: 0x0400016A RID: 362
    localX,
    // Token: 0x0400016B RID: 363
    localY,
    // Token: 0x0400016C RID: 364
    localZ,
    // Token: 0x0400016D RID: 365
    scale,
    // Token: 0x0400016E RID: 366
    color
}
