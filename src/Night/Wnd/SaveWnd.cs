namespace Night
{
    public class SaveWnd
    {
    }
}
