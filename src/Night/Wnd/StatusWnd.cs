namespace Night
{
    public class StatusWnd : Talribex.GUI.PrefabWnd
    {
    }
}
