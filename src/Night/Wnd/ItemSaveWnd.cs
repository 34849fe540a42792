namespace Night
{
    public class ItemSaveWnd : Talribex.GUI.PrefabWnd
    {
    }
}
