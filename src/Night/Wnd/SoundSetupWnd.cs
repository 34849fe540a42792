namespace Night
{
    public class SoundSetupWnd
    {
    }
}
