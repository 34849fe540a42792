namespace Night
{
    public class ItemListUI
    {
    }
}
