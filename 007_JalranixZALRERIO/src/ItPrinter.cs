/*
 * Base for object formatters used by ItLogging: subclasses say which objects they support and
 * render them as text. Printers are equal when their GUIDs match, and the constant hash stays
 * consistent with that.
 */
using System;

namespace Jalranix.ZALRERIO
{
  public abstract class ItPrinter
  {
    public abstract Guid getGuid();
    public abstract string toString(object o);
    public abstract bool supports(object o);

    public override bool Equals(object obj)
    {
      ItPrinter objPrinter = obj as ItPrinter;
      if (objPrinter == null)
      {
        return false;
      }

      if (objPrinter == this)
      {
        return true;
      }

      return (this.getGuid().Equals(objPrinter.getGuid()));          
    }

    public override int GetHashCode()
    {
      return 1;
    }
  }
}
