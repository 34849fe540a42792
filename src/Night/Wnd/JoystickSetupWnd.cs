namespace Night
{
    public class JoystickSetupWnd
    {
    }
}
