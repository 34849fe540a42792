namespace Night
{
    public class SideMenuWnd : Talribex.GUI.PrefabWnd
    {
    }
}
