namespace Night
{
    public class PickItemListWnd : Talribex.GUI.PrefabWnd
    {
    }
}
