namespace Night
{
    public class QuickItemWnd : Talribex.GUI.PrefabWnd
    {
    }
}
