/*
 * Stores one T value; the indexer reads and replaces it for any key.
 */
namespace Jalranix.ZALRERIO
{
  public class ItIndexedProperties<T>
  {
    T PropVal;

    public T this[object key]
    {

      get
      {
        return PropVal;
      }
      set
      {
        PropVal = value;
      }
    }
  }
}
