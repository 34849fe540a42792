namespace Night
{
    public class TeleportWnd : Talribex.GUI.PrefabWnd
    {
    }
}
