namespace Night
{
    public class GameSetupWnd
    {
    }
}
