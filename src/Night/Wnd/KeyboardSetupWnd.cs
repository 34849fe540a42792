namespace Night
{
    public class KeyboardSetupWnd
    {
    }
}
