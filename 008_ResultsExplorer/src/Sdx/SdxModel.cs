using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace ResultsExplorer.Sdx
{
    /// <summary>
    /// A point or direction of the result model, changeable in place.
    /// </summary>
    public class SdxXyz
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static SdxXyz Create(double x, double y, double z)
        {
            return new SdxXyz { X = x, Y = y, Z = z };
        }

        public void Set(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public void Set(SdxXyz other)
        {
            Set(other.X, other.Y, other.Z);
        }

        public static SdxXyz operator -(SdxXyz value)
        {
            return Create(-value.X, -value.Y, -value.Z);
        }
    }

    /// <summary>
    /// The local coordinate system of a model item.
    /// </summary>
    public class SdxLcs : SdxItem
    {
        private SdxLcs(SdxItem parent)
            : base(parent, "lcs")
        {
        }

        public SdxXyz BasisX { get; private set; } = SdxXyz.Create(1, 0, 0);
        public SdxXyz BasisY { get; private set; } = SdxXyz.Create(0, 1, 0);
        public SdxXyz BasisZ { get; private set; } = SdxXyz.Create(0, 0, 1);
        public SdxXyz Origin { get; private set; } = SdxXyz.Create(0, 0, 0);

        public static SdxLcs Create(SdxItem parent)
        {
            return new SdxLcs(parent);
        }

        /// <summary>
        /// The global system (the axes of the model).
        /// </summary>
        public static SdxLcs Global(SdxItem parent)
        {
            return new SdxLcs(parent);
        }
    }

    /// <summary>
    /// A load case (or combination) of the analysis.
    /// </summary>
    public class SdxLoadCase : SdxItem
    {
        public SdxLoadCase()
            : this(null)
        {
        }

        private SdxLoadCase(SdxItem parent)
            : base(parent, "case")
        {
        }

        public ElementId Id { get; set; } = ElementId.InvalidElementId;
        public string Name { get; set; } = string.Empty;
        public bool IsCombination { get; set; }
        public bool IsEnvelope { get; set; }
        public bool IsNotEmpty { get; set; }

        public static SdxLoadCase Create(SdxItem parent)
        {
            return new SdxLoadCase(parent);
        }
    }

    /// <summary>
    /// A model element with results: its Revit id, its local system and the results it holds,
    /// by physical id.
    /// </summary>
    public class SdxModelItem : SdxMultiFormatItem
    {
        private SdxModelItem(SdxItem parent)
            : base(parent, "elem")
        {
            Result = new SdxDictionary<int, SdxResultItemInfo>(this, "s_res", GetMemberInfo<SdxResultItemInfo, int>(p => p.IdPhysical).Name);
        }

        public long IdRevit { get; set; } = -1;
        public ElementId IdRevitMy { get; set; } = ElementId.InvalidElementId;
        public SdxLcs Lcs { get; set; }
        public SdxDictionary<int, SdxResultItemInfo> Result { get; private set; }

        public static SdxModelItem Create(SdxItem parent)
        {
            return new SdxModelItem(parent);
        }
    }

    /// <summary>
    /// A result an element holds: its physical quantity, how it is shown and in which direction.
    /// </summary>
    public class SdxResultItemInfo : SdxItem
    {
        private SdxResultItemInfo(SdxItem parent)
            : base(parent, "res")
        {
        }

        public SdxData.EPhysical Physical { get; set; }
        public int IdPhysical { get; set; }
        public string PhysicalName { get; set; } = string.Empty;
        public SdxData.EDisplaType DisplayType { get; set; } = SdxData.EDisplaType.DIAGRAM;
        public SdxXyz Direction { get; private set; } = SdxXyz.Create(0, 0, 1);
        public bool IsVector { get; set; }
        public bool IsDeformation { get; set; }

        public static SdxResultItemInfo Create(SdxItem parent)
        {
            return new SdxResultItemInfo(parent);
        }
    }

    /// <summary>
    /// A result of the analysis: its physical quantity and measure, whether it has envelopes, and
    /// its extremes in each load case.
    /// </summary>
    public class SdxResultInfo : SdxItem
    {
        private SdxResultInfo(SdxItem parent)
            : base(parent, "res")
        {
            LoadCaseExtremes = new SdxDictionary<ElementId, SdxExtreme>(this, "s_ext", nameof(SdxExtreme.IdLoadCase));
        }

        public SdxData.EPhysical Physical { get; set; }
        public int IdPhysical { get; set; }
        public int MeasureType { get; set; }
        public bool HasEnvelope { get; set; }
        public SdxDictionary<ElementId, SdxExtreme> LoadCaseExtremes { get; private set; }

        public static SdxResultInfo Create(object parent)
        {
            return new SdxResultInfo(parent as SdxItem);
        }
    }

    /// <summary>
    /// The largest and smallest value of a result in a load case.
    /// </summary>
    public class SdxExtreme
    {
        public ElementId IdLoadCase { get; set; } = ElementId.InvalidElementId;
        public double Max { get; set; }
        public double MinValue { get; set; }

        public static SdxExtreme Create(SdxResultInfo result)
        {
            return new SdxExtreme();
        }
    }

    /// <summary>
    /// A unit a measure can be shown in, with the factor from the stored values.
    /// </summary>
    public class SdxUnitInfo
    {
        public string Name { get; set; } = string.Empty;
        public double Multiplier { get; set; } = 1.0;

        public static SdxUnitInfo Create(SdxMeasureUnits measure)
        {
            return new SdxUnitInfo();
        }
    }

    /// <summary>
    /// The units of a measure, by name, with the range of its values over the results.
    /// </summary>
    public class SdxMeasureUnits : Dictionary<string, SdxUnitInfo>
    {
        public int Measure { get; set; }
        public ForgeTypeId MeasureUnitType { get; set; } = new ForgeTypeId();
        public ForgeTypeId DisplayUnitType { get; set; } = new ForgeTypeId();
        public double MaxValue { get; set; } = double.MinValue;
        public double MinValue { get; set; } = double.MaxValue;

        public static SdxMeasureUnits Create(object parent)
        {
            return new SdxMeasureUnits();
        }

        public void Add(SdxUnitInfo unit)
        {
            this[unit.Name] = unit;
        }
    }

    /// <summary>
    /// A node of the model: its ids and its position (in metres).
    /// </summary>
    public class SdxNode
    {
        public long Id { get; set; }
        public long IdRelative { get; set; }
        public long IdRevit { get; set; }
        public long IdRobot { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static SdxNode Create()
        {
            return new SdxNode { Id = -1, IdRevit = -1 };
        }

        public static SdxNode Create(SdxItem parent)
        {
            return Create();
        }

        public void Set(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public bool IsValid()
        {
            return Id >= 0;
        }
    }

    /// <summary>
    /// The values of one physical quantity in one load case: for each element the series of its
    /// points (a new series starts when a point number comes again).
    /// </summary>
    public class SdxPhysical
    {
        public SdxData.EPhysical Id { get; set; }
        public ElementId IdLoadCase { get; set; } = ElementId.InvalidElementId;
        public Dictionary<long, List<SortedList<int, SdxPhysicalValue>>> Value { get; private set; } = new Dictionary<long, List<SortedList<int, SdxPhysicalValue>>>();

        public static SdxPhysical Create()
        {
            return new SdxPhysical();
        }

        public void Add(SdxPhysicalValue value)
        {
            if (!Value.TryGetValue(value.IdRevit, out List<SortedList<int, SdxPhysicalValue>> series))
            {
                series = new List<SortedList<int, SdxPhysicalValue>>();
                Value.Add(value.IdRevit, series);
            }
            int node = (int)value.IdNode;
            if (series.Count == 0 || series[series.Count - 1].ContainsKey(node))
                series.Add(new SortedList<int, SdxPhysicalValue>());
            series[series.Count - 1].Add(node, value);
        }
    }

    /// <summary>
    /// One value of a physical quantity at a point of an element.
    /// </summary>
    public class SdxPhysicalValue
    {
        public long IdNode { get; set; }
        public long IdRevit { get; set; }
        public XYZ Point { get; set; } = XYZ.Zero;
        public double Value { get; set; }
        public XYZ ValueXYZ { get; set; } = XYZ.Zero;

        public static SdxPhysicalValue Create(SdxPhysical physical)
        {
            return new SdxPhysicalValue();
        }
    }

    /// <summary>
    /// A group of the results tree, with its measures.
    /// </summary>
    public class SdxTreeGroup : List<SdxTreeMeasure>
    {
        public SdxTreeGroup(object parent, string nodeName)
        {
        }

        public SdxData.EGroup Group { get; set; }
    }

    /// <summary>
    /// A measure of the results tree, with its physical quantities.
    /// </summary>
    public class SdxTreeMeasure : List<SdxTreePhysical>
    {
        public SdxTreeMeasure(SdxTreeGroup group, string nodeName)
        {
        }

        public SdxData.EMeasure Measure { get; set; }
    }

    /// <summary>
    /// A physical quantity of the results tree.
    /// </summary>
    public class SdxTreePhysical
    {
        public SdxTreePhysical(SdxTreeMeasure measure, string nodeName)
        {
        }

        public SdxData.EPhysical Physical { get; set; }
        public string PhysicalName { get; set; } = string.Empty;
    }

    /// <summary>
    /// The structure the results belong to: its elements and nodes.
    /// </summary>
    public class SdxStructure
    {
        public SdxHeader Element { get; set; }
    }
}
