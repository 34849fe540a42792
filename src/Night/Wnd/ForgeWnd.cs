namespace Night
{
    public class ForgeWnd : Talribex.GUI.PrefabWnd
    {
    }
}
