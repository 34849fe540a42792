namespace Night
{
    public class ItemSlotUI
    {
    }
}
