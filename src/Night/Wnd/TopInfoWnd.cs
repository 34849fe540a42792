namespace Night
{
    public class TopInfoWnd : Talribex.GUI.PrefabWnd
    {
    }
}
