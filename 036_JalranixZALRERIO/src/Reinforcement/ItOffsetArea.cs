/*
 * Holds five offsets (start, end, bottom, top and side) in an array indexed by the int value of
 * OffsetArea. An offset of zero counts as unset, and getOffset then falls back to a cover value.
 * The offsets are saved to and loaded from config under fixed node names. They also take part in
 * data contract serialization, with the array rebuilt before the members are filled.
 */
using System;
using Jalranix.ZALRERIO.Config;

namespace Jalranix.ZALRERIO.Reinforcement
{
  /// <summary>
  /// Offset to a geometry
  /// </summary>
  [System.Runtime.Serialization.DataContract]
  public class ItOffsetArea : System.Runtime.Serialization.IExtensibleDataObject
  {
    #region Data members
    /// <summary>
    /// The length of 5 must cover every OffsetArea value used, since set() and the enum indexer
    /// cast the enum straight to an array index.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    protected double[] offset = new double[5];
    #endregion

    #region Serialization
    public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

    /// <summary>
    /// DataContractSerializer does not run constructors or field initializers, so init() is needed
    /// here to give the array its 5 slots before it is filled.
    /// </summary>
    [System.Runtime.Serialization.OnDeserializing]
    private void onDeserializing(System.Runtime.Serialization.StreamingContext context)
    {
      init();
    }
    #endregion

    public ItOffsetArea() { init(); }

    public ItOffsetArea(double dOffsetStart, double dOffsetEnd, double dOffsetBottom, double dOffsetTop, double dOffsetSide)
    {
      init();
      this.set(dOffsetStart, dOffsetEnd, dOffsetBottom, dOffsetTop, dOffsetSide);
    }

    public ItOffsetArea(ItOffsetArea offsetWall)
    {
      init();
      // A null source leaves all five offsets at zero.
      if (offsetWall != null)
        set(offsetWall[OffsetArea.Start], offsetWall[OffsetArea.End], offsetWall[OffsetArea.Bottom], offsetWall[OffsetArea.Top], offsetWall[OffsetArea.Side]);
    }

    public void set(double dOffsetStart, double dOffsetEnd, double dOffsetBottom, double dOffsetTop, double dOffsetSide)
    {
      offset[(int)OffsetArea.Start] = dOffsetStart;
      offset[(int)OffsetArea.End] = dOffsetEnd;
      offset[(int)OffsetArea.Bottom] = dOffsetBottom;
      offset[(int)OffsetArea.Top] = dOffsetTop;
      offset[(int)OffsetArea.Side] = dOffsetSide;
    }

    public double this[int index]
    {
      get
      {
        // Outside 0 to 4 the getter returns 0 and the setter does nothing; the enum indexer below
        // has no such guard and throws IndexOutOfRangeException instead.
        if ((index >= 0) && (index < 5))
          return offset[index];
        else
          return 0;
      }
      set
      {
        if ((index >= 0) && (index < 5))
          offset[index] = value;
      }
    }

    public double this[OffsetArea offsetArea]
    {
      get
      {
        return offset[(int)offsetArea];
      }
      set
      {
        offset[(int)offsetArea] = value;
      }
    }

    /// <summary>
    /// get offset or cover
    /// </summary>
    public double getOffset(OffsetArea pos, double dCover)
    {
      // An offset equal to zero is treated as unset. For example, Bottom 0 with cover 0.03 returns
      // 0.03, while Bottom 0.05 returns 0.05.
      if (this[(int)pos].Eq(0))
        return dCover;
      else
        return this[(int)pos];
    }

    #region Config reading and writing
    public const string _NodeOffsetStart = "OffsetStart";
    public const string _NodeOffsetEnd = "OffsetEnd";
    public const string _NodeOffsetBottom = "OffsetBottom";
    public const string _NodeOffsetTop = "OffsetTop";
    public const string _NodeOffsetSide = "OffsetSide";

    public const string _NodeOffsetStartOldName = "OffsetAnfang";
    public const string _NodeOffsetEndOldName = "OffsetEnde";
    public const string _NodeOffsetBottomOldName = "OffsetUnten";
    public const string _NodeOffsetTopOldName = "OffsetOben";
    public const string _NodeOffsetSideOldName = "OffsetSeite";
    /// <summary>
    /// Reads only the current node names and always returns true.
    /// </summary>
    public bool readFromConfig(ItCfgNode nodeParent)
    {
      offset[(int)OffsetArea.Start] = nodeParent[_NodeOffsetStart].value.asDoubleCfg();
      offset[(int)OffsetArea.End] = nodeParent[_NodeOffsetEnd].value.asDoubleCfg();
      offset[(int)OffsetArea.Bottom] = nodeParent[_NodeOffsetBottom].value.asDoubleCfg();
      offset[(int)OffsetArea.Top] = nodeParent[_NodeOffsetTop].value.asDoubleCfg();
      offset[(int)OffsetArea.Side] = nodeParent[_NodeOffsetSide].value.asDoubleCfg();
      return true;
    }

    public bool writeToConfig(ItCfgNode nodeParent)
    {
      // Each call adds five new child nodes, so the parent is expected not to hold them already.
      nodeParent.appendChild(_NodeOffsetStart).value = offset[(int)OffsetArea.Start].toStringCfg();
      nodeParent.appendChild(_NodeOffsetEnd).value = offset[(int)OffsetArea.End].toStringCfg();
      nodeParent.appendChild(_NodeOffsetBottom).value = offset[(int)OffsetArea.Bottom].toStringCfg();
      nodeParent.appendChild(_NodeOffsetTop).value = offset[(int)OffsetArea.Top].toStringCfg();
      nodeParent.appendChild(_NodeOffsetSide).value = offset[(int)OffsetArea.Side].toStringCfg();
      return true;
    }
    #endregion

    public virtual bool copyFrom(ItOffsetArea offsetArea)
    {
      // A null source resets all offsets to zero and returns false.
      if (offsetArea == null)
      {
        init();
        return false;
      }
      for (int i = 0; i < 5; i++)
      {
        offset[i] = offsetArea[i];
      }
      return true;
    }

    public override bool Equals(Object obj)
    {
      if (obj == null)
        return false;

      if (object.ReferenceEquals(this, obj))
        return true;

      // Requires the exact type, so an instance of a subclass never equals an ItOffsetArea through
      // this overload.
      if (obj.GetType() != typeof(ItOffsetArea))
        return false;

      return Equals((ItOffsetArea)obj);
    }

    public bool Equals(ItOffsetArea other)
    {
      if (other == null)
        return false;

      if (object.ReferenceEquals(this, other))
        return true;

      for (int i = 0; i < offset.Length; i++)
      {
        // Compares the doubles exactly, without the Eq used in getOffset.
        if (offset[i] != other.offset[i])
          return false;
      }
      return true;
    }

    public override int GetHashCode()
    {
      // A constant hash stays consistent with Equals however the offsets change, but every
      // instance falls into the same hash bucket.
      return 2016;
    }

    private void init()
    {
      // Replaces the array with a new one of five zeros.
      offset = new double[5];
    }
  }
}
