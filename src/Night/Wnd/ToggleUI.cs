namespace Night
{
    public class ToggleUI
    {
    }
}
