namespace Night
{
    public class ConfirmWnd
    {
    }
}
