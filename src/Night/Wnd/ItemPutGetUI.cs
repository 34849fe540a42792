namespace Night
{
    public class ItemPutGetUI
    {
    }
}
