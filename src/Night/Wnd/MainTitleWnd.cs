namespace Night
{
    public class MainTitleWnd : Talribex.GUI.PrefabWnd
    {
    }
}
