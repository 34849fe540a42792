namespace Night
{
    public class ItemSetupWnd : Talribex.GUI.PrefabWnd
    {
    }
}
