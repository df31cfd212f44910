namespace prefabs
{
    public class EnterPin : FullscreenWindow
    {
    }
}
