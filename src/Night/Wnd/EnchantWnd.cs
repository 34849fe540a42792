namespace Night
{
    public class EnchantWnd : Talribex.GUI.PrefabWnd
    {
    }
}
