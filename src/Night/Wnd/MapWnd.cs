namespace Night
{
    public class MapWnd : Talribex.GUI.PrefabWnd
    {
    }
}
