namespace Night
{
    public class SliderH
    {
    }
}
