using System;

// Token: 0x02000067 RID: 103
[Serializable]
internal class CustomRule
{
    // Token: 0x0400026D RID: 621
    public string channel;

    // Token: 0x0400026E RID: 622
    public string sub_channel;
}
