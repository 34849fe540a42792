namespace Night
{
    public class ShopCategoryUI
    {
    }
}
