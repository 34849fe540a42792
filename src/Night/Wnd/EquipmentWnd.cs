namespace Night
{
    public class EquipmentWnd : Talribex.GUI.PrefabWnd
    {
    }
}
