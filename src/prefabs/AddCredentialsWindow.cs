namespace prefabs
{
    public class AddCredentialsWindow : FullscreenWindow
    {
    }
}
