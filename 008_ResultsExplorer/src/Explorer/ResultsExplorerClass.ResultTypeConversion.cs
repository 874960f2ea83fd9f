/*
 * Converts SDX physical result ids into Revit ResultsBuilder result types, and reads bar
 * deformation results back out of a results package. Each converter casts the incoming int to
 * EPhysical and switches on it. In the envelope variants, the _BOTTOM and _TOP ids of one quantity
 * fold into a single Revit type. Any id a switch does not list yields the target enum's zero
 * value. DownloadDeformationBars requests UX, UY and UZ line graphs for one Revit load case and
 * reads them as consecutive triples per element. For each analytical member in a triple, it places
 * every graph point on the member curve and appends one SdxPhysicalValue per point to the supplied
 * SdxPhysical.
 */
using System;
using System.Collections.Generic;
using ResultsExplorer.Avf;
using ResultsExplorer.Sdx;
using System.Windows.Forms;
using EPhysical = ResultsExplorer.Sdx.SdxData.EPhysical;

// Revit documents
using Document = Autodesk.Revit.DB.Document;
using RevitApp = Autodesk.Revit.ApplicationServices.Application;

// RevitAPIUI
using UIDocument = Autodesk.Revit.UI.UIDocument;

// Structural collectors
using Autodesk.Revit.DB.Structure;

// Structural analysis
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ResultsBuilder;
using ResBuild = Autodesk.Revit.DB.ResultsBuilder;

namespace ResultsExplorer.Explorer
{
    /// <summary>
    /// Class implements the connection between Revit and Results Explorer 
    /// </summary>
    public partial class ResultsExplorerClass : AvfClient, IWin32Window, IDisposable
    {
        /// <summary>
        /// LinearResultType Convertion for Envelopes based on unit
        /// </summary>
        /// <param name="id">Value of ResultsExplorer.Sdx.SdxData.EPhisical ID of real result</param>
        /// <returns>ID LinearResultType</returns>
        private LinearResultType ConvertBarTypeResultsEnvelopeSdxToResBuilder(int id)
        {
            // Starts at the enum's zero value so an id not matched below is returned as that value
            // rather than raising an error; callers cannot tell an unknown id from a real
            // zero-valued type.
            LinearResultType result = 0;
            // The int is cast without a range check, so any integer is accepted and simply falls
            // through to the default branch if it names no listed member.
            EPhysical epys = (EPhysical)id;


            switch (epys)
            {
                // Envelope ids come in BOTTOM/TOP pairs, one per extreme, and both members of a
                // pair map to the same Revit type, so the min/max distinction is not carried in
                // the returned value.
                case EPhysical.I_EVT_FORCE_BAR_FX_BOTTOM:
                case EPhysical.I_EVT_FORCE_BAR_FX_TOP:
                    result = LinearResultType.N;
                    break;

                case EPhysical.I_EVT_FORCE_BAR_FY_BOTTOM:
                case EPhysical.I_EVT_FORCE_BAR_FY_TOP:
                    result = LinearResultType.Vy;
                    break;

                case EPhysical.I_EVT_FORCE_BAR_FZ_BOTTOM:
                case EPhysical.I_EVT_FORCE_BAR_FZ_TOP:
                    result = LinearResultType.Vz;
                    break;

                // MX is mapped to torsion T, while MY and MZ keep their axis names as My and Mz.
                case EPhysical.I_EVT_FORCE_BAR_MX_BOTTOM:
                case EPhysical.I_EVT_FORCE_BAR_MX_TOP:
                    result = LinearResultType.T;
                    break;
                case EPhysical.I_EVT_FORCE_BAR_MY_BOTTOM:
                case EPhysical.I_EVT_FORCE_BAR_MY_TOP:
                    result = LinearResultType.My;
                    break;
                case EPhysical.I_EVT_FORCE_BAR_MZ_BOTTOM:
                case EPhysical.I_EVT_FORCE_BAR_MZ_TOP:
                    result = LinearResultType.Mz;
                    break;

                // displacement
                case EPhysical.I_EVT_DISPLACEMENT_BAR_UX_BOTTOM:
                case EPhysical.I_EVT_DISPLACEMENT_BAR_UX_TOP:
                    result = LinearResultType.UX;
                    break;

                case EPhysical.I_EVT_DISPLACEMENT_BAR_UY_BOTTOM:
                case EPhysical.I_EVT_DISPLACEMENT_BAR_UY_TOP:
                    result = LinearResultType.UY;
                    break;

                case EPhysical.I_EVT_DISPLACEMENT_BAR_UZ_BOTTOM:
                case EPhysical.I_EVT_DISPLACEMENT_BAR_UZ_TOP:
                    result = LinearResultType.UZ;
                    break;

                //stress
                case EPhysical.I_EVT_STRESS_BAR_SMAX_BOTTOM:
                case EPhysical.I_EVT_STRESS_BAR_SMAX_TOP:
                    result = LinearResultType.SigRMax;
                    break;
                case EPhysical.I_EVT_STRESS_BAR_SMAX_MY_BOTTOM:
                case EPhysical.I_EVT_STRESS_BAR_SMAX_MY_TOP:
                    result = LinearResultType.AxMy;
                    break;
                case EPhysical.I_EVT_STRESS_BAR_SMAX_MZ_BOTTOM:
                case EPhysical.I_EVT_STRESS_BAR_SMAX_MZ_TOP:
                    result = LinearResultType.AxMz;
                    break;

                case EPhysical.I_EVT_STRESS_BAR_SMIN_BOTTOM:
                case EPhysical.I_EVT_STRESS_BAR_SMIN_TOP:
                    result = LinearResultType.SigRMin;
                    break;
                case EPhysical.I_EVT_STRESS_BAR_SMIN_MY_BOTTOM:
                case EPhysical.I_EVT_STRESS_BAR_SMIN_MY_TOP:
                    result = LinearResultType.AxMyMin;
                    break;
                case EPhysical.I_EVT_STRESS_BAR_SMIN_MZ_BOTTOM:
                case EPhysical.I_EVT_STRESS_BAR_SMIN_MZ_TOP:
                    result = LinearResultType.AxMzMin;
                    break;

                // Axial stress and the two shear stresses close the list; there is no separate min
                // variant for these, both extremes map to one type each.
                case EPhysical.I_EVT_STRESS_BAR_SFX_BOTTOM:
                case EPhysical.I_EVT_STRESS_BAR_SFX_TOP:
                    result = LinearResultType.SigRx;
                    break;
                case EPhysical.I_EVT_STRESS_BAR_SHEAR_Y_BOTTOM:
                case EPhysical.I_EVT_STRESS_BAR_SHEAR_Y_TOP:
                    result = LinearResultType.TauRxY;
                    break;
                case EPhysical.I_EVT_STRESS_BAR_SHEAR_Z_BOTTOM:
                case EPhysical.I_EVT_STRESS_BAR_SHEAR_Z_TOP:
                    result = LinearResultType.TauRXZ;
                    break;
                // Ids that are not bar envelope quantities, including non-envelope bar ids, end
                // here and return zero.
                default:
                    result = 0;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Conversion of NodeTypeResults for non - envelope calculation over targeted nodes
        /// </summary>
        /// <param name="id">Node type result</param>
        private NodeResultType ConvertNodeTypeResultsSdxToResBuilder(int id)
        {
            // Non-envelope node ids map to one of four NodeResultType groups; the individual axis
            // is not encoded in the result, so FX, FY and FZ all return the same value.
            NodeResultType result = 0;
            EPhysical name = (EPhysical)id;

            switch (name)
            {
                case EPhysical.I_EVT_REACTION_FX:
                case EPhysical.I_EVT_REACTION_FY:
                case EPhysical.I_EVT_REACTION_FZ:
                // The point-reaction id is grouped with the three reaction force components and
                // returns the same Reaction type.
                case EPhysical.I_LTD_REACTIONS_POINT:
                    result = NodeResultType.Reaction;
                    break;

                case EPhysical.I_EVT_REACTION_MX:
                case EPhysical.I_EVT_REACTION_MY:
                case EPhysical.I_EVT_REACTION_MZ:
                    result = NodeResultType.ReactionMoment;
                    break;

                case EPhysical.I_EVT_DISPLACEMENT_NODE_UX:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_UY:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_UZ:
                    result = NodeResultType.Displacement;
                    break;

                // Nodal rotations RX, RY and RZ are grouped under RotationMoment.
                case EPhysical.I_EVT_DISPLACEMENT_NODE_RX:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_RY:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_RZ:
                    result = NodeResultType.RotationMoment;
                    break;
                // The default leaves result at its initial zero, so unlisted ids give the same
                // outcome as in the other converters.
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Conversion of NodeTypeResults for envelope calculation over targeted nodes
        /// </summary>
        /// <param name="id">ID point result specified</param>
        private NodeResultType ConvertNodeTypeResultsEnvelopeSdxToResBuilder(int id)
        {
            // Same grouping as the non-envelope node converter, but over the BOTTOM/TOP envelope
            // ids; all six ids of a group, two extremes for each of three axes, return one
            // NodeResultType.
            NodeResultType result = 0;
            EPhysical epys = (EPhysical)id;
           
                // The non-envelope reaction and displacement ids are not listed here, so passing
                // one of them returns zero rather than its group.
                switch (epys)
            {
                //reaction
                case EPhysical.I_EVT_REACTION_FX_BOTTOM:
                case EPhysical.I_EVT_REACTION_FX_TOP:
                case EPhysical.I_EVT_REACTION_FY_BOTTOM:
                case EPhysical.I_EVT_REACTION_FY_TOP:
                case EPhysical.I_EVT_REACTION_FZ_BOTTOM:
                case EPhysical.I_EVT_REACTION_FZ_TOP:
                    result = NodeResultType.Reaction;
                    break;

                case EPhysical.I_EVT_REACTION_MX_BOTTOM:
                case EPhysical.I_EVT_REACTION_MX_TOP:
                case EPhysical.I_EVT_REACTION_MY_BOTTOM:
                case EPhysical.I_EVT_REACTION_MY_TOP:
                case EPhysical.I_EVT_REACTION_MZ_BOTTOM:
                case EPhysical.I_EVT_REACTION_MZ_TOP:
                    result = NodeResultType.ReactionMoment;
                    break;

                case EPhysical.I_EVT_DISPLACEMENT_NODE_UX_BOTTOM:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_UX_TOP:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_UY_BOTTOM:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_UY_TOP:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_BOTTOM:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_TOP:
                    result = NodeResultType.Displacement;

                    break;

                case EPhysical.I_EVT_DISPLACEMENT_NODE_RX_BOTTOM:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_RX_TOP:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_RY_BOTTOM:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_RY_TOP:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_BOTTOM:
                case EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_TOP:
                    result = NodeResultType.RotationMoment;
                    break;


                default:
                    result = 0;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Conversion of SurfaceResultType for non - envelope calculation over mesh or targeted points
        /// </summary>
        /// <param name="id">ID point result specified</param>
        private SurfaceResultType ConvertSurfTypeResultsSdxToResBuilder(int id)
        {
            // One-to-one mapping for non-envelope surface ids: every listed id has its own
            // SurfaceResultType, unlike the node converters which group axes.
            SurfaceResultType result = 0;
            EPhysical epys = (EPhysical)id;
            switch (epys)
            {
                //forces
                case EPhysical.I_FRT_DETAILED_NXX:
                    result = SurfaceResultType.Nxx;
                    break;
                case EPhysical.I_FRT_DETAILED_NYY:
                    result = SurfaceResultType.Nyy;
                    break;
                case EPhysical.I_FRT_DETAILED_NXY:
                    result = SurfaceResultType.Nxy;
                    break;
                // The shear forces QXX and QYY become Vxx and Vyy in the Revit naming.
                case EPhysical.I_FRT_DETAILED_QXX:
                    result = SurfaceResultType.Vxx;
                    break;
                case EPhysical.I_FRT_DETAILED_QYY:
                    result = SurfaceResultType.Vyy;
                    break;

                //moments
                case EPhysical.I_FRT_DETAILED_MXX:
                    result = SurfaceResultType.Mxx;
                    break;
                case EPhysical.I_FRT_DETAILED_MYY:
                    result = SurfaceResultType.Myy;
                    break;
                case EPhysical.I_FRT_DETAILED_MXY:
                    result = SurfaceResultType.Mxy;
                    break;

                //reactions
                case EPhysical.I_AREA_AX_TOP:
                    result = SurfaceResultType.ContactPressureXMax;
                    break;
                case EPhysical.I_AREA_AX_BOTTOM:
                    result = SurfaceResultType.ContactPressureXMin;
                    break;
                case EPhysical.I_AREA_AY_TOP:
                    result = SurfaceResultType.ContactPressureYMax;
                    break;
                case EPhysical.I_AREA_AY_BOTTOM:
                    result = SurfaceResultType.ContactPressureYMin;
                    break;

                //displacements
                case EPhysical.I_FRT_DISPLACEMENT_NODE_UX:
                    result = SurfaceResultType.UX;
                    break;
                case EPhysical.I_FRT_DISPLACEMENT_NODE_UY:
                    result = SurfaceResultType.UY;
                    break;
                case EPhysical.I_FRT_DISPLACEMENT_NODE_UZ:
                    result = SurfaceResultType.UZ;
                    break;

                //stresses
                case EPhysical.I_FRT_DETAILED_SXX:
                    result = SurfaceResultType.SigmaXX;
                    break;
                case EPhysical.I_FRT_DETAILED_SYY:
                    result = SurfaceResultType.SigmaYY;
                    break;
                case EPhysical.I_FRT_DETAILED_SXY:
                    result = SurfaceResultType.TauXY;
                    break;
                case EPhysical.I_FRT_DETAILED_TXX:
                    result = SurfaceResultType.TauXZ;
                    break;
                case EPhysical.I_FRT_DETAILED_TYY:
                    result = SurfaceResultType.TauYZ;
                    break;
                // The soil reaction id maps to ContactPressureZMax; there is no Z-min case in this
                // method.
                case EPhysical.I_FRT_DETAILED_SOIL_REACTION_KZ:
                    result = SurfaceResultType.ContactPressureZMax;
                    break;

                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Conversion of SurfaceResultType for specific type loads or reactions on lines
        /// </summary>
        /// <param name="id">ID point result specified</param>
        private SurfaceResultType ConvertLineSurfTypeResultsSdxToResBuilder(int id)
        {
            // Only two line-related ids are recognised; the switch has no default, so every other
            // id keeps the initial zero value.
            SurfaceResultType result = 0;
            EPhysical epys = (EPhysical)id;
            switch (epys)
            {
                case EPhysical.I_LTD_LOAD_SURF_FZ:
                    result = SurfaceResultType.SurfaceLoadZ;
                    break;
                // Linear reactions are reported through the VxMax surface type.
                case EPhysical.I_LTD_REACTIONS_LINEAR:
                    result = SurfaceResultType.VxMax;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Conversion of SurfaceResultType for results envelope on meshed surfaces
        /// </summary>
        /// <param name="id">ID point result specified</param>
        private SurfaceResultType ConvertSurfTypeResultsEnvelopeSdxToResBuilder(int id)
        {
            // Envelope counterpart of the surface converter: each BOTTOM/TOP pair collapses into
            // the single type its non-envelope id maps to.
            SurfaceResultType result = 0;
            EPhysical epys = (EPhysical)id;
            switch (epys)
            {
                // forces
                case EPhysical.I_FRT_DETAILED_NXX_BOTTOM:
                case EPhysical.I_FRT_DETAILED_NXX_TOP:
                    result = SurfaceResultType.Nxx;
                    break;
                case EPhysical.I_FRT_DETAILED_NYY_BOTTOM:
                case EPhysical.I_FRT_DETAILED_NYY_TOP:
                    result = SurfaceResultType.Nyy;
                    break;
                case EPhysical.I_FRT_DETAILED_NXY_BOTTOM:
                case EPhysical.I_FRT_DETAILED_NXY_TOP:
                    result = SurfaceResultType.Nxy;
                    break;

                case EPhysical.I_FRT_DETAILED_QXX_BOTTOM:
                case EPhysical.I_FRT_DETAILED_QXX_TOP:
                    result = SurfaceResultType.Vxx;
                    break;

                case EPhysical.I_FRT_DETAILED_QYY_BOTTOM:
                case EPhysical.I_FRT_DETAILED_QYY_TOP:
                    result = SurfaceResultType.Vyy;
                    break;

                //moments
                case EPhysical.I_FRT_DETAILED_MXX_BOTTOM:
                case EPhysical.I_FRT_DETAILED_MXX_TOP:
                    result = SurfaceResultType.Mxx;
                    break;
                case EPhysical.I_FRT_DETAILED_MYY_BOTTOM:
                case EPhysical.I_FRT_DETAILED_MYY_TOP:
                    result = SurfaceResultType.Myy;
                    break;
                case EPhysical.I_FRT_DETAILED_MXY_BOTTOM:
                case EPhysical.I_FRT_DETAILED_MXY_TOP:
                    result = SurfaceResultType.Mxy;
                    break;

                // displacements
                case EPhysical.I_FRT_DISPLACEMENT_NODE_UX_BOTTOM:
                case EPhysical.I_FRT_DISPLACEMENT_NODE_UX_TOP:
                    result = SurfaceResultType.UX;
                    break;
                case EPhysical.I_FRT_DISPLACEMENT_NODE_UY_BOTTOM:
                case EPhysical.I_FRT_DISPLACEMENT_NODE_UY_TOP:
                    result = SurfaceResultType.UY;
                    break;
                case EPhysical.I_FRT_DISPLACEMENT_NODE_UZ_BOTTOM:
                case EPhysical.I_FRT_DISPLACEMENT_NODE_UZ_TOP:
                    result = SurfaceResultType.UZ;
                    break;

                //stresses
                case EPhysical.I_FRT_DETAILED_SXX_BOTTOM:
                case EPhysical.I_FRT_DETAILED_SXX_TOP:
                    result = SurfaceResultType.SigmaXX;
                    break;
                case EPhysical.I_FRT_DETAILED_SYY_BOTTOM:
                case EPhysical.I_FRT_DETAILED_SYY_TOP:
                    result = SurfaceResultType.SigmaYY;
                    break;
                case EPhysical.I_FRT_DETAILED_SXY_BOTTOM:
                case EPhysical.I_FRT_DETAILED_SXY_TOP:
                    result = SurfaceResultType.TauXY;
                    break;
                case EPhysical.I_FRT_DETAILED_TXX_BOTTOM:
                case EPhysical.I_FRT_DETAILED_TXX_TOP:
                    result = SurfaceResultType.TauXZ;
                    break;
                case EPhysical.I_FRT_DETAILED_TYY_BOTTOM:
                case EPhysical.I_FRT_DETAILED_TYY_TOP:
                    result = SurfaceResultType.TauYZ;
                    break;

                // Anything not listed, including non-envelope surface ids, returns zero.
                default:
                    result = 0;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Gets and application points and converts Revit line graph
        /// into application server results
        /// </summary>
        protected virtual bool DownloadDeformationBars(ResultsPackage package, ElementId idRevitCase, SdxPhysical physical)
        {
            // Stays false unless the returned graph count is a multiple of three; callers only
            // learn whether the grouping check passed, not whether any value was added.
            bool returnID = false;
            // Requests the graphs in SI units; the position calculation below compares graph U
            // values against the curve length scaled from feet.
            LineGraphParameters parameters = new LineGraphParameters(UnitsSystem.SystemInternational);
            // The order UX, UY, UZ matters: the loop reads graphs i, i+1 and i+2 as the X, Y and Z
            // components of one element.
            var linearResults = new List<LinearResultType>();
            linearResults.Add(LinearResultType.UX);
            linearResults.Add(LinearResultType.UY);
            linearResults.Add(LinearResultType.UZ);

            var ids = package.ElementIds;

            // Asks for every element in the package, for the single given load case and the three
            // displacement types.
            var graphs = package.GetLineGraphs(ids, new List<ElementId>() { idRevitCase }, linearResults, parameters);
            // The loop assumes each element contributes exactly three graphs. With 6 graphs, i
            // takes 0 and 3 and two elements are processed. With 7 graphs, nothing is read and
            // false is returned. An empty list passes the check and returns true with nothing
            // added.
            if (graphs.Count % 3 == 0)
            {
                returnID = true;
                // Running point counter used as IdNode; it is reset after each triple, so ids
                // restart at 1 for every element.
                int action = 0;
                for (int i = 0; i < graphs.Count;
                    i++)
                {
                    // Only the first graph of each triple drives the work; i+1 and i+2 are read
                    // through indexing instead of by the loop.
                    if (i % 3 == 0)
                    {
                        var element = RevitDocument.GetElement(graphs[i].ElementId);
                        // The element's category id value is cast to BuiltInCategory to choose how
                        // the element is handled; elements in other categories are skipped by the
                        // default branch.
                        var category = ((BuiltInCategory)element.Category.Id.Value);
                        switch (category)
                        {
                            case BuiltInCategory.OST_AnalyticalMember:
                            case BuiltInCategory.OST_BraceAnalytical:
                            case BuiltInCategory.OST_BeamAnalytical:
                            case BuiltInCategory.OST_ColumnAnalytical:
                            case BuiltInCategory.OST_StructuralColumns:
                            case BuiltInCategory.OST_StructuralFraming:
                                {
                                    AnalyticalMember member = null;
                                    // Of the six accepted categories, only these three attempt the
                                    // cast to AnalyticalMember; for brace, beam and column
                                    // analytical categories member stays null and no values are
                                    // added.
                                    switch (category)
                                    {
                                        case BuiltInCategory.OST_AnalyticalMember:
                                        case BuiltInCategory.OST_StructuralColumns:
                                        case BuiltInCategory.OST_StructuralFraming:
                                            // The 'as' cast returns null when the element is not
                                            // an AnalyticalMember, so the null check below skips
                                            // such elements rather than throwing.
                                            member = element as AnalyticalMember;
                                            break;

                                    }
                                    if (member != null)
                                    {
                                        var gX = graphs[i];
                                        var gY = graphs[i + 1];
                                        var gZ = graphs[i + 2];
                                        // The member curve is the geometry that graph positions
                                        // are projected onto; its end point 0 is the start of the
                                        // member.
                                        var curve = member.GetCurve();
                                        var curveStart = curve.GetEndPoint(0);
                                        XYZ curvePosition = null;
                                        // Revit's Curve.Length is in internal feet; it is
                                        // multiplied by 0.3048, the metres-per-foot factor, before
                                        // being compared with the graph's U coordinate.
                                        var length = curve.Length;
                                        double position = 0;
                                        double x = 0, y = 0, z = 0;


                                        // Iterates over the X graph's points and reuses j on the Y
                                        // and Z graphs, so all three graphs of a triple are
                                        // expected to have the same number of points at matching
                                        // positions.
                                        for (int j = 0; j < graphs[i].Points.Count; j++)
                                        {
                                            action++;

                                            UV point = graphs[i].Points[j];
                                            // U divided by the length in metres gives a normalised
                                            // parameter. For example, on a 10 ft curve (3.048 m),
                                            // U = 1.524 gives 0.5, the curve midpoint.
                                            position = (point.U / (length * 0.3048));
                                            // Clamping to 0..1 keeps points slightly beyond either
                                            // end of the member on the member, since a normalised
                                            // parameter outside that range is not a point of the
                                            // curve.
                                            if (position < 0) position = 0;
                                            if (position > 1) position = 1;
                                            // With the normalized flag set to true, Evaluate takes
                                            // the parameter as a 0..1 fraction of the curve, so
                                            // the result is a point in Revit's model coordinates.
                                            curvePosition = curve.Evaluate(position, true);
                                            x = curvePosition.X * 0.3048;
                                            y = curvePosition.Y * 0.3048;
                                            z = curvePosition.Z * 0.3048;
                                            SdxPhysicalValue pvalue = new SdxPhysicalValue();
                                            // Combines the three component graphs at the same
                                            // index into one displacement vector; V is the graph's
                                            // value axis.
                                            pvalue.ValueXYZ = new XYZ(gX.Points[j].V, gY.Points[j].V, gZ.Points[j].V);
                                            // The scalar Value is the Z component only, not the
                                            // vector's magnitude.
                                            pvalue.Value = gZ.Points[j].V;
                                            // IdNode is per element and 1-based: a member with
                                            // five points gets ids 1 to 5.
                                            pvalue.IdNode = action;
                                            // Each value records the Revit element it came from,
                                            // taken from the X graph of the triple.
                                            pvalue.IdRevit = graphs[i].ElementId.Value;
                                            XYZ newPoint = new XYZ(x, y, z);
                                            // The stored point is the curve position in model
                                            // coordinates.
                                            pvalue.Point = curvePosition;
                                            physical.Add(pvalue);
                                        }
                                    }
                                }
                                break;
                            default:

                                break;
                        }
                        // Resetting here, after the first graph of each triple, restarts point
                        // numbering for the next element.
                        action = 0;
                    }
                }


            }
            // Returns true whenever the triple check passed, even if no element was an analytical
            // member and nothing was added.
            return returnID;
        }
    }

}
