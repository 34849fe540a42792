namespace Night
{
    public class MainWeaponWnd : Talribex.GUI.PrefabWnd
    {
    }
}
