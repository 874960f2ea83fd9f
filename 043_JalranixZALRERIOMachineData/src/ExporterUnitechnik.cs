/*
 * Exports precast slab assemblies, with one or two shells, through the static ItUniWrapperImpl
 * document API in a Unitechnik format, version 502 or 600. ExportImpl builds the shell data and
 * moves both shells by one shared translation. It then derives the project reference points in
 * millimetres and calls WriteSlab per shell. WriteSlab checks the layers and the area, then calls
 * WriteDataToUniWrapper, which starts a wrapper document and writes its sections in a fixed order.
 * The ResetWrapper flag is the state shared between calls: only the first StartDocument of an
 * exporter instance receives true. WriteToFile later ends the document at the target path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalranix.ZALRERIO.Extensions;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.MachineData;

namespace Jalranix.ZALRERIO.MachineData
{
    internal class ExporterUnitechnik : ExporterBase
    {
        /// <summary>
        /// Version number handed to StartDocument: 502 for Unitechnik52, 600 for Unitechnik60. The
        /// -1 branch is only set just before the constructor throws, so a constructed exporter
        /// never holds it.
        /// </summary>
        private readonly short _version;
        /// <summary>
        /// True until the first WriteDataToUniWrapper call on this instance. From then on every
        /// StartDocument, including the one for a second shell, receives false.
        /// </summary>
        private bool ResetWrapper { get; set; }
        /// <summary>
        /// Upper bound in millimetres that TrimValueToMaxAllowed applies to every mounting-part
        /// segment coordinate in WriteMountingPartData.
        /// </summary>
        public const int MaxSegmentCoordLength = 99999;

        #region Construction & Destruction

        /// <summary>
        /// Only the two Unitechnik formats are accepted. Any other CamFileFormat throws
        /// ArgumentOutOfRangeException, so no exporter exists for it.
        /// </summary>
        public ExporterUnitechnik(CamFileFormat fileFormat)
        {
            ResetWrapper = true;
            switch (fileFormat)
            {
                case CamFileFormat.Unitechnik52:
                    _version = 502;
                    break;

                case CamFileFormat.Unitechnik60:
                    _version = 600;
                    break;

                default:
                    _version = -1;
                    throw new ArgumentOutOfRangeException(nameof(fileFormat), fileFormat, null);
            }
        }
        #endregion Construction & Destruction

        #region Methods

        /// <summary>
        /// Returns false without writing anything when an argument is null or the first shell has
        /// no parts. Otherwise the result is that of the first WriteSlab, and, when a second shell
        /// exists and the first succeeded, that of the second.
        /// </summary>
        protected override bool ExportImpl(IElementData elementData, CamProjectData projectData)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            ItDebug.assert(projectData != null, "projectData can not be null");
            if (elementData == null || projectData == null)
            {
                return false;
            }


            CamShellData shells = CamShellData.Create(elementData);
            List<RevitElement<Autodesk.Revit.DB.Part>> partsFirstShell = shells.FirstShell.Parts;
            List<RevitElement<Autodesk.Revit.DB.Part>> partsSecondShell = shells.SecondShell?.Parts;
            if (partsFirstShell.none())
            {
                return false;
            }

            Autodesk.Revit.DB.AssemblyInstance instance = elementData.AssemblyInstance;
            // A missing order number only posts a failure; the export still continues.
            if (string.IsNullOrEmpty(projectData.General.OrderNumber))
            {
                ItFailures.PostFailure(ItFailures.CAMNoOrderNumber, instance.Id);
            }


            int iProdNo = GetProductionNumber(elementData);
            var projectExtents = GetBuildingExtents(instance.Document);

            // The inverse of the world-to-first-shell-palette matrix turns the shifting and span
            // directions into the axes later used by SetProjectCoordinates.
            ItGeMatrix3d matWcsToPalette1 = elementData.MatWcsToPalette1stShell.inverse();

            ItGePoint3d cnst0 = ItGePoint3d.kOrigin.transformBy(elementData.MatAssemblyToPalette1stShell.inverse());

            ItGeVector3d yAxis = elementData.GetShiftingDirection();
            yAxis.transformBy(matWcsToPalette1);

            ItGeVector3d xAxis = elementData.GetSpanDirection();
            xAxis.transformBy(matWcsToPalette1);

            CamGeomData camGeomData1 = shells.FirstShell.GeomData;
            ReinfSorter reinfSorter1 = shells.FirstShell.ReinfSorter;

            ReinfSorter reinfSorter2 = null;
            CamGeomData camGeomData2 = null;
            if (shells.SecondShell != null)
            {
                camGeomData2 = shells.SecondShell.GeomData;
                reinfSorter2 = shells.SecondShell.ReinfSorter;
            }

            
            // Move geometry to project coordinate origin
            ItGeMatrix3d matTranslateToOrigin = GetTranslateToOrigin(elementData, shells, true);
            // Both shells get the same matrix, computed once from all shells, so their positions
            // relative to each other stay unchanged.
            MoveToOrigin(matTranslateToOrigin, camGeomData1, reinfSorter1);
            if (shells.SecondShell.isNotNull())
            {
                MoveToOrigin(matTranslateToOrigin, camGeomData2, reinfSorter2);
            }

            // The reference point gets the same translation as the geometry, so that ec0, taken
            // through the assembly's ecs, matches the moved coordinates.
            cnst0.transformBy(matTranslateToOrigin);
            ItGePoint3d ec0 = instance.ecs() * cnst0;
 

            ProjectCoordinates projectCoordinates = new ProjectCoordinates();
            // SetProjectCoordinates fills Origin, XPoint and YPoint. ConvertProjectCoordinates
            // must then run exactly once to scale them to millimetres before they reach
            // StartDocument.
            SetProjectCoordinates(projectCoordinates, ec0, projectExtents, xAxis, yAxis);
            ConvertProjectCoordinates(projectCoordinates);

            // Both shells share the production number and the project coordinates. The second
            // shell is written only when the first returned true.
            bool bResult = WriteSlab(elementData, projectData, partsFirstShell, reinfSorter1, iProdNo, camGeomData1, projectCoordinates, ShellType.FirstShell);
            if (bResult && shells.SecondShell != null)
            {
                bResult = WriteSlab(elementData, projectData, partsSecondShell, reinfSorter2, iProdNo, camGeomData2, projectCoordinates, ShellType.SecondShell);
            }

            return bResult;
        }

        /// <summary>
        /// Returns false on a null argument or when the layer list is empty or has any invalid
        /// entry. The latter posts CAMCantExportInvalidLayerStructure and writes nothing. Once the
        /// wrapper data are written it always returns true, even when the area was clamped.
        /// </summary>
        private bool WriteSlab(IElementData elementData, CamProjectData projectData, List<RevitElement<Autodesk.Revit.DB.Part>> parts, ReinfSorter reinfSorter, int prodNo, 
                                         CamGeomData camGeomData, ProjectCoordinates projectCoordinates, ShellType shellType)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            ItDebug.assert(projectData != null, "projectData can not be null");
            ItDebug.assert(parts != null, "parts can not be null");
            ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
            ItDebug.assert(camGeomData != null, "camGeomData can not be null");
            ItDebug.assert(projectCoordinates != null, "projectCoordinates can not be null");
            if (elementData == null || projectData == null || parts == null || reinfSorter == null || camGeomData == null || projectCoordinates == null)
            {
                return false;
            }

          
            Autodesk.Revit.DB.AssemblyInstance instance = elementData.AssemblyInstance;
            List<LayerData> layerDatas = GetLayerData(elementData, parts, reinfSorter);
            if (layerDatas.none() || layerDatas.any(data => data.IsInvalid))
            {
                ItFailures.PostFailure(ItFailures.CAMCantExportInvalidLayerStructure, instance.Id);
                return false;
            }

            double dAreaOverall = GetTotalArea(elementData, parts);
            // The area comes in square feet and FeetToMeter is applied once per dimension. For
            // example, 100 ft² becomes 100 × 0.3048 × 0.3048 = 9.290304 m², rounded to 3 decimals
            // as 9.29.
            double dTotalArea = Math.Round(dAreaOverall.FeetToMeter().FeetToMeter(), 3);
            // Areas above 99.999 m² post CAMValueOutsideAllowedLimits and are clamped to 99.999
            // instead of stopping the export.
            const double maxTotalArea = 99.999;
            if (dTotalArea.Gt(maxTotalArea))
            {
                ItFailures.PostFailure(ItFailures.CAMValueOutsideAllowedLimits, instance.Id);
                dTotalArea = maxTotalArea;
            }

            WriteDataToUniWrapper(elementData, prodNo, projectData, camGeomData, layerDatas, reinfSorter, projectCoordinates, dTotalArea, shellType);
            return true;
        }

        /// <summary>
        /// Transforms the contour, mounting parts, reinforcement and girders in place with the
        /// given matrix. Any null argument makes it return without changing anything.
        /// </summary>
        private static void MoveToOrigin(ItGeMatrix3d matTranslateToOrigin, CamGeomData camGeomData, ReinfSorter reinfSorter)
        {
            ItDebug.assert(matTranslateToOrigin != null, "matTranslateToOrigin can not be null");
            ItDebug.assert(camGeomData != null, "camGeomData can not be null");
            ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
            if (matTranslateToOrigin == null || camGeomData == null || reinfSorter == null)
            {
                return;
            }


            camGeomData.Contour.transformBy(matTranslateToOrigin);
            camGeomData.MountingParts.transformBy(matTranslateToOrigin);
            reinfSorter.TransformBy(matTranslateToOrigin);
            camGeomData.Girders.transformBy(matTranslateToOrigin);
        }

        /// <summary>
        /// Ends the wrapper document, writing it to the file's full path. A nonzero return from
        /// EndDocument counts as success; a null file gives false.
        /// </summary>
        public override bool WriteToFile(FileInfo outputFile)
        {
            ItDebug.assert(outputFile != null, "outputFile can not be null");
            if (outputFile == null)
            {
                return false;
            }

            return ItUniWrapperImpl.EndDocument(outputFile.FullName) != 0;
        }

        /// <summary>
        /// Returns early, before StartDocument, if any argument is null. Otherwise it opens a
        /// wrapper document for this shell and writes its sections.
        /// </summary>
        private void WriteDataToUniWrapper(IElementData elementData, int iProdNo, CamProjectData projectData,
                                           CamGeomData camGeomData, List<LayerData> layerDatas, ReinfSorter reinfSorter, ProjectCoordinates projectCoordinates,
                                           double dTotalArea_m2, ShellType shellType)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            ItDebug.assert(projectData != null, "projectData can not be null");
            ItDebug.assert(camGeomData != null, "camGeomData can not be null");
            ItDebug.assert(layerDatas != null, "layerDatas can not be null");
            ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
            ItDebug.assert(projectCoordinates != null, "projectCoordinates can not be null");
            if (elementData == null || projectData == null || camGeomData == null || layerDatas == null || reinfSorter == null || projectCoordinates == null)
            {
                return;
            }

            int iProductType = elementData.GetProductType(shellType);
            Autodesk.Revit.DB.AssemblyInstance instance = elementData.AssemblyInstance;
            string sName = instance.Name;
            // The product type depends on the shell type, and the assembly name is used as the
            // document name. The reset flag is read here and cleared right after, so only the
            // first shell exported by this instance passes true.
            ItUniWrapperImpl.StartDocument(iProductType, iProdNo, projectCoordinates, _version, sName, dTotalArea_m2, ResetWrapper);
            ResetWrapper = false;
            ItUniWrapperImpl.SetProjectData(projectData);

            WriteLayers(layerDatas);
            WriteThicknesses(elementData);
            WriteShellContour(instance, camGeomData);

            
            // The ordering of the below function calls is important!            
            WriteCutoutData(camGeomData);
            WriteReinforcements(reinfSorter);
            // Cutouts take the mounting parts with IsOpeningWithoutGeometry set and this call
            // takes all the others, so each mounting part is exported in exactly one of the two
            // sections.
            WriteMountingPartData(camGeomData, shellType);
            WriteBRGirdersData(camGeomData);
            WriteAdditionalSlabData(elementData);
            SetDoubleWallGap(elementData);
        }

        /// <summary>
        /// Adds one layer per entry, in list order, with its part type, thickness, unit weight,
        /// volume and material name.
        /// </summary>
        private void WriteLayers(List<LayerData> layerDatas)
        {
            ItDebug.assert(layerDatas != null, "layerDatas can not be null");
            if (layerDatas == null)
            {
                return;
            }


            foreach (var data in layerDatas)
            {
                ItUniWrapperImpl.AddLayer(data.PartType, data.Thickness, data.UnitWeight, data.Volume, data.MaterialName);
            }
        }

        private void WriteThicknesses(IElementData elementData)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            if (elementData == null)
            {
                return;
            }


            double dTotalThicknessFeet = GetTotalThicknessFeet(elementData);

            // The total thickness goes from feet to whole millimetres. For example, 0.5 ft gives
            // 0.1524 m, which is 152.4, rounded to 152. The same value fills both thickness
            // arguments.
            int iThickness = (int)Math.Round(dTotalThicknessFeet.FeetToMeter() * 1000);
            ItUniWrapperImpl.WriteThicknesses(iThickness, iThickness);
        }

        private void WriteShellContour(Autodesk.Revit.DB.AssemblyInstance instance, CamGeomData data)
        {
            ItDebug.assert(instance != null, "instance can not be null");
            ItDebug.assert(data != null, "data can not be null");
            if (instance == null || data == null)
            {
                return;
            }

            // A contour with fewer than 3 points posts CAMObjectWithoutValidGeometry and no
            // contour is added.
            if (data.Contour.Count < 3)
            {
                ItFailures.PostFailure(ItFailures.CAMObjectWithoutValidGeometry, instance.Id);
                return;
            }

            // An oversized contour only posts a failure; the contour is still written.
            VerifyMaxDimensions(instance, data.Contour);

            //Outline geometry
            var contour = data.Contour.Select(ConvertToPoint2D).ToList();
            contour.Add(ConvertToPoint2D(data.Contour.First())); //Post the first point to the end of the contour to close the loop
            ItUniWrapperImpl.AddContour(contour);
        }

        /// <summary>
        /// Computes the contour's bounding box in millimetres from its x and y extremes. A width or
        /// length above 32767 posts CAMMaxLengthOrWidthExceeded. For example, a 110 ft span is
        /// 33528 mm and triggers the failure.
        /// </summary>
        private void VerifyMaxDimensions(Autodesk.Revit.DB.AssemblyInstance instance, List<ItGePoint3d> contourPart)
        {
            ItDebug.assert(instance != null, "instance can not be null");
            ItDebug.assert(contourPart != null, "contourPart can not be null");
            if (instance.isInvalid() || contourPart == null)
            {
                return;
            }


            double xMin = contourPart.Min(p => p.x).FeetToMeter() * 1000;
            double xMax = contourPart.Max(p => p.x).FeetToMeter() * 1000;
            double yMin = contourPart.Min(p => p.y).FeetToMeter() * 1000;
            double yMax = contourPart.Max(p => p.y).FeetToMeter() * 1000;

            const double maxAllowedLength = 32767;
            if (xMax - xMin > maxAllowedLength || yMax - yMin > maxAllowedLength)
            {
                ItFailures.PostFailure(ItFailures.CAMMaxLengthOrWidthExceeded, instance.Id);
            }
        }

        /// <summary>
        /// Drops z and converts x and y to integer millimetres through CamDataBase.convertToMM. A
        /// null point yields the default Point2D.
        /// </summary>
        private static ItUniWrapperImpl.Point2D ConvertToPoint2D(ItGePoint3d point)
        {
            ItDebug.assert(point != null, "point can not be null");
            if (point == null)
            {
                return default(ItUniWrapperImpl.Point2D);
            }


            int x = CamDataBase.convertToMM(point.x);
            int y = CamDataBase.convertToMM(point.y);
            var p = new ItUniWrapperImpl.Point2D(x, y);
            return p;
        }

        private void WriteCutoutData(CamGeomData data)
        {
            ItDebug.assert(data != null, "data can not be null");
            if (data == null)
            {
                return;
            }

            // Only mounting parts flagged IsOpeningWithoutGeometry become cutouts.
            var openings = data.MountingParts.Where(mountPart => mountPart.IsOpeningWithoutGeometry);

            foreach (var opening in openings)
            {
                // Openings with fewer than 3 contour points are skipped silently; no failure is
                // posted.
                if (opening.Contour.none() || opening.Contour.Count < 3)
                {
                    continue;
                }

                // The opening area is converted to square metres with 3 digits and passed with the
                // opening name.
                var area = CamDataBase.ConvertToSquareMeter(opening.Area, digits: 3);
                var div = new ItUniWrapperImpl.CutoutData(opening.Name, area);

                var points = new List<ItUniWrapperImpl.Point2D>();
                foreach (var point in opening.Contour)
                {
                    var point2D = ConvertToPoint2D(point);
                    points.Add(point2D);
                }

                // The first point is repeated at the end so the cutout outline is closed, as with
                // the shell contour.
                points.Add(ConvertToPoint2D(opening.Contour.First()));

                ItUniWrapperImpl.AddCutout(div, points);
            }
        }

        /// <summary>
        /// Each steel group key writes itself through WriteUnitechnik. All groups receive the same
        /// list instance.
        /// </summary>
        private static void WriteReinforcements(ReinfSorter reinfSorter)
        {
            ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
            if (reinfSorter == null)
            {
                return;
            }

            var steelGroups = reinfSorter.GetSteelGroups();

            var exportReinfData = new List<ExportReinfData>();
            foreach (var steelGroupElements in steelGroups)
            {
                var steelGroup = steelGroupElements.Key;
                steelGroup.WriteUnitechnik(exportReinfData);
            }
        }

        /// <summary>
        /// Writes every mounting part that is not an opening-without-geometry and has at least 3
        /// contour points; smaller ones are skipped. It returns false if any AddMountPart returns 0
        /// or less, yet it still attempts all remaining parts.
        /// </summary>
        protected internal static bool WriteMountingPartData(CamGeomData data, ShellType shellType)
        {
            ItDebug.assert(data != null, "data can not be null");
            if (data == null)
            {
                return false;
            }

            var success = true;

            var mountingParts = data.MountingParts.Where(mountPart => !mountPart.IsOpeningWithoutGeometry);
            foreach (MountingPartData mountPart in mountingParts)
            {
                var contour = mountPart.Contour;

                if (contour.Count >= 3)
                {
                    var height = CamDataBase.convertToMM(mountPart.Height);
                    var instHeight = mountPart.GetInstallationHeight(shellType);
                    var elevation = CamDataBase.convertToMM(instHeight);

                    // Layout: [height, elevation], then per edge i the four values x_i, y_i,
                    // x_next, y_next. For example, a triangle gives 4 × 3 + 2 = 14 ints, and edge
                    // 2 fills indices 10 to 13 using point 0 as its end.
                    var coords = new int[4 * contour.Count + 2];

                    // Height and elevation are trimmed to 999 mm, a tighter limit than the 99999
                    // used for segment coordinates.
                    coords[0] = ExporterBase.TrimValueToMaxAllowed(height, 999, mountPart.ElementId, false);
                    coords[1] = ExporterBase.TrimValueToMaxAllowed(elevation, 999, mountPart.ElementId, false);

                    for (var i = 0; i < contour.Count; ++i)
                    {
                        ItDebug.assert(4 * i + 5 < coords.Length, "Invalid Array Length");

                        // prev holds the index of the following point. It wraps to 0 for the last
                        // point, so the last edge closes the polygon.
                        var prev = i + 1;
                        if (prev >= contour.Count) 
                        {
                            prev = 0;
                        }

                        var coord = CamDataBase.convertToMM(contour[i].x);
                        coord = ExporterBase.TrimValueToMaxAllowed(coord, MaxSegmentCoordLength, mountPart.ElementId, true);
                        coords[4 * i + 2] = coord;

                        coord = CamDataBase.convertToMM(contour[i].y);
                        coord = ExporterBase.TrimValueToMaxAllowed(coord, MaxSegmentCoordLength, mountPart.ElementId, true);
                        coords[4 * i + 3] = coord;

                        coord = CamDataBase.convertToMM(contour[prev].x);
                        coord = ExporterBase.TrimValueToMaxAllowed(coord, MaxSegmentCoordLength, mountPart.ElementId, true);
                        coords[4 * i + 4] = coord;

                        coord = CamDataBase.convertToMM(contour[prev].y);
                        coord = ExporterBase.TrimValueToMaxAllowed(coord, MaxSegmentCoordLength, mountPart.ElementId, true);
                        coords[4 * i + 5] = coord;
                    }

                    var res = ItUniWrapperImpl.AddMountPart(mountPart.Name, coords);
                    if (res <= 0)
                    {
                        success = false;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// With no girders there is nothing to write and it returns true. Otherwise girders are
        /// grouped, and groups that are null or have no start point are skipped.
        /// </summary>
        protected internal static bool WriteBRGirdersData(CamGeomData data)
        {
            ItDebug.assert(data != null, "data can not be null");
            if (data == null)
            {
                return false;
            }

            if (data.Girders.none())
            {
                return true;
            }

            var girderGroups = GroupGirders(data.Girders);

            var success = true;
            foreach (GirderGroup girderGroup in girderGroups)
            {
                if (girderGroup?.StartPoint == null)
                {
                    continue;
                }
                
                var valX = girderGroup.StartPoint.x;
                var valY = girderGroup.StartPoint.y;

                var multRebarParams = new int[10];
                // The first girder of each group fills the 10 parameters from the group's count,
                // spacing distance and start x and y.
                girderGroup.FirstGirder.setParametersForUnitechnik(multRebarParams, (int)girderGroup.Count, girderGroup.Distance, 
                                                                   valX, valY);

                // AddGirder is called before the && test, so every group is still written after a
                // failure. Any return of 0 or less makes the final result false.
                success = ItUniWrapperImpl.AddGirder(girderGroup.Name, multRebarParams) > 0 && success;
            }

            return success;
        }   

        /// <summary>
        /// Passes at most four info fields. Missing ones are padded with empty strings, entries
        /// beyond the fourth are ignored, and an empty list writes nothing.
        /// </summary>
        private void WriteAdditionalSlabData(IElementData elementData)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            if (elementData == null)
            {
                return;
            }


            List<string> slabInfoFields = elementData.GetSlabInfoFields();
            if (slabInfoFields.none())
            {
                return;
            }

            string slabInfoField1 = slabInfoFields[0];
            string slabInfoField2 = slabInfoFields.Count > 1 ? slabInfoFields[1] : string.Empty;
            string slabInfoField3 = slabInfoFields.Count > 2 ? slabInfoFields[2] : string.Empty;
            string slabInfoField4 = slabInfoFields.Count > 3 ? slabInfoFields[3] : string.Empty;

            ItUniWrapperImpl.SetSlabInfoFields(slabInfoField1, slabInfoField2, slabInfoField3, slabInfoField4);
        }

        /// <summary>
        /// A NaN gap means there is no double-wall gap and nothing is written. Otherwise the gap
        /// goes from feet to whole millimetres, rounded as in WriteThicknesses.
        /// </summary>
        private void SetDoubleWallGap(IElementData elementData)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            if (elementData == null)
            {
                return;
            }

            double doubleWallGapFeet = elementData.GetDoubleWallGap();
            if (Double.IsNaN(doubleWallGapFeet))
            {
                return;
            }

            int iDoubleWallGap = (int)Math.Round(doubleWallGapFeet.FeetToMeter() * 1000);
            ItUniWrapperImpl.SetDoubleWallGap(iDoubleWallGap);
        }

        /// <summary>
        /// Scales Origin, YPoint and XPoint in place from feet to millimetres. Calling it twice
        /// would scale them twice.
        /// </summary>
        private static void ConvertProjectCoordinates(ProjectCoordinates projectCoordinates)
        {
            ItDebug.assert(projectCoordinates != null, "projectCoordinates can not be null");
            if (projectCoordinates == null)
            {
                return;
            }
            projectCoordinates.Origin *= ItConstants.FeetToMeter * 1000;
            projectCoordinates.YPoint *= ItConstants.FeetToMeter * 1000;
            projectCoordinates.XPoint *= ItConstants.FeetToMeter * 1000;
        }

        /// <summary>
        /// Writes only the mounting parts, with ShellType.Invalid as the installation-height shell,
        /// and the girders. It does not call StartDocument and ignores both results.
        /// </summary>
        public void ExportReinforcement(CamGeomData camGeomData)
        {
            ItDebug.assert(camGeomData != null, "camGeomData can not be null");
            if (camGeomData == null)
            {
                return;
            }

            WriteMountingPartData(camGeomData, ShellType.Invalid);
            WriteBRGirdersData(camGeomData);
        }
        #endregion Methods
    }
}
