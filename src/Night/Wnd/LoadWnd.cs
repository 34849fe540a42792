namespace Night
{
    public class LoadWnd
    {
    }
}
