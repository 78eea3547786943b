public class LTEvent
{
    public int id;

    public object data;
}
