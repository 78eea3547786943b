using System;

[Serializable]
internal class CustomRule
{
    public string channel;

    public string sub_channel;
}
