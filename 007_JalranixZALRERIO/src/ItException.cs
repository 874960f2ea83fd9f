/*
 * Exception for this program's own errors, built from a message, an inner exception or both; the
 * inner-only constructor passes an empty message.
 */
using RalraNia;
using System;

namespace Jalranix.ZALRERIO
{
  [Serializable]
  public class ItException : Exception
  {
    public ItException( string reason )
      : base( reason ) 
    {
    }

    public ItException( Exception innerException )
      : this( string.Empty, innerException ) 
    { 
    }

    public ItException( string reason, Exception innerException )
      : base( reason, innerException )
    {
    }

    protected ItException()
    {
    }
  }
}
