namespace prefabs
{
  /// <summary>
  /// Root of the build screen (its pages BuildPageItems and DecorationPage): tabs, pages, borders
  /// and their animations work as in the shop.
  /// </summary>
  public class Build : Shop
  {
  }
}
