namespace Night
{
    public class TextScrollUI
    {
    }
}
