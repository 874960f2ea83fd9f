/*
 * Captures what the rules need from a Revit rebar: its id, its bar type's model diameter, and the
 * curves of each bar position that exists. Instances come only from GetDescriptor. GetDescriptors
 * applies it to a list of rebars and drops those it can't describe.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Collections.Generic;

namespace Jalranix.ZALRERIO.RebarConversion
{
    public class RebarDescriptor
    {
        private RebarDescriptor() { }

        public double RebarDiameter { get; set; }
        public IList<IList<Curve>> RebarCurves { get; set; }
        public ElementId RebarId { get; set; }

        public static RebarDescriptor GetDescriptor(Rebar rebar)
        {
            // Returns null for a null rebar or when its bar type can't be fetched. The object cast
            // keeps the null test a plain reference comparison.
            if ((object)rebar == null)
                return null;

            RebarBarType barType;
            if (!rebar.Document.GetElement<RebarBarType>(rebar.GetTypeId(), out barType))
                return null;

            RebarDescriptor descriptor = new RebarDescriptor();
            descriptor.RebarId = rebar.Id;
            descriptor.RebarDiameter = barType.BarModelDiameter;

            IList<IList<Curve>> curves = new List<IList<Curve>>();
            // Absent positions are skipped, so an index into RebarCurves need not equal the bar
            // position number.
            for (int position = 0; position < rebar.NumberOfBarPositions; position++)
            {
                if (rebar.DoesBarExistAtPosition(position))
                {
                    IList<Curve> positionCurves = rebar.GetWCSCurves(true, true, true, MultiplanarOption.IncludeAllMultiplanarCurves, position);
                    curves.Add(positionCurves);
                }
            }

            descriptor.RebarCurves = curves;
            return descriptor;
        }

        public static IList<RebarDescriptor> GetDescriptors(IList<Rebar> rebars)
        {
            // Returns null rather than an empty list when none reports no rebars.
            if (rebars.none())
                return null;

            List<RebarDescriptor> descriptors = new List<RebarDescriptor>();
            foreach (Rebar rebar in rebars)
            {
                RebarDescriptor descriptor = GetDescriptor(rebar);
                if (descriptor != null)
                    descriptors.Add(descriptor);
            }

            return descriptors;
        }
    }
}
