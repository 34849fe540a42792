namespace Night
{
    public class MovieTextWnd : Talribex.GUI.PrefabWnd
    {
    }
}
