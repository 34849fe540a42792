namespace Night
{
    public class LoadInfoWnd : Talribex.GUI.PrefabWnd
    {
    }
}
