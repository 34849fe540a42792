namespace Night
{
    public class SubUI
    {
    }
}
