using System;

// Token: 0x0200006D RID: 109
[Serializable]
internal class TopOnCustomRule
{
    // Token: 0x04000296 RID: 662
    public string channel;

    // Token: 0x04000297 RID: 663
    public string sub_channel;
}
