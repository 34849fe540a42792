namespace Night
{
    public class MovieWnd : Talribex.GUI.PrefabWnd
    {
    }
}
