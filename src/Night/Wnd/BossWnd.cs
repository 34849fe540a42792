namespace Night
{
    public class BossWnd : Talribex.GUI.PrefabWnd
    {
    }
}
