namespace Night
{
    public class ShopWnd : Talribex.GUI.PrefabWnd
    {
    }
}
