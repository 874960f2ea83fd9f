/*
 * Singleton fallback printer that ItLogging.findPrinter returns when no registered printer
 * matches. supports always answers false, and toString calls the object's own ToString, so a null
 * object throws.
 */
using System;

namespace Jalranix.ZALRERIO
{
  public class ItDefaultPrinter : ItPrinter
  {
    private ItDefaultPrinter()
    {

    }

    public static ItPrinter Instance { get; private set; }
    private static readonly Guid guid = new Guid("94C84A36-C2C7-45A3-B837-7D907DA4B267");

    static ItDefaultPrinter()
    {
      Instance = new ItDefaultPrinter();
    }

    public override Guid getGuid()
    {
      return guid;
    }

    public override string toString(object o)
    {
      return o.ToString();
    }

    public override bool supports(object o)
    {
      return false;
    }
  }
}
