namespace Night
{
    public class DeathWnd : Talribex.GUI.PrefabWnd
    {
    }
}
