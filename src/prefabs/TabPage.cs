namespace prefabs
{
  /// <summary>
  /// A page on a tab of a PageCollection; it stays under its collection instead of moving under
  /// the window's content.
  /// </summary>
  public abstract class TabPage : Page
  {
    public override void Register(Window window)
    {
      _window = window;
    }
  }
}
