namespace Night
{
    public class SelectWnd : Talribex.GUI.PrefabWnd
    {
    }
}
