namespace Night
{
    public class TutorialWnd : Talribex.GUI.PrefabWnd
    {
    }
}
