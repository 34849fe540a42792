namespace Night
{
    public class QuizWnd : Talribex.GUI.PrefabWnd
    {
    }
}
