namespace Night
{
    public class UIFadeWnd : Talribex.GUI.PrefabWnd
    {
    }
}
