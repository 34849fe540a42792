namespace Night
{
    public class GainSkillWnd : Talribex.GUI.PrefabWnd
    {
    }
}
