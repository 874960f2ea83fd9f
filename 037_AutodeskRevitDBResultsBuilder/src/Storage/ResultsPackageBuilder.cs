/*
 * Gathers structural analysis results in memory, keyed by element and load case, and passes them
 * to a ResultsPackage in one step at the end. The public setters take typed bar, surface, node or
 * named results and split each into one list of doubles per measurement. They look up each
 * measurement's index in the package and route every list through the single full AddDataSeries
 * overload, which writes into resultsTree. The metadata setters write straight to the package but
 * refuse to run once Finish has completed. Finish hands resultsTree to the package, by one of two
 * routes depending on the package kind, and then drops it. Measurements have to be registered in
 * the package, for example through AddMeasurement, before results that name them are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
    /// <summary>
    /// Collects results and section properties for a single ResultsPackage. The constructor is
    /// internal, so instances are made inside this assembly with the package and creation mode
    /// already chosen. One builder is meant to end in a single successful Finish call.
    /// </summary>
    public class ResultsPackageBuilder
    {
        /// <summary>
        /// Becomes true only after the package has accepted the data in Finish. It is checked by
        /// Finish itself and by every metadata setter from SetCreationTime to SetDesignOptionId.
        /// </summary>
        private bool finished = false;

        /// <summary>
        /// Kept as given and passed unchanged to whichever package call Finish makes.
        /// </summary>
        private CreationMode creationMode;

        /// <summary>
        /// Stays null unless SetResultsStatus is called. Finish reads it only on the
        /// FlushToESStorage route, so it has no effect on provider packages.
        /// </summary>
        internal ResultsStatus? resultsStatus;

        /// <summary>
        /// Every measurement lookup, password and metadata write goes to this package. Finish
        /// returns this same instance.
        /// </summary>
        internal ResultsPackage package;

        /// <summary>
        /// Element id value, then load case id value (or ResultsPackage.loadCaseIndependentId),
        /// then ESData, whose data maps measurement index to values. For example, element 101, load
        /// case 202 and measurement index 5 end up at resultsTree[101][202].data[5]. Direction
        /// vectors and line counts are held once per element and load case pair, not once per
        /// series.
        /// </summary>
        internal Dictionary<long, Dictionary<long, ESData>> resultsTree = new Dictionary<long, Dictionary<long, ESData>>();
        /// <summary>
        /// Filled only by SetBarSectionProperties and keyed by element id value. A second call for
        /// the same element throws from Dictionary.Add rather than replacing the entry. Finish does
        /// not clear it.
        /// </summary>
        internal Dictionary<long, BarProperties> barPropertiesTree = new Dictionary<long, BarProperties>();
        /// <summary>
        /// Filled only by SetSurfaceSectionProperties, with the same rule: one entry per element id
        /// value, and a duplicate throws.
        /// </summary>
        internal Dictionary<long, SurfaceProperties> surfacePropertiesTree = new Dictionary<long, SurfaceProperties>();

        /// <summary>
        /// Stores its arguments and nothing else. Results, measurements and metadata all arrive
        /// later through the other methods.
        /// </summary>
        internal ResultsPackageBuilder(ResultsPackage analysis, CreationMode builderMode)
        {
            creationMode = builderMode;
            package = analysis;
        }

        /// <summary>
        /// Used for coordinate series that carry per-line node counts. It keeps the default
        /// directions BasisX and Zero, which overwrite any directions already stored for this
        /// element and load case.
        /// </summary>
        internal void AddDataSeries(ElementId element, ElementId loadCase, int valueIndex, IEnumerable<double> values, IEnumerable<int> linesNumbers)
        {
            AddDataSeries(element, loadCase, valueIndex, values, XYZ.BasisX, XYZ.Zero, linesNumbers);
        }

        /// <summary>
        /// The empty line-number list makes the core overload skip its line-count branch, so only
        /// the values and the default directions BasisX and Zero are written.
        /// </summary>
        internal void AddDataSeries(ElementId element, ElementId loadCase, int valueIndex, IEnumerable<double> values)
        {
            AddDataSeries(element, loadCase, valueIndex, values, XYZ.BasisX, XYZ.Zero, new List<int>());
        }

        /// <summary>
        /// Passes explicit directions but no line counts. SetSurfaceResults uses it to attach the
        /// surface's local axes to its coordinate series.
        /// </summary>
        internal void AddDataSeries(ElementId element, ElementId loadCase, int valueIndex, IEnumerable<double> values, XYZ directionX, XYZ directionZ)
        {
            AddDataSeries(element, loadCase, valueIndex, values, directionX, directionZ, new List<int>());
        }

        /// <summary>
        /// Stores one series, creating the element and load case levels of resultsTree on first
        /// use. The element must not be null, because its Value is read straight away. Setting the
        /// same measurement index again replaces the earlier list. Each call overwrites the pair's
        /// directions, so the last call for a pair decides them.
        /// </summary>
        internal void AddDataSeries(ElementId element, ElementId loadCase, int valueIndex, IEnumerable<double> values, XYZ directionX, XYZ directionZ, IEnumerable<int> linesNumbers)
        {
            // A null load case is filed under loadCaseIndependentId. ElementId.InvalidElementId is
            // not null, so it is filed under its own Value instead.
            long loadCaseLongValue = ResultsPackage.loadCaseIndependentId;
            if (loadCase != null)
            {
                loadCaseLongValue = loadCase.Value;
            }
            if (!resultsTree.ContainsKey(element.Value))
            {
                resultsTree.Add(element.Value, new Dictionary<long, ESData>());
            }
            if (!resultsTree[element.Value].ContainsKey(loadCaseLongValue))
            {
                resultsTree[element.Value].Add(loadCaseLongValue, new ESData());
            }
            // The values are copied into a new List, so later changes to the caller's collection
            // do not reach the stored series.
            if (!resultsTree[element.Value][loadCaseLongValue].data.ContainsKey(valueIndex))
            {
                resultsTree[element.Value][loadCaseLongValue].data.Add(valueIndex, new List<double>(values));
            }
            else
            {
                // Replacing rather than appending means repeated calls for one element, load case
                // and measurement keep only the newest values.
                resultsTree[element.Value][loadCaseLongValue].data[valueIndex] = new List<double>(values);
            }

            // The directions sit on the shared ESData of the pair. A plain four-argument call made
            // after SetSurfaceResults has stored local axes would reset them to BasisX and Zero.
            resultsTree[element.Value][loadCaseLongValue].directionX = directionX;
            resultsTree[element.Value][loadCaseLongValue].directionZ = directionZ;
            // Enumerable.Count walks the sequence once. An empty sequence, which the shorter
            // overloads always pass, skips the whole line-count step.
            if (Enumerable.Count(linesNumbers) > 0)
            {
                // Line counts are kept only for the XL, YL or ZL coordinate series (as
                // loadsLengths) or for XR, YR or ZR (as reacsLengths). Counts passed with any
                // other measurement index are ignored.
                if (valueIndex == package.GetMeasurementIndex(DomainResultType.XL.ToString(), MeasurementResultType.Domain)
                ||  valueIndex == package.GetMeasurementIndex(DomainResultType.YL.ToString(), MeasurementResultType.Domain)
                ||  valueIndex == package.GetMeasurementIndex(DomainResultType.ZL.ToString(), MeasurementResultType.Domain))
                {
                    resultsTree[element.Value][loadCaseLongValue].loadsLengths = new List<int>(linesNumbers);
                }
                // Reaction coordinates keep their own counts, so load lines and reaction lines of
                // one element and load case can differ in how they are split.
                if (valueIndex == package.GetMeasurementIndex(DomainResultType.XR.ToString(), MeasurementResultType.Domain)
                ||  valueIndex == package.GetMeasurementIndex(DomainResultType.YR.ToString(), MeasurementResultType.Domain)
                ||  valueIndex == package.GetMeasurementIndex(DomainResultType.ZR.ToString(), MeasurementResultType.Domain))
                {
                    resultsTree[element.Value][loadCaseLongValue].reacsLengths = new List<int>(linesNumbers);
                }
            }
        }

        /// <summary>
        /// Registers a measurement in the package. Duplicates are checked by the pair of name and
        /// result type, so the same name may be registered under two different result types.
        /// Results can name a measurement only after it is added here or already exists in the
        /// package.
        /// </summary>
        public void AddMeasurement(String name, MeasurementResultType measurementResultType, ForgeTypeId unitType, ForgeTypeId displayUnitType, MeasurementDependencyType dependencyType)
        {
            // verify that a measurement with that name already doesn't exist
            if (package.FindMeasurementIndex(name, measurementResultType) >= 0)
            {
                // Nothing is added when this throws, so the measurement list is left as it was.
                throw new ArgumentException("Measurement of specified name and result type already exists.");
            }
            package.measurements.Add(new MeasurementDescription(name, displayUnitType, unitType, measurementResultType, dependencyType));
        }

        /// <summary>
        /// Uses LoadCaseDependent by default. Results for measurements added this way are refused
        /// by SetArbitraryResult and SetNodeResult unless a valid loadId is given.
        /// </summary>
        [Obsolete("Use the same function with full parameter list.")]
        public void AddMeasurement(String name, MeasurementResultType measurementResultType, ForgeTypeId unitType, ForgeTypeId displayUnitType)
        {
            AddMeasurement(name, measurementResultType, unitType, displayUnitType, MeasurementDependencyType.LoadCaseDependent);
        }

        /// <summary>
        /// The password can be written while the package's Password is an empty string. After that
        /// only the identical value is accepted; any other value throws InvalidOperationException.
        /// Unlike the metadata setters, this method does not check finished.
        /// </summary>
        public void SetPassword(String password)
        {
            if (package.Password != "" && package.Password != password)
            {
                throw new InvalidOperationException("Password cannot be changed.");
            }
            package.Password = password;
        }

        /// <summary>
        /// Finalizes the results, and the results package becomes readonly. 
        /// </summary>
        public ResultsPackage Finish()
        {
            // A second call throws. Provider packages receive the tree through package.Finish.
            // Other packages receive it through FlushToESStorage, together with resultsStatus.
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }

            // Properly set creation mode
            if (package.IsProviderPackage)
            {
                package.Finish(resultsTree, creationMode);
            }
            else
            {
                package.FlushToESStorage(resultsTree, creationMode, resultsStatus);
            }
            // This is set only after the package call returns. If that call throws, finished stays
            // false and resultsTree is kept, so Finish can be called again.
            finished = true;
            // The builder drops its reference to the handed-over results, so values added after
            // this go into a fresh, empty tree. The section property trees are left as they are.
            resultsTree = new Dictionary<long, Dictionary<long, ESData>>();
            return package;
        } 

        /// <summary>
        /// Stores a series under a measurement found by name alone. The package must already define
        /// the Domain measurement X, and the name must already be registered. Values are stored as
        /// given; their count is not checked against the domain.
        /// </summary>
        public void SetArbitraryResult(ElementId elementId, ElementId loadId, String measurementName, IEnumerable<double> values)
        {
            // Verify that domain result exists
            if (package.FindMeasurementIndex(DomainResultType.X.ToString(), MeasurementResultType.Domain) < 0)
            {
                throw new InvalidOperationException("Domain not defined yet.");
            }

            // Verify that measurement already exists
            int measurementIndex = package.FindMeasurementIndex(measurementName);
            // FindMeasurementIndex signals a missing name with a negative result. The same index
            // is then used to read package.measurements.
            if (measurementIndex < 0)
            {
                throw new ArgumentException("Specified measurementName doesn't exist.");
            }

            // Only LoadCaseDependent has a rule here. Any other dependency type accepts a null
            // loadId, which AddDataSeries then files under loadCaseIndependentId.
            MeasurementDependencyType dependencyType = package.measurements[measurementIndex].DependencyType;
            switch (dependencyType)
            {
                // In case the measurement is declared to be load dependent, the loadId can't be null
                case MeasurementDependencyType.LoadCaseDependent: if (loadId == null || loadId == ElementId.InvalidElementId)
                    {
                        // InvalidElementId is refused as well as null, because either would store
                        // a load-dependent result without a real load case.
                        throw new ArgumentException("Measurement of name '" + measurementName + "' is load case dependent, thus the loadId parameter can not be null.");
                    }
                    break;
            }

            // The four-argument overload applies the default directions BasisX and Zero to this
            // element and load case.
            AddDataSeries(elementId, loadId, measurementIndex, values);
        }

        [Obsolete("Use SetArbitraryResult instead.")]
        public void SetBarResult(ElementId elementId, ElementId loadId, String measurementName, IEnumerable<double> values)
        {
            // Behaves exactly like SetArbitraryResult. The string is used as the measurement name.
            SetArbitraryResult(elementId, loadId, measurementName, values);
        }

        public void SetBarResult(ElementId elementId, ElementId loadId, LinearResultType resultType, IEnumerable<double> values)
        {
            // The enum member's name becomes the measurement name, so a measurement with exactly
            // that name must already be registered.
            SetArbitraryResult(elementId, loadId, resultType.ToString(), values);
        }

        public void SetBarResult(ElementId elementId, ElementId loadId, DomainResultType resultType, IEnumerable<double> values)
        {
            // The lookup is by name only, so this call matches whatever measurement carries that
            // domain name, whether for bars or surfaces.
            SetArbitraryResult(elementId, loadId, resultType.ToString(), values);
        }

        public void SetSurfaceResult(ElementId elementId, ElementId loadId, SurfaceResultType resultType, IEnumerable<double> values)
        {
            // Same route as the bar overloads. Only the enum that supplies the name differs.
            SetArbitraryResult(elementId, loadId, resultType.ToString(), values);
        }

        public void SetSurfaceResult(ElementId elementId, ElementId loadId, DomainResultType resultType, IEnumerable<double> values)
        {
            // Identical in effect to the DomainResultType overload of SetBarResult.
            SetArbitraryResult(elementId, loadId, resultType.ToString(), values);
        }

        /// <summary>
        /// Turns per-point or per-node bar results into one list per component, in two passes. The
        /// first pass flags each component that is non-null at any point. The second pass fills a
        /// list for every flagged component, writing 0 where a point lacks it. For example, three
        /// points with Fx of 1, null and 3 give Fx [1, 0, 3]. A component that is null at every
        /// point gets no series.
        /// </summary>
        public void SetBarResults(ElementId elementId, ElementId loadId, BarResultsBase values)
        {
            if (values is BarResultsByPoints)
            {
                BarResultsByPoints data = values as BarResultsByPoints;
                // points.Count only sets list capacity. Every list filled below ends up with
                // exactly one entry per point.
                IList<BarPointResults> points = data.resultPoints;

                // Domain
                List<double> x = new List<double>(points.Count);

                // Sectionwise
                bool isFxValueSet = false; bool isFyValueSet = false; bool isFzValueSet = false;
                bool isLoadXValueSet = false; bool isLoadYValueSet = false; bool isLoadZValueSet = false;
                bool isMxValueSet = false; bool isMyValueSet = false; bool isMzValueSet = false;
                bool isUxValueSet = false; bool isUyValueSet = false; bool isUzValueSet = false;
                bool isSmaxValueSet = false; bool isSminValueSet = false;
                bool isSmaxMyValueSet = false; bool isSmaxMzValueSet = false;
                bool isSminMyValueSet = false; bool isSminMzValueSet = false;
                bool isSfxValueSet = false;
                bool isRedCoeffValueSet = false;
                bool isreactionXValueSet = false; bool isreactionYValueSet = false; bool isreactionZValueSet = false;
                // Once a flag is set, later points no longer test that component. The pass stops
                // changing anything after the first non-null value of each component.
                foreach (BarPointResults point in points)
                {
                    if (!isFxValueSet) { if (point.Fx != null) { isFxValueSet = true; } }
                    if (!isFyValueSet) { if (point.Fy != null) { isFyValueSet = true; } }
                    if (!isFzValueSet) { if (point.Fz != null) { isFzValueSet = true; } }
                    if (!isLoadXValueSet) { if (point.LoadX != null) { isLoadXValueSet = true; } }
                    if (!isLoadYValueSet) { if (point.LoadY != null) { isLoadYValueSet = true; } }
                    if (!isLoadZValueSet) { if (point.LoadZ != null) { isLoadZValueSet = true; } }
                    if (!isMxValueSet) { if (point.Mx != null) { isMxValueSet = true; } }
                    if (!isMyValueSet) { if (point.My != null) { isMyValueSet = true; } }
                    if (!isMzValueSet) { if (point.Mz != null) { isMzValueSet = true; } }
                    if (!isUxValueSet) { if (point.Ux != null) { isUxValueSet = true; } }
                    if (!isUyValueSet) { if (point.Uy != null) { isUyValueSet = true; } }
                    if (!isUzValueSet) { if (point.Uz != null) { isUzValueSet = true; } }
                    if (!isSmaxValueSet) { if (point.Smax != null) { isSmaxValueSet = true; } }
                    if (!isSminValueSet) { if (point.Smin != null) { isSminValueSet = true; } }
                    if (!isSmaxMyValueSet) { if (point.SmaxMy != null) { isSmaxMyValueSet = true; } }
                    if (!isSmaxMzValueSet) { if (point.SmaxMz != null) { isSmaxMzValueSet = true; } }
                    if (!isSminMyValueSet) { if (point.SminMy != null) { isSminMyValueSet = true; } }
                    if (!isSminMzValueSet) { if (point.SminMz != null) { isSminMzValueSet = true; } }
                    if (!isSfxValueSet) { if (point.SFx != null) { isSfxValueSet = true; } }
                    if (!isRedCoeffValueSet) { if (point.ReductionCoefficient != null) { isRedCoeffValueSet = true; } }
                    if (!isreactionXValueSet) { if (point.ReactionX != null) { isreactionXValueSet = true; } }
                    if (!isreactionYValueSet) { if (point.ReactionY != null) { isreactionYValueSet = true; } }
                    if (!isreactionZValueSet) { if (point.ReactionZ != null) { isreactionZValueSet = true; } }
                }

                // Lists for absent components stay null. Each one is used only under its own flag,
                // so no null list is ever added to or stored.
                List<double> Fx = isFxValueSet ? new List<double>(points.Count) : null;
                List<double> Fy = isFyValueSet ? new List<double>(points.Count) : null;
                List<double> Fz = isFzValueSet ? new List<double>(points.Count) : null;
                List<double> loadX = isLoadXValueSet ? new List<double>(points.Count) : null;
                List<double> loadY = isLoadYValueSet ? new List<double>(points.Count) : null;
                List<double> loadZ = isLoadZValueSet ? new List<double>(points.Count) : null;
                List<double> Mx = isMxValueSet ? new List<double>(points.Count) : null;
                List<double> My = isMyValueSet ? new List<double>(points.Count) : null;
                List<double> Mz = isMzValueSet ? new List<double>(points.Count) : null;
                List<double> Ux = isUxValueSet ? new List<double>(points.Count) : null;
                List<double> Uy = isUyValueSet ? new List<double>(points.Count) : null;
                List<double> Uz = isUzValueSet ? new List<double>(points.Count) : null;
                List<double> Smax = isSmaxValueSet ? new List<double>(points.Count) : null;
                List<double> Smin = isSminValueSet ? new List<double>(points.Count) : null;
                List<double> SmaxMy = isSmaxMyValueSet ? new List<double>(points.Count) : null;
                List<double> SmaxMz = isSmaxMzValueSet ? new List<double>(points.Count) : null;
                List<double> SminMy = isSminMyValueSet ? new List<double>(points.Count) : null;
                List<double> SminMz = isSminMzValueSet ? new List<double>(points.Count) : null;
                List<double> SFx = isSfxValueSet ? new List<double>(points.Count) : null;
                List<double> RedCoeff = isRedCoeffValueSet ? new List<double>(points.Count) : null;
                List<double> ReactionX = isreactionXValueSet ? new List<double>(points.Count) : null;
                List<double> ReactionY = isreactionYValueSet ? new List<double>(points.Count) : null;
                List<double> ReactionZ = isreactionZValueSet ? new List<double>(points.Count) : null;
                // X is added for every point. Each flagged list grows by exactly one entry per
                // point, which keeps every series the same length as the domain and in the same
                // order.
                foreach (BarPointResults point in points)
                {
                    x.Add(point.X);
                    if (isFxValueSet) { Fx.Add(point.Fx ?? default(double)); }
                    if (isFyValueSet) { Fy.Add(point.Fy ?? default(double)); }
                    if (isFzValueSet) { Fz.Add(point.Fz ?? default(double)); }
                    if (isLoadXValueSet) { loadX.Add(point.LoadX ?? default(double)); }
                    if (isLoadYValueSet) { loadY.Add(point.LoadY ?? default(double)); }
                    if (isLoadZValueSet) { loadZ.Add(point.LoadZ ?? default(double)); }
                    if (isMxValueSet) { Mx.Add(point.Mx ?? default(double)); }
                    if (isMyValueSet) { My.Add(point.My ?? default(double)); }
                    if (isMzValueSet) { Mz.Add(point.Mz ?? default(double)); }
                    if (isUxValueSet) { Ux.Add(point.Ux ?? default(double)); }
                    if (isUyValueSet) { Uy.Add(point.Uy ?? default(double)); }
                    if (isUzValueSet) { Uz.Add(point.Uz ?? default(double)); }
                    if (isSmaxValueSet) { Smax.Add(point.Smax ?? default(double)); }
                    if (isSminValueSet) { Smin.Add(point.Smin ?? default(double)); }
                    if (isSmaxMyValueSet) { SmaxMy.Add(point.SmaxMy ?? default(double)); }
                    if (isSmaxMzValueSet) { SmaxMz.Add(point.SmaxMz ?? default(double)); }
                    if (isSminMyValueSet) { SminMy.Add(point.SminMy ?? default(double)); }
                    if (isSminMzValueSet) { SminMz.Add(point.SminMz ?? default(double)); }
                    if (isSfxValueSet) { SFx.Add(point.SFx ?? default(double)); }
                    if (isRedCoeffValueSet) { RedCoeff.Add(point.ReductionCoefficient ?? default(double)); }
                    if (isreactionXValueSet) { ReactionX.Add(point.ReactionX ?? default(double)); }
                    if (isreactionYValueSet) { ReactionY.Add(point.ReactionY ?? default(double)); }
                    if (isreactionZValueSet) { ReactionZ.Add(point.ReactionZ ?? default(double)); }
                }

                // Add domain
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.X.ToString(), MeasurementResultType.Domain), x);

                // Add result data
                if (isFxValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.Fx.ToString(), MeasurementResultType.Bar), Fx); }
                // Each component is stored under the Bar measurement of the matching
                // LinearResultType name. The domain X is stored even when no component was set, so
                // an element and load case can end up with coordinates only.
                if (isFyValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.Fy.ToString(), MeasurementResultType.Bar), Fy); }
                if (isFzValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.Fz.ToString(), MeasurementResultType.Bar), Fz); }
                // The line loads map to the LineLoad measurement names, while the point fields are
                // called LoadX, LoadY and LoadZ.
                if (isLoadXValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.LineLoadX.ToString(), MeasurementResultType.Bar), loadX); }
                if (isLoadYValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.LineLoadY.ToString(), MeasurementResultType.Bar), loadY); }
                if (isLoadZValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.LineLoadZ.ToString(), MeasurementResultType.Bar), loadZ); }
                if (isMxValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.Mx.ToString(), MeasurementResultType.Bar), Mx); }
                if (isMyValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.My.ToString(), MeasurementResultType.Bar), My); }
                if (isMzValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.Mz.ToString(), MeasurementResultType.Bar), Mz); }
                if (isUxValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.Ux.ToString(), MeasurementResultType.Bar), Ux); }
                if (isUyValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.Uy.ToString(), MeasurementResultType.Bar), Uy); }
                if (isUzValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.Uz.ToString(), MeasurementResultType.Bar), Uz); }
                if (isSmaxValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.Smax.ToString(), MeasurementResultType.Bar), Smax); }
                if (isSminValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.Smin.ToString(), MeasurementResultType.Bar), Smin); }
                if (isSmaxMyValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.SmaxMy.ToString(), MeasurementResultType.Bar), SmaxMy); }
                if (isSmaxMzValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.SmaxMz.ToString(), MeasurementResultType.Bar), SmaxMz); }
                if (isSminMyValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.SminMy.ToString(), MeasurementResultType.Bar), SminMy); }
                if (isSminMzValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.SminMz.ToString(), MeasurementResultType.Bar), SminMz); }
                if (isSfxValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.SFx.ToString(), MeasurementResultType.Bar), SFx); }
                // The values of the ReductionCoefficient field go under the measurement named
                // after LinearResultType.ReductionCoefficient.
                if (isRedCoeffValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.ReductionCoefficient.ToString(), MeasurementResultType.Bar), RedCoeff); }
                // ReactionX, ReactionY and ReactionZ at points are stored under the LineReaction
                // measurement names.
                if (isreactionXValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.LineReactionX.ToString(), MeasurementResultType.Bar), ReactionX); }
                if (isreactionYValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.LineReactionY.ToString(), MeasurementResultType.Bar), ReactionY); }
                if (isreactionZValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.LineReactionZ.ToString(), MeasurementResultType.Bar), ReactionZ); }
            }
            else if (values is BarResultsInNodes)
            {
                // Results at bar nodes follow the same two-pass scheme. The domain is XN instead
                // of X, and the measurement type is VectorBar instead of Bar.
                BarResultsInNodes data = values as BarResultsInNodes;
                IList<BarNodeResults> nodes = data.resultPoints;

                // Domain
                List<double> xn = new List<double>(nodes.Count);

                // Results
                bool isFxValueSet = false; bool isFyValueSet = false; bool isFzValueSet = false;
                bool isMxValueSet = false; bool isMyValueSet = false; bool isMzValueSet = false;

                // Reactions
                bool isReactionFxValueSet = false; bool isReactionFyValueSet = false; bool isReactionFzValueSet = false;
                bool isReactionMxValueSet = false; bool isReactionMyValueSet = false; bool isReactionMzValueSet = false;

                // External loads
                bool isLoadXValueSet = false; bool isLoadYValueSet = false; bool isLoadZValueSet = false;

                // Only the reaction and external load components are checked, and only those are
                // written below.
                foreach (BarNodeResults node in nodes)
                {
                    if (!isReactionFxValueSet) { if (node.ReactionFx != null) { isReactionFxValueSet = true; } }
                    if (!isReactionFyValueSet) { if (node.ReactionFy != null) { isReactionFyValueSet = true; } }
                    if (!isReactionFzValueSet) { if (node.ReactionFz != null) { isReactionFzValueSet = true; } }
                    if (!isReactionMxValueSet) { if (node.ReactionMx != null) { isReactionMxValueSet = true; } }
                    if (!isReactionMyValueSet) { if (node.ReactionMy != null) { isReactionMyValueSet = true; } }
                    if (!isReactionMzValueSet) { if (node.ReactionMz != null) { isReactionMzValueSet = true; } }

                    if (!isLoadXValueSet) { if (node.LoadX != null) { isLoadXValueSet = true; } }
                    if (!isLoadYValueSet) { if (node.LoadY != null) { isLoadYValueSet = true; } }
                    if (!isLoadZValueSet) { if (node.LoadZ != null) { isLoadZValueSet = true; } }
                }

                // Results
                List<double> loadsFx = isReactionFxValueSet ? new List<double>(nodes.Count) : null;
                // Reaction force and moment lists are built only for components that appeared at
                // some node, padded with 0 like the per-point branch.
                List<double> loadsFy = isReactionFyValueSet ? new List<double>(nodes.Count) : null;
                List<double> loadsFz = isReactionFzValueSet ? new List<double>(nodes.Count) : null;
                List<double> loadsMx = isReactionMxValueSet ? new List<double>(nodes.Count) : null;
                List<double> loadsMy = isReactionMyValueSet ? new List<double>(nodes.Count) : null;
                List<double> loadsMz = isReactionMzValueSet ? new List<double>(nodes.Count) : null;

                // External nodal loads get their own lists. They are stored below under the
                // PointLoad names, not the LineLoad ones.
                List<double> externalLoadX = isLoadXValueSet ? new List<double>(nodes.Count) : null;
                List<double> externalLoadY = isLoadYValueSet ? new List<double>(nodes.Count) : null;
                List<double> externalLoadZ = isLoadZValueSet ? new List<double>(nodes.Count) : null;
                // XN and each flagged list gain one entry per node, keeping them aligned index by
                // index.
                foreach (BarNodeResults node in nodes)
                {
                    xn.Add(node.X);
                    if (isReactionFxValueSet) { loadsFx.Add(node.ReactionFx ?? default(double)); }
                    if (isReactionFyValueSet) { loadsFy.Add(node.ReactionFy ?? default(double)); }
                    if (isReactionFzValueSet) { loadsFz.Add(node.ReactionFz ?? default(double)); }
                    if (isReactionMxValueSet) { loadsMx.Add(node.ReactionMx ?? default(double)); }
                    if (isReactionMyValueSet) { loadsMy.Add(node.ReactionMy ?? default(double)); }
                    if (isReactionMzValueSet) { loadsMz.Add(node.ReactionMz ?? default(double)); }

                    if (isLoadXValueSet) { externalLoadX.Add(node.LoadX ?? default(double)); }
                    if (isLoadYValueSet) { externalLoadY.Add(node.LoadY ?? default(double)); }
                    if (isLoadZValueSet) { externalLoadZ.Add(node.LoadZ ?? default(double)); }
                }

                // Add domain
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.XN.ToString(), MeasurementResultType.Domain), xn);

                // Add result data
                if (isReactionFxValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.ReactionFx.ToString(), MeasurementResultType.VectorBar), loadsFx); }
                // All reaction components use the VectorBar result type. A measurement with the
                // same name under another type does not match here.
                if (isReactionFyValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.ReactionFy.ToString(), MeasurementResultType.VectorBar), loadsFy); }
                if (isReactionFzValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.ReactionFz.ToString(), MeasurementResultType.VectorBar), loadsFz); }
                if (isReactionMxValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.ReactionMx.ToString(), MeasurementResultType.VectorBar), loadsMx); }
                if (isReactionMyValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.ReactionMy.ToString(), MeasurementResultType.VectorBar), loadsMy); }
                if (isReactionMzValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.ReactionMz.ToString(), MeasurementResultType.VectorBar), loadsMz); }

                // LoadX, LoadY and LoadZ at nodes become the PointLoad measurements.
                if (isLoadXValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.PointLoadX.ToString(), MeasurementResultType.VectorBar), externalLoadX); }
                if (isLoadYValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.PointLoadY.ToString(), MeasurementResultType.VectorBar), externalLoadY); }
                if (isLoadZValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(LinearResultType.PointLoadZ.ToString(), MeasurementResultType.VectorBar), externalLoadZ); }
            }
            else
            {
                // Reached for any other BarResultsBase type, and also when values is null, because
                // the is test fails for null.
                throw new ArgumentException("Only the BarResultsByFences and BarResultsByPoints input parametes sre implemented in this version.");
            }
        }

        /// <summary>
        /// Flattens the nodes of every surface line into one sequence, so lines are told apart only
        /// by the stored per-line counts. surfaceLines is enumerated three times, so it must yield
        /// the same lines in the same order each time. Components are flagged in the first pass and
        /// padded with 0 in the second, as in the bar methods.
        /// </summary>
        public void SetSurfaceResults(ElementId elementId, ElementId loadId, IEnumerable<SurfaceLineResults> surfaceLines)
        {
            bool isLoadXValueSet = false; bool isLoadYValueSet = false; bool isLoadZValueSet = false;
            bool isreactionXValueSet = false; bool isreactionYValueSet = false; bool isreactionZValueSet = false;
            // size is the total node count over all lines, used only as the capacity of every list
            // below.
            int size = 0;
            foreach (SurfaceLineResults surfaceLine in surfaceLines)
            {
                // lineNodeResults must offer Count, and the same counts are read again later for
                // loadsNumbers.
                size += surfaceLine.lineNodeResults.Count;
                foreach (SurfaceLineNodeResults lineNode in surfaceLine.lineNodeResults)
                {
                    if (!isLoadXValueSet) { if (lineNode.LoadX != null) { isLoadXValueSet = true; } }
                    if (!isLoadYValueSet) { if (lineNode.LoadY != null) { isLoadYValueSet = true; } }
                    if (!isLoadZValueSet) { if (lineNode.LoadZ != null) { isLoadZValueSet = true; } }
                    if (!isreactionXValueSet) { if (lineNode.ReactionX != null) { isreactionXValueSet = true; } }
                    if (!isreactionYValueSet) { if (lineNode.ReactionY != null) { isreactionYValueSet = true; } }
                    if (!isreactionZValueSet) { if (lineNode.ReactionZ != null) { isreactionZValueSet = true; } }
                }
            }

            // The coordinate lists are always filled, but they are stored below only when a load
            // or reaction component was found.
            List<double> x = new List<double>(size);
            List<double> y = new List<double>(size);
            List<double> z = new List<double>(size);

            // Each list is null unless its component is non-null at some node of some line.
            List<double> loadsX = isLoadXValueSet ? new List<double>(size) : null;
            List<double> loadsY = isLoadYValueSet ? new List<double>(size) : null;
            List<double> loadsZ = isLoadZValueSet ? new List<double>(size) : null;
            List<double> reactionsX = isreactionXValueSet ? new List<double>(size) : null;
            List<double> reactionsY = isreactionYValueSet ? new List<double>(size) : null;
            List<double> reactionsZ = isreactionZValueSet ? new List<double>(size) : null;

            // Nodes are appended line by line in enumeration order. This order is what lets the
            // counts in loadsNumbers split the flat lists back into lines.
            foreach (SurfaceLineResults surfaceLine in surfaceLines)
            {
                foreach (SurfaceLineNodeResults lineNode in surfaceLine.lineNodeResults)
                {
                    x.Add(lineNode.X);
                    y.Add(lineNode.Y);
                    z.Add(lineNode.Z);
                    if (isLoadXValueSet) { loadsX.Add(lineNode.LoadX ?? default(double)); }
                    if (isLoadYValueSet) { loadsY.Add(lineNode.LoadY ?? default(double)); }
                    if (isLoadZValueSet) { loadsZ.Add(lineNode.LoadZ ?? default(double)); }
                    if (isreactionXValueSet) { reactionsX.Add(lineNode.ReactionX ?? default(double)); }
                    if (isreactionYValueSet) { reactionsY.Add(lineNode.ReactionY ?? default(double)); }
                    if (isreactionZValueSet) { reactionsZ.Add(lineNode.ReactionZ ?? default(double)); }
                }
            }

            // Load components go under the LineSurface measurements named LineLoadX, LineLoadY and
            // LineLoadZ.
            if (isLoadXValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.LineLoadX.ToString(), MeasurementResultType.LineSurface), loadsX); }
            if (isLoadYValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.LineLoadY.ToString(), MeasurementResultType.LineSurface), loadsY); }
            if (isLoadZValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.LineLoadZ.ToString(), MeasurementResultType.LineSurface), loadsZ); }

            // Reaction components go under the LineReaction names, with the same result type.
            if (isreactionXValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.LineReactionX.ToString(), MeasurementResultType.LineSurface), reactionsX); }
            if (isreactionYValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.LineReactionY.ToString(), MeasurementResultType.LineSurface), reactionsY); }
            if (isreactionZValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.LineReactionZ.ToString(), MeasurementResultType.LineSurface), reactionsZ); }

            // One count per line, in order. For example, lines of 3 and 2 nodes give the counts
            // [3, 2], and x then holds 5 entries, the first 3 belonging to line one.
            List<int> loadsNumbers = new List<int>(surfaceLines.Select(l => l.lineNodeResults.Count));

            // The coordinates are stored as the XL, YL and ZL domain only if a load component
            // exists. The counts travel only with the ZL call, which AddDataSeries saves as
            // loadsLengths.
            if (isLoadXValueSet || isLoadYValueSet || isLoadZValueSet)
            {
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.XL.ToString(), MeasurementResultType.Domain), x);
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.YL.ToString(), MeasurementResultType.Domain), y);
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.ZL.ToString(), MeasurementResultType.Domain), z, loadsNumbers);
            }

            // The same x, y and z lists are stored again as XR, YR and ZR when reactions exist.
            // AddDataSeries copies them, so sharing them with the load domain is harmless. The
            // counts go with ZR into reacsLengths.
            if (isreactionXValueSet || isreactionYValueSet || isreactionZValueSet)
            {
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.XR.ToString(), MeasurementResultType.Domain), x);
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.YR.ToString(), MeasurementResultType.Domain), y);
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.ZR.ToString(), MeasurementResultType.Domain), z, loadsNumbers);
            }

        }

        /// <summary>
        /// Stores surface results at points: one series per component present at any point, then
        /// the X, Y and Z coordinates. Z is written last on purpose. Every AddDataSeries call
        /// overwrites the directions of this element and load case, so the directions used for Z
        /// are the ones that stay.
        /// </summary>
        public void SetSurfaceResults(ElementId elementId, ElementId loadId, SurfaceResults values)
        {
            // values.Values supplies the points. Its Count sets list capacity, and its order sets
            // the index alignment of every series.
            IList<SurfacePointResults> points = values.Values;

            bool isValueFxxSet = false; bool isValueFyySet = false; bool isValueFxySet = false;
            bool isValueMxxSet = false; bool isValueMyySet = false; bool isValueMxySet = false;
            bool isValueUXSet = false; bool isValueUYSet = false; bool isValueUZSet = false;
            bool isValueRXSet = false; bool isValueRYSet = false; bool isValueRZSet = false;
            bool isValueQxxSet = false; bool isValueQyySet = false;
            bool isValueSxxSet = false; bool isValueSyySet = false; bool isValueSxySet = false;
            bool isValueTxxSet = false; bool isValueTyySet = false;
            // First pass: a flag turns true as soon as any point has that component.
            foreach (SurfacePointResults point in points)
            {
                if (!isValueFxxSet) { if (point.Fxx != null) { isValueFxxSet = true; } }
                if (!isValueFyySet) { if (point.Fyy != null) { isValueFyySet = true; } }
                if (!isValueFxySet) { if (point.Fxy != null) { isValueFxySet = true; } }
                if (!isValueMxxSet) { if (point.Mxx != null) { isValueMxxSet = true; } }
                if (!isValueMyySet) { if (point.Myy != null) { isValueMyySet = true; } }
                if (!isValueMxySet) { if (point.Mxy != null) { isValueMxySet = true; } }
                if (!isValueUXSet) { if (point.UX != null) { isValueUXSet = true; } }
                if (!isValueUYSet) { if (point.UY != null) { isValueUYSet = true; } }
                if (!isValueUZSet) { if (point.UZ != null) { isValueUZSet = true; } }
                if (!isValueRXSet) { if (point.RX != null) { isValueRXSet = true; } }
                if (!isValueRYSet) { if (point.RY != null) { isValueRYSet = true; } }
                if (!isValueRZSet) { if (point.RZ != null) { isValueRZSet = true; } }
                if (!isValueQxxSet) { if (point.Qxx != null) { isValueQxxSet = true; } }
                if (!isValueQyySet) { if (point.Qyy != null) { isValueQyySet = true; } }
                if (!isValueSxxSet) { if (point.Sxx != null) { isValueSxxSet = true; } }
                if (!isValueSyySet) { if (point.Syy != null) { isValueSyySet = true; } }
                if (!isValueSxySet) { if (point.Sxy != null) { isValueSxySet = true; } }
                if (!isValueTxxSet) { if (point.Txx != null) { isValueTxxSet = true; } }
                if (!isValueTyySet) { if (point.Tyy != null) { isValueTyySet = true; } }
            }

            // Coordinates are built for every point, whatever components are present.
            List<double> x = new List<double>(points.Count);
            List<double> y = new List<double>(points.Count);
            List<double> z = new List<double>(points.Count);

            List<double> Fxx = isValueFxxSet ? new List<double>(points.Count) : null;
            List<double> Fyy = isValueFyySet ? new List<double>(points.Count) : null;
            List<double> Fxy = isValueFxySet ? new List<double>(points.Count) : null;
            List<double> Mxx = isValueMxxSet ? new List<double>(points.Count) : null;
            List<double> Myy = isValueMyySet ? new List<double>(points.Count) : null;
            List<double> Mxy = isValueMxySet ? new List<double>(points.Count) : null;
            List<double> displacementX = isValueUXSet ? new List<double>(points.Count) : null;
            List<double> displacementY = isValueUYSet ? new List<double>(points.Count) : null;
            List<double> displacementZ = isValueUZSet ? new List<double>(points.Count) : null;
            List<double> rotationX = isValueRXSet ? new List<double>(points.Count) : null;
            List<double> rotationY = isValueRYSet ? new List<double>(points.Count) : null;
            List<double> rotationZ = isValueRZSet ? new List<double>(points.Count) : null;
            List<double> Qxx = isValueQxxSet ? new List<double>(points.Count) : null;
            List<double> Qyy = isValueQyySet ? new List<double>(points.Count) : null;
            List<double> Sxx = isValueSxxSet ? new List<double>(points.Count) : null;
            List<double> Syy = isValueSyySet ? new List<double>(points.Count) : null;
            List<double> Sxy = isValueSxySet ? new List<double>(points.Count) : null;
            List<double> Txx = isValueTxxSet ? new List<double>(points.Count) : null;
            List<double> Tyy = isValueTyySet ? new List<double>(points.Count) : null;
            // Second pass: each flagged component gains one value per point, 0 where the point
            // lacks it.
            foreach (SurfacePointResults point in points)
            {
                x.Add(point.X);
                y.Add(point.Y);
                z.Add(point.Z);
                if (isValueFxxSet) { Fxx.Add(point.Fxx ?? default(double)); }
                if (isValueFyySet) { Fyy.Add(point.Fyy ?? default(double)); }
                if (isValueFxySet) { Fxy.Add(point.Fxy ?? default(double)); }
                if (isValueMxxSet) { Mxx.Add(point.Mxx ?? default(double)); }
                if (isValueMyySet) { Myy.Add(point.Myy ?? default(double)); }
                if (isValueMxySet) { Mxy.Add(point.Mxy ?? default(double)); }
                if (isValueUXSet) { displacementX.Add(point.UX ?? default(double)); }
                if (isValueUYSet) { displacementY.Add(point.UY ?? default(double)); }
                if (isValueUZSet) { displacementZ.Add(point.UZ ?? default(double)); }
                if (isValueRXSet) { rotationX.Add(point.RX ?? default(double)); }
                if (isValueRYSet) { rotationY.Add(point.RY ?? default(double)); }
                if (isValueRZSet) { rotationZ.Add(point.RZ ?? default(double)); }
                if (isValueQxxSet) { Qxx.Add(point.Qxx ?? default(double)); }
                if (isValueQyySet) { Qyy.Add(point.Qyy ?? default(double)); }
                if (isValueSxxSet) { Sxx.Add(point.Sxx ?? default(double)); }
                if (isValueSyySet) { Syy.Add(point.Syy ?? default(double)); }
                if (isValueSxySet) { Sxy.Add(point.Sxy ?? default(double)); }
                if (isValueTxxSet) { Txx.Add(point.Txx ?? default(double)); }
                if (isValueTyySet) { Tyy.Add(point.Tyy ?? default(double)); }
            }

            // These calls use the default directions BasisX and Zero. The domain calls below
            // overwrite them.
            if (isValueFxxSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Fxx.ToString(), MeasurementResultType.Surface), Fxx); }
            if (isValueFyySet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Fyy.ToString(), MeasurementResultType.Surface), Fyy); }
            if (isValueFxySet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Fxy.ToString(), MeasurementResultType.Surface), Fxy); }
            if (isValueMxxSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Mxx.ToString(), MeasurementResultType.Surface), Mxx); }
            if (isValueMyySet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Myy.ToString(), MeasurementResultType.Surface), Myy); }
            if (isValueMxySet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Mxy.ToString(), MeasurementResultType.Surface), Mxy); }
            if (isValueUXSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.UX.ToString(), MeasurementResultType.Surface), displacementX); }
            if (isValueUYSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.UY.ToString(), MeasurementResultType.Surface), displacementY); }
            if (isValueUZSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.UZ.ToString(), MeasurementResultType.Surface), displacementZ); }
            if (isValueRXSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.RX.ToString(), MeasurementResultType.Surface), rotationX); }
            if (isValueRYSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.RY.ToString(), MeasurementResultType.Surface), rotationY); }
            if (isValueRZSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.RZ.ToString(), MeasurementResultType.Surface), rotationZ); }
            if (isValueQxxSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Qxx.ToString(), MeasurementResultType.Surface), Qxx); }
            if (isValueQyySet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Qyy.ToString(), MeasurementResultType.Surface), Qyy); }
            if (isValueSxxSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Sxx.ToString(), MeasurementResultType.Surface), Sxx); }
            if (isValueSyySet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Syy.ToString(), MeasurementResultType.Surface), Syy); }
            if (isValueSxySet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Sxy.ToString(), MeasurementResultType.Surface), Sxy); }
            if (isValueTxxSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Txx.ToString(), MeasurementResultType.Surface), Txx); }
            if (isValueTyySet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.Tyy.ToString(), MeasurementResultType.Surface), Tyy); }

            // X and Y carry the caller's directions as given, even when those are zero vectors.
            AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.X.ToString(), MeasurementResultType.Domain), x, values.DirectionX, values.DirectionZ);
            AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.Y.ToString(), MeasurementResultType.Domain), y, values.DirectionX, values.DirectionZ);
            // When both given directions are zero-length, the Z call tries to use the local axes
            // of the analytical element instead. If only one of them is zero-length, the given
            // pair is kept unchanged.
            if (values.DirectionX.IsZeroLength() && values.DirectionZ.IsZeroLength())
            {
                // The world axes are the fallback if the element cannot be found, is not an
                // AnalyticalElement, or offers no transform.
                XYZ directionX = XYZ.BasisX;
                XYZ directionZ = XYZ.BasisZ;
                // The element is looked up in the document the package is bound to. An id that is
                // not in that document returns null and keeps the world axes.
                Element element = package.resultsAccess.doc.GetElement(elementId);
                if (element != null)
                {
                    AnalyticalElement analyticalElement = element as AnalyticalElement;
                    if (analyticalElement != null)
                    {
                        // GetTransform can fail with a Revit ApplicationException. In that case
                        // the world axes are restored and the result is still stored.
                        try
                        {
                            Transform tr = analyticalElement.GetTransform();
                            // A null transform leaves the world axes set above.
                            if (tr != null)
                            {
                                directionX = tr.BasisX;
                                directionZ = tr.BasisZ;
                            }
                        }
                        catch (Autodesk.Revit.Exceptions.ApplicationException)
                        {
                            directionX = XYZ.BasisX;
                            directionZ = XYZ.BasisZ;
                        }
                    }
                }
                // Writing Z last makes the resolved axes the final directions of this element and
                // load case.
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.Z.ToString(), MeasurementResultType.Domain), z, directionX, directionZ);
            }
            else
            {
                // The given directions are kept when at least one of them has length.
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.Z.ToString(), MeasurementResultType.Domain), z, values.DirectionX, values.DirectionZ);
            }
        }

        /// <summary>
        /// Handles results at surface nodes with the same two passes. Reactions and point loads go
        /// under VectorSurface measurements, and the node coordinates are stored as XN, YN and ZN.
        /// Every call here uses the default directions, so this element and load case end with
        /// BasisX and Zero.
        /// </summary>
        public void SetSurfaceResults(ElementId elementId, ElementId loadId, ICollection<SurfaceNodeResults> points)
        {
            bool isReactionFxValueSet = false; bool isReactionFyValueSet = false; bool isReactionFzValueSet = false;
            bool isLoadXValueSet = false; bool isLoadYValueSet = false; bool isLoadZValueSet = false;
            bool isReactionMxValueSet = false; bool isReactionMyValueSet = false; bool isReactionMzValueSet = false;

            // The reaction forces, reaction moments and external loads are each flagged
            // independently, on the first node where they are non-null.
            foreach (SurfaceNodeResults node in points)
            {
                if (!isReactionFxValueSet) { if (node.ReactionFx != null) { isReactionFxValueSet = true; } }
                if (!isReactionFyValueSet) { if (node.ReactionFy != null) { isReactionFyValueSet = true; } }
                if (!isReactionFzValueSet) { if (node.ReactionFz != null) { isReactionFzValueSet = true; } }

                if (!isReactionMxValueSet) { if (node.ReactionMx != null) { isReactionMxValueSet = true; } }
                if (!isReactionMyValueSet) { if (node.ReactionMy != null) { isReactionMyValueSet = true; } }
                if (!isReactionMzValueSet) { if (node.ReactionMz != null) { isReactionMzValueSet = true; } }

                if (!isLoadXValueSet) { if (node.LoadX != null) { isLoadXValueSet = true; } }
                if (!isLoadYValueSet) { if (node.LoadY != null) { isLoadYValueSet = true; } }
                if (!isLoadZValueSet) { if (node.LoadZ != null) { isLoadZValueSet = true; } }
            }

            // Coordinates always cover every node, even when no component was found.
            List<double> Xcoords = new List<double>(points.Count);
            List<double> Ycoords = new List<double>(points.Count);
            List<double> Zcoords = new List<double>(points.Count);

            // Each list stays null unless its flag was set, and is only used under that flag.
            List<double> loadsFx = isReactionFxValueSet ? new List<double>(points.Count) : null;
            List<double> loadsFy = isReactionFyValueSet ? new List<double>(points.Count) : null;
            List<double> loadsFz = isReactionFzValueSet ? new List<double>(points.Count) : null;

            List<double> loadsMx = isReactionMxValueSet ? new List<double>(points.Count) : null;
            List<double> loadsMy = isReactionMyValueSet ? new List<double>(points.Count) : null;
            List<double> loadsMz = isReactionMzValueSet ? new List<double>(points.Count) : null;

            List<double> externalLoadX = isLoadXValueSet ? new List<double>(points.Count) : null;
            List<double> externalLoadY = isLoadYValueSet ? new List<double>(points.Count) : null;
            List<double> externalLoadZ = isLoadZValueSet ? new List<double>(points.Count) : null;
            // Each node adds its X, Y and Z and one value to each flagged list, 0 where missing.
            foreach (SurfaceNodeResults node in points)
            {
                Xcoords.Add(node.X);
                Ycoords.Add(node.Y);
                Zcoords.Add(node.Z);

                if (isReactionFxValueSet) { loadsFx.Add(node.ReactionFx ?? default(double)); }
                if (isReactionFyValueSet) { loadsFy.Add(node.ReactionFy ?? default(double)); }
                if (isReactionFzValueSet) { loadsFz.Add(node.ReactionFz ?? default(double)); }

                if (isReactionMxValueSet) { loadsMx.Add(node.ReactionMx ?? default(double)); }
                if (isReactionMyValueSet) { loadsMy.Add(node.ReactionMy ?? default(double)); }
                if (isReactionMzValueSet) { loadsMz.Add(node.ReactionMz ?? default(double)); }

                if (isLoadXValueSet) { externalLoadX.Add(node.LoadX ?? default(double)); }
                if (isLoadYValueSet) { externalLoadY.Add(node.LoadY ?? default(double)); }
                if (isLoadZValueSet) { externalLoadZ.Add(node.LoadZ ?? default(double)); }
            }

            // The reaction force names here are spelled ReactionFX, ReactionFY and ReactionFZ.
            // They must match the registered names exactly, because lookup is by name.
            if (isReactionFxValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.ReactionFX.ToString(), MeasurementResultType.VectorSurface), loadsFx); }
            if (isReactionFyValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.ReactionFY.ToString(), MeasurementResultType.VectorSurface), loadsFy); }
            if (isReactionFzValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.ReactionFZ.ToString(), MeasurementResultType.VectorSurface), loadsFz); }

            // External loads at nodes use the PointLoad surface names.
            if (isLoadXValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.PointLoadX.ToString(), MeasurementResultType.VectorSurface), externalLoadX); }
            if (isLoadYValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.PointLoadY.ToString(), MeasurementResultType.VectorSurface), externalLoadY); }
            if (isLoadZValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.PointLoadZ.ToString(), MeasurementResultType.VectorSurface), externalLoadZ); }

            // Reaction moments follow the loads. The order makes no difference to the stored data,
            // because each series has its own index.
            if (isReactionMxValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.ReactionMX.ToString(), MeasurementResultType.VectorSurface), loadsMx); }
            if (isReactionMyValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.ReactionMY.ToString(), MeasurementResultType.VectorSurface), loadsMy); }
            if (isReactionMzValueSet) { AddDataSeries(elementId, loadId, package.GetMeasurementIndex(SurfaceResultType.ReactionMZ.ToString(), MeasurementResultType.VectorSurface), loadsMz); }

            // The node domain is written even when no result component was present.
            AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.XN.ToString(), MeasurementResultType.Domain), Xcoords);
            AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.YN.ToString(), MeasurementResultType.Domain), Ycoords);
            AddDataSeries(elementId, loadId, package.GetMeasurementIndex(DomainResultType.ZN.ToString(), MeasurementResultType.Domain), Zcoords);
        }

        /// <summary>
        /// Stores a vector value for a named measurement as a three-entry series [X, Y, Z]. Unlike
        /// SetArbitraryResult, it does not first require the Domain X measurement.
        /// </summary>
        public void SetNodeResult(ElementId elementId, ElementId loadId, String measurementName, XYZ values)
        {
            // Verify that measurement already exists
            int measurementIndex = package.FindMeasurementIndex(measurementName);
            if (measurementIndex < 0)
            {
                throw new ArgumentException("Specified measurementName doesn't exist.");
            }

            // The same load-case rule as in SetArbitraryResult applies. Measurements with any
            // other dependency type accept a null loadId.
            MeasurementDependencyType dependencyType = package.measurements[measurementIndex].DependencyType;
            switch (dependencyType)
            {
                // In case the measurement is declared to be load dependent, the loadId can't be null
                case MeasurementDependencyType.LoadCaseDependent: if (loadId == null || loadId == ElementId.InvalidElementId)
                    {
                        throw new ArgumentException("Measurement of name '" + measurementName + "' is load case dependent, thus the loadId parameter can not be null.");
                    }
                    break;
            }

            // values must not be null, since its X, Y and Z are read directly.
            AddDataSeries(elementId, loadId, measurementIndex, new List<double>() { values.X, values.Y, values.Z });
        }

        /// <summary>
        /// Stores up to four three-component vectors for a node without checking dependency type or
        /// loadId. Each vector is stored only if at least one of its components is non-null, and
        /// missing components become 0. For example, Fx 5 with Fy and Fz null gives Force [5, 0,
        /// 0].
        /// </summary>
        public void SetNodeResults(ElementId elementId, ElementId loadId, NodeResults result)
        {
            // All four lists are built up front, even those that are not stored below.
            List<double> force = new List<double>() { result.Fx ?? default(double), result.Fy ?? default(double), result.Fz ?? default(double) };
            List<double> moment = new List<double>() { result.Mx ?? default(double), result.My ?? default(double), result.Mz ?? default(double) };
            List<double> displacement = new List<double>() { result.Ux ?? default(double), result.Uy ?? default(double), result.Uz ?? default(double) };
            List<double> rotation = new List<double>() { result.Rx ?? default(double), result.Ry ?? default(double), result.Rz ?? default(double) };

            // The vectors are looked up as Vector measurements named after NodeResultType.
            if (result.Fx != null || result.Fy != null || result.Fz != null)
            {
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(NodeResultType.Force.ToString(), MeasurementResultType.Vector), force);
            }
            if (result.Mx != null || result.My != null || result.Mz != null)
            {
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(NodeResultType.Moment.ToString(), MeasurementResultType.Vector), moment);
            }
            if (result.Ux != null || result.Uy != null || result.Uz != null)
            {
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(NodeResultType.Displacement.ToString(), MeasurementResultType.Vector), displacement);
            }
            if (result.Rx != null || result.Ry != null || result.Rz != null)
            {
                AddDataSeries(elementId, loadId, package.GetMeasurementIndex(NodeResultType.Rotation.ToString(), MeasurementResultType.Vector), rotation);
            }
        }

        /// <summary>
        /// This setter and the metadata setters below all follow one pattern. Each refuses to run
        /// after a successful Finish and otherwise passes its value straight to the matching
        /// package setter, with no checking of its own.
        /// </summary>
        public void SetCreationTime(DateTimeOffset creationTime)
        {
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }
            package.SetCreationTime(creationTime);
        }

        /// <summary>
        /// Any string is passed through as it is, including null. Whether null is allowed is up to
        /// the package setter.
        /// </summary>
        public void SetVendorId(String vendorId)
        {
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }
            package.SetVendorId(vendorId);
        }

        public void SetVendorDescription(String vendorDescription)
        {
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }
            package.SetVendorDescription(vendorDescription);
        }

        public void SetModelName(String modelName)
        {
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }
            package.SetModelName(modelName);
        }

        public void SetModelInfo(String modelInfo)
        {
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }
            package.SetModelInfo(modelInfo);
        }

        public void SetAnalysisInfo(String analysisInfo)
        {
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }
            package.SetAnalysisInfo(analysisInfo);
        }

        public void SetProviderName(String providerName)
        {
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }
            package.SetProviderName(providerName);
        }

        public void SetAnalysisName(String analysisName)
        {
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }
            package.SetAnalysisName(analysisName);
        }

        public void SetDescription(String description)
        {
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }
            package.SetDescription(description);
        }

        /// <summary>
        /// The Guid is passed through as it is. Nothing here checks it against the document.
        /// </summary>
        public void SetModelId(Guid id)
        {
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }
            package.SetModelId(id);
        }

        /// <summary>
        /// The phase id is stored as given. Nothing here checks that it names a real element.
        /// </summary>
        public void SetPhaseId(ElementId phaseId)
        {
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }
            package.SetPhaseId(phaseId);
        }

        /// <summary>
        /// Works like SetPhaseId, for the design option id.
        /// </summary>
        public void SetDesignOptionId(ElementId designOptionId)
        {
            if (finished)
            {
                throw new InvalidOperationException("Results package already finished.");
            }
            package.SetDesignOptionId(designOptionId);
        }

        /// <summary>
        /// Has no finished guard and throws on a second call for the same element, because
        /// Dictionary.Add rejects duplicate keys. elementId must not be null.
        /// </summary>
        public void SetSurfaceSectionProperties(ElementId elementId, SurfaceProperties properties)
        {
            surfacePropertiesTree.Add(elementId.Value, properties);
        }

        /// <summary>
        /// Follows the same rules as SetSurfaceSectionProperties, for bar section properties.
        /// </summary>
        public void SetBarSectionProperties(ElementId elementId, BarProperties properties)
        {
            barPropertiesTree.Add(elementId.Value, properties);
        }

        public void SetStoreyResults(ElementId levelId, ElementId loadCaseId, StoreyResults results)
        {
        }

        /// <summary>
        /// Has no finished guard and can be called any number of times, with the last value
        /// winning. It matters only if called before Finish, and only for packages that are not
        /// provider packages.
        /// </summary>
        public void SetResultsStatus(ResultsStatus value)
        {
            resultsStatus = value;
        }
    }
}
