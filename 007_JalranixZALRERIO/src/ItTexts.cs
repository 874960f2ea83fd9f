namespace Jalranix.ZALRERIO
{
  /// <summary>
  /// The English texts table (Jalranix.ZALRERIO.ItTexts.resources) that ItConstants reads by name.
  /// </summary>
  internal class ItTexts
  {
    private static System.Resources.ResourceManager resourceMan;

    internal static System.Resources.ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
          resourceMan = new System.Resources.ResourceManager("Jalranix.ZALRERIO.ItTexts", typeof(ItTexts).Assembly);
        return resourceMan;
      }
    }
  }
}
