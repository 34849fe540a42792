namespace Night
{
    public class SkillWnd : Talribex.GUI.PrefabWnd
    {
    }
}
