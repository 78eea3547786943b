using System;

[Serializable]
internal class TopOnCustomRule
{
    public string channel;

    public string sub_channel;
}
