// Token: 0x02000049 RID: 73
public class LTEvent
{
    // Token: 0x040001CD RID: 461
    public int id;

    // Token: 0x040001CE RID: 462
    public object data;
}
