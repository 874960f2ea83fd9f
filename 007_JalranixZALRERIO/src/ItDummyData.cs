using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO
{
  /// <summary>
  /// This is a dummy class that forces Revit to not crash if there is a serialization problem
  /// </summary>
  public class ItDummyData : IExtensibleDataObject
  {
    /// <summary>
    /// Holds data members that have no matching property, so they survive a round trip.
    /// </summary>
    public ExtensionDataObject ExtensionData { get; set; }
  }
}
