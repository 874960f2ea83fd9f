/*
 * Builds an in-memory UXML document for precast slab elements and writes it to a file through
 * XmlSerializer. Each ExportImpl call finds or creates an order by order number, then finds or
 * creates a slab date for the element's assembly. It then turns each shell into a slab date part
 * holding layers, contour, cutouts, rodstocks, steel mats, mount parts, braced girders and extra
 * irons. The document lives in CurrentDocument across ExportImpl calls, so several elements
 * collect into one file until WriteToFile serializes it and clears it. Every reinforcement element
 * handled is logged in a shared exportedElements collection, either with the way it was exported
 * or as a failure.
 */
namespace Jalranix.ZALRERIO.MachineData
{
    using Jalranix.ZALRERIO.Geometry;
    using Jalranix.ZALRERIO.MachineData.UXML;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Serialization;

    internal class ExporterUxml : ExporterBase
    {
        /// <summary>
        /// Created once and shared by every exporter instance, because building an XmlSerializer
        /// for a type is costly. Its root type is UxmlDocument, which is what WriteDocument passes
        /// to Serialize.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(UxmlDocument));
        /// <summary>
        /// GetDocument writes this into the document header as a three-digit string through the
        /// "000" format, so 701 becomes "701".
        /// </summary>
        private const short Version = 701;

        /// <summary>
        /// Null until GetDocument creates it on the first ExportImpl call. WriteDocument resets it
        /// to null after every write attempt, whether or not serialization succeeds.
        /// </summary>
        private UxmlDocument CurrentDocument { get; set; }

        /// <summary>
        /// Adds one element to the current document and returns the result of adding its shells, so
        /// false means some stage of a shell was rejected. A missing order number only posts a
        /// failure; the export goes on, and the element lands in a new order without a number.
        /// </summary>
        protected override bool ExportImpl(IElementData elementData, CamProjectData projectData)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            ItDebug.assert(projectData != null, "projectData can not be null");
            // Besides the assertions, null arguments return false before anything is added to the
            // document.
            if (elementData == null || projectData == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(projectData.General.OrderNumber))
            {
                // The failure is posted against the assembly instance, and the element is still
                // exported.
                ItFailures.PostFailure(ItFailures.CAMNoOrderNumber, elementData.AssemblyInstance.Id);
            }

            // The document is created lazily, so the first call after construction or after
            // WriteToFile starts a fresh one.
            UxmlDocument uxmlDoc = GetDocument();
            // GetOrder returns an existing order when one carries the same non-empty order number;
            // otherwise it returns a new order that is not yet listed.
            UxmlOrder uxmlOrder = GetOrder(uxmlDoc, projectData);
            // The order is appended only when GetOrder did not return an order already in the
            // list, so each order appears once in OrderList.
            if (!uxmlDoc.OrderList.Contains(uxmlOrder))
            {
                uxmlDoc.OrderList.Add(uxmlOrder);
            }

            // CamShellData splits the element into a first shell and an optional second shell, and
            // each shell becomes its own slab date part.
            CamShellData camData = CamShellData.Create(elementData);
            // This matrix only feeds the project coordinates of a newly created slab date; the
            // true flag is passed through to ExporterBase as it stands.
            ItGeMatrix3d matAssemblyToPalette = GetTranslateToOrigin(elementData, camData, true);
            // If the assembly's UniqueId already has a slab date in this order, that slab date is
            // reused. Exporting the same assembly twice therefore appends more parts to one slab
            // date instead of creating a second one.
            UxmlSlabDate uxmlSlabDate = GetSlabDate(uxmlOrder, elementData, projectData, matAssemblyToPalette);

            // The second shell is tried only when the first one succeeded. If the first fails, the
            // slab date stays in the order even though this call returns false.
            bool success = AddShell(uxmlSlabDate, elementData, camData.FirstShell);
            if (success && camData.SecondShell != null)
            {
                success = AddShell(uxmlSlabDate, elementData, camData.SecondShell);
            }

            return success;
        }

        /// <summary>
        /// Builds one slab date part from a shell and attaches it to the slab date only when every
        /// stage succeeds, so a rejected shell leaves no partial part in the slab date. Entries
        /// already written to the export log, and mounting parts or girders already appended to the
        /// shell's geometry data, stay where they are.
        /// </summary>
        private bool AddShell(UxmlSlabDate slabDate, IElementData elementData, CamShellData.Shell shell)
        {
            UxmlSlabDatePart slabDatePart = new UxmlSlabDatePart();
            // The element data maps the shell type to a product type value, which is cast directly
            // into the UXML enum.
            slabDatePart.ProductType = (UxmlProductType)elementData.GetProductType(shell.ShellType);
            slabDatePart.ConcreteCover = 0;
            slabDatePart.ElementPartArea = this.GetElementPartArea(elementData, shell.Parts);
            slabDatePart.ElementPartWeight = GetWeight(elementData, shell, shell.ReinfSorter);
            slabDatePart.ExpositionClass = string.Empty;
            slabDatePart.Infos.AddRange(elementData.GetSlabInfoFields());
            slabDatePart.IronProjection = null;
            // Length is the extent of all the shell's parts along palette X and width is their
            // extent along palette Y, both in millimetres.
            this.GetMaxDimensions(shell, out var length, out var width);
            slabDatePart.MaxLength = length;
            slabDatePart.MaxWidth = width;

            ItGeMatrix3d wcsToPalette = shell?.MatWcsToPaletteThisShell;
            CamGeomData geomData = shell?.GeomData;
            ReinfSorter reinfSorter = shell?.ReinfSorter;
            // The thickness is converted from feet to metres and then to whole millimetres; for
            // example, a value equal to 0.18 m becomes 180.
            var productionThickness = this.getSlabProductionThickness(elementData, shell?.Parts, geomData, wcsToPalette, reinfSorter);
            slabDatePart.ProductionThickness = (uint)Math.Round(
                ItBaseExtensions.FeetToMeter(productionThickness) * 1000.0);
            slabDatePart.ZeroOffset.X = 0;
            slabDatePart.ZeroOffset.Y = 0;

            // Shared log of handled reinforcement: AddRodstocks, AddCFSReinforcement and
            // AddExtIron all append to this same list.
            List<ExportReinfData> exportedElements = new List<ExportReinfData>();

            // The stages run in order and, because of the && chain, stop at the first failure.
            // AddRodstocks must run before AddMountParts and AddBracedGirders. It appends rebars
            // exported as mounting parts to GeomData.MountingParts and girder elements to
            // GeomData.Girders, and those later stages write them out. AddCutouts reads the same
            // mounting part list earlier, so it does not see parts added by AddRodstocks.
            bool success = AddLayers(slabDatePart, elementData, shell, shell.ReinfSorter);
            success = success && AddContours(slabDatePart, shell.GeomData.Contour);
            success = success && this.AddCutouts(slabDatePart, shell.GeomData.MountingParts);
            success = success && AddRodstocks(slabDatePart, shell.ReinfSorter, shell.GeomData, exportedElements);
            success = success && AddCFSReinforcement(slabDatePart, shell.ReinfSorter, exportedElements);
            success = success && AddMountParts(slabDatePart, shell.GeomData.MountingParts, shell.ShellType);
            success = success && AddBracedGirders(slabDatePart, shell.GeomData.Girders);
            success = success && this.AddExtIron(slabDatePart, shell.ReinfSorter, exportedElements);

            if (success)
            {
                slabDate.SlabDataParts.Add(slabDatePart);
            }

            return success;
        }

        /// <summary>
        /// Adds all ExtIron instances to a given slabdate part.
        /// </summary>
        /// <remarks>The exportedElements list will be updated with the elements that were added</remarks>
        internal bool AddExtIron(UxmlSlabDatePart slabDatePart, ReinfSorter reinfSorter, ICollection<ExportReinfData> exportedElements)
        {
            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
            ItDebug.assert(exportedElements != null, "exportedElements can not be null");

            if (slabDatePart == null || reinfSorter == null)
            {
                return false;
            }

            // With a null log, the entries go to a local list that the caller never sees.
            if (exportedElements == null)
            {
                exportedElements = new List<ExportReinfData>();
            }

            // GetSteelGroups returns a lookup keyed by steel group. Iterating it yields one
            // grouping per key, and each grouping's elements are searched for SFS sheets.
            ILookup<SteelGroup, SteelGroupElement> orderedSteelgroups = reinfSorter.GetSteelGroups();
            foreach (var steelGroup in orderedSteelgroups)
            {
                // The is-check and as-cast pick out SFS mesh sheets only; every other element kind
                // in the grouping is left to the other Add methods.
                IEnumerable<SteelGroupElementMeshSFS> sheets = from element in steelGroup
                                                               where element is SteelGroupElementMeshSFS
                                                               select element as SteelGroupElementMeshSFS;

                foreach (var sheet in sheets)
                {
                    // The first sheet that cannot be added ends the method with false, and sheets
                    // from earlier groups stay in ExtIrons.
                    if (!AddSfs(slabDatePart, sheet, exportedElements))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes one SFS sheet as an extra iron with its count, type, weight and name, and logs it
        /// under the fabric sheet's id; every path returns true.
        /// </summary>
        private bool AddSfs(UxmlSlabDatePart slabDatePart, SteelGroupElementMeshSFS sheet, ICollection<ExportReinfData> exportedElements)
        {
            // Local function capturing the sheet: it wraps the sheet's name in a single
            // Designation XML element, which becomes the only element of the extension.
            UxmlExtension GetSfsExtensionData()
            {
                // A new XmlDocument is used only as the factory for the element, which keeps that
                // document as its owner.
                XmlElement element = new XmlDocument().CreateElement("Designation");
                element.InnerText = sheet.Name;

                UxmlExtension result = new UxmlExtension();
                result.AllElements.Add(element);

                return result;
            }

            UxmlExtIron UxmlExtIron = new UxmlExtIron();
            UxmlExtIron.Count = (uint)sheet.Count;
            // The sheet's type value is cast into the UXML enum; a value that has no named member
            // falls back to Unset.
            UxmlExtIron.Type = (UxmlExtIronType)sheet.Type;
            if (!Enum.IsDefined(typeof(UxmlExtIronType), UxmlExtIron.Type))
            {
                ItDebug.assert(false, "invalid ext iron type");
                UxmlExtIron.Type = UxmlExtIronType.Unset;
            }

            // Weight keeps three decimals, so 12.34567 becomes 12.346.
            UxmlExtIron.Weight = Math.Round(sheet.Weight, 3);
            UxmlExtIron.Extension = GetSfsExtensionData();

            slabDatePart.ExtIrons.Add(UxmlExtIron);
            exportedElements.Add(new ExportReinfData() { Id = sheet.FabricSheet.Id, ExportedAs = ExportReinfData.ExportType.AsExtIron });

            return true;
        }

        /// <summary>
        /// Adds all CFS reinforcements to a given slabdate part.
        /// </summary>
        /// <remarks>The exportedElements list will be updated with the elements that were added</remarks>
        internal bool AddCFSReinforcement(UxmlSlabDatePart slabDatePart, ReinfSorter reinfSorter, ICollection<ExportReinfData> exportedElements)
        {
            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
            ItDebug.assert(exportedElements != null, "exportedElements can not be null");
            if (slabDatePart == null || reinfSorter == null)
            {
                return false;
            }

            if (exportedElements == null)
            {
                exportedElements = new List<ExportReinfData>();
            }

            ILookup<SteelGroup, SteelGroupElement> orderedSteelgroups = reinfSorter.GetSteelGroups();
            foreach (var steelGroup in orderedSteelgroups)
            {
                // The CFS sheets are taken from the key's Elements list, while AddExtIron takes
                // SFS sheets from the grouping itself.
                IEnumerable<SteelGroupElementMeshCFS> sheets = from element in steelGroup.Key.Elements
                                                               where element is SteelGroupElementMeshCFS
                                                               select element as SteelGroupElementMeshCFS;

                foreach (var sheet in sheets)
                {
                    // Stops at the first sheet that AddCfs rejects; steel mats added before it
                    // remain in the part.
                    if (!AddCfs(slabDatePart, sheet, exportedElements))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private bool AddCfs(UxmlSlabDatePart slabDatePart, SteelGroupElementMeshCFS sheet, ICollection<ExportReinfData> exportedElements)
        {
            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(exportedElements != null, "exportedElements can not be null");
            if (slabDatePart == null)
            {
                return false;
            }

            if (exportedElements == null)
            {
                exportedElements = new List<ExportReinfData>();
            }

            // Bent and straight sheets take separate paths, each with its own steel mat type.
            if (sheet.FabricSheet.Element.IsBent)
            {
                return this.AddBentCfs(slabDatePart, sheet, exportedElements);
            }
            else
            {
                return this.AddStraightCfs(slabDatePart, sheet, exportedElements);
            }
        }

        private bool AddStraightCfs(UxmlSlabDatePart slabDatePart, SteelGroupElementMeshCFS sheet, ICollection<ExportReinfData> exportedElements)
        {
            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(exportedElements != null, "exportedElements can not be null");
            if (slabDatePart == null)
            {
                return false;
            }

            if (exportedElements == null)
            {
                exportedElements = new List<ExportReinfData>();
            }

            // The fabric sheet's id is passed to every TrimValueToMaxAllowed call below and used
            // for the log entries, so each call is tied to this sheet.
            ElementId uidSheet = sheet.FabricSheet.Id;
            UxmlSteelmat cfsSteelmat = GetSteelmatFromSheet(sheet);
            // Without a steel mat, the sheet is logged as a failure and the whole CFS stage fails.
            if (cfsSteelmat == null)
            {
                exportedElements.Add(new ExportReinfData() { Id = uidSheet, ExportedAs = ExportReinfData.ExportType.AsFailure });
                return false;
            }

            // Straight sheets leave the steel mat type Unset, while AddBentCfs sets BentCFS on its
            // mat.
            cfsSteelmat.Type = UxmlSteelmatType.Unset;

            // The major and minor wires are merged into one sequence. Union drops items that the
            // default equality comparer treats as equal, so a wire present in both lists yields
            // one rodstock.
            IEnumerable<WireItem> wireItems = sheet.WireItemsMajor.Union(sheet.WireItemsMinor);
            foreach (WireItem wireItem in wireItems)
            {
                // All geometric values are converted to whole millimetres before they are bounded;
                // the angle further down is used as it comes.
                int iWireDiameterMM = CamDataBase.convertToMM(wireItem.WireDiameter);
                int iLengthMM = CamDataBase.convertToMM(wireItem.Length);
                int[] startPoint = CamDataBase.toPointArray(wireItem.StartPoint);
                int pitchMM = CamDataBase.convertToMM(wireItem.Pitch);
                int spacerStart = CamDataBase.convertToMM(wireItem.SpacerStartPoint);
                int spacerPitch = CamDataBase.convertToMM(wireItem.SpacerPitch);

                UxmlRodstock rodstock = new UxmlRodstock();
                // The reinforcement type is narrowed to a byte before the enum cast. A value with
                // no named member falls back to Others here, not to Unset as in GetRodstockType.
                rodstock.Type = (UxmlRodstockType)(byte)wireItem.ReinforcementType;
                if (!Enum.IsDefined(typeof(UxmlRodstockType), rodstock.Type))
                {
                    ItDebug.assert(false, "invalid rodstock type");
                    rodstock.Type = UxmlRodstockType.Others;
                }

                if (string.IsNullOrEmpty(wireItem.SteelQuality))
                {
                    rodstock.Quality = string.Empty;
                }
                else
                {
                    // Quality and article number are cut to at most 10 characters: a 12-character
                    // value keeps its first 10, and a 4-character value is kept whole. Null or
                    // empty becomes an empty string.
                    rodstock.Quality = wireItem.SteelQuality.Substring(0, wireItem.SteelQuality.Length < 10 ? wireItem.SteelQuality.Length : 10);
                }

                if (string.IsNullOrEmpty(wireItem.ArticleNumber))
                {
                    rodstock.ArticleNumber = string.Empty;
                }
                else
                {
                    rodstock.ArticleNumber = wireItem.ArticleNumber.Substring(0, wireItem.ArticleNumber.Length < 10 ? wireItem.ArticleNumber.Length : 10);
                }

                // Each wire becomes one rodstock with count 1, and pitch carries the wire's pitch
                // value in millimetres.
                rodstock.Count = 1;
                // Ceilings per field: 999 for diameter, 32767 for length, coordinates and pitch,
                // 360 for angle and 99999 for the spacer values. The calls that pass true are
                // exactly those whose results go into signed short fields.
                rodstock.Diameter = (ushort)TrimValueToMaxAllowed(iWireDiameterMM, 999, uidSheet);
                rodstock.Length = (ushort)TrimValueToMaxAllowed(iLengthMM, 32767, uidSheet);
                rodstock.Coordinates = new UxmlCoordsXYZ_Z16Bit();
                rodstock.Coordinates.X = (short)TrimValueToMaxAllowed(startPoint[0], 32767, uidSheet, true);
                rodstock.Coordinates.Y = (short)TrimValueToMaxAllowed(startPoint[1], 32767, uidSheet, true);
                rodstock.Coordinates.Z = (ushort)TrimValueToMaxAllowed(startPoint[2], 32767, uidSheet);
                rodstock.Pitch = (short)TrimValueToMaxAllowed(pitchMM, 32767, uidSheet, true);
                rodstock.Angle = (short)TrimValueToMaxAllowed(wireItem.Angle, 360, uidSheet, true);
                rodstock.NoTransfer = false;
                rodstock.SpacerType = 0;
                rodstock.SpacerStart = (uint)TrimValueToMaxAllowed(spacerStart, 99999, uidSheet);
                rodstock.SpacerPitch = (uint)TrimValueToMaxAllowed(spacerPitch, 99999, uidSheet);
                // Spacer positions are cleared, and welding and hook or bending are left null, so
                // a straight wire carries no bending data.
                rodstock.SpacerPositions.Clear();
                rodstock.Welding = null;
                rodstock.HookOrBending = null;

                cfsSteelmat.Rodstocks.Add(rodstock);
            }

            // The sheet is logged once as CFS after all its wires are converted, and then the mat
            // is added to the part's reinforcement.
            exportedElements.Add(new ExportReinfData() { Id = uidSheet, ExportedAs = ExportReinfData.ExportType.AsCFS });
            slabDatePart.Reinforcement.Steelmats.Add(cfsSteelmat);

            return true;
        }

        /// <summary>
        /// Creates a steel mat header from the sheet's palette position, turning flags, CFS name
        /// and maximum size, with no rodstocks yet; callers add the rodstocks and set the type.
        /// </summary>
        private static UxmlSteelmat GetSteelmatFromSheet(SteelGroupElementMeshCFS sheet)
        {
            ItDebug.assert(sheet != null, "sheet can not be null");
            if (sheet == null)
            {
                return null;
            }

            ElementId uidSheet = sheet.FabricSheet.Id;
            UxmlCoordsXYZ5 coordinates = new UxmlCoordsXYZ5();
            // Each palette position component is converted to millimetres and bounded at 99999,
            // with the flag set to true.
            coordinates.X = ExporterBase.TrimValueToMaxAllowed(CamDataBase.convertToMM(sheet.PosPalette.x), 99999, uidSheet, true);
            coordinates.Y = ExporterBase.TrimValueToMaxAllowed(CamDataBase.convertToMM(sheet.PosPalette.y), 99999, uidSheet, true);
            coordinates.Z = ExporterBase.TrimValueToMaxAllowed(CamDataBase.convertToMM(sheet.PosPalette.z), 99999, uidSheet, true);

            UxmlSteelmat cfsSteelmat = new UxmlSteelmat();
            cfsSteelmat.Coordinates = coordinates;
            // Convert.ToBoolean turns the sheet's turning values into flags; for a numeric value,
            // any non-zero number gives true.
            cfsSteelmat.Turn = Convert.ToBoolean(sheet.ToTurn);
            cfsSteelmat.StopOnTurningSide = Convert.ToBoolean(sheet.StopOnTurn);
            cfsSteelmat.Designation = sheet.CfsName;

            int iMaxLength = CamDataBase.convertToMM(sheet.MaxLength);
            int iMaxWidth = CamDataBase.convertToMM(sheet.MaxWidth);
            // Maximum length and width share the 99999 ceiling and are stored as unsigned values.
            cfsSteelmat.MaxLength = (uint)TrimValueToMaxAllowed(iMaxLength, 99999, uidSheet);
            cfsSteelmat.MaxWidth = (uint)TrimValueToMaxAllowed(iMaxWidth, 99999, uidSheet);

            return cfsSteelmat;
        }

        /// <summary>
        /// Handles a bent sheet by posting an invalid-shape failure and logging the sheet as a
        /// failure. It then returns true, so the CFS stage goes on with the remaining sheets.
        /// </summary>
        private bool AddBentCfs(UxmlSlabDatePart slabDatePart, SteelGroupElementMeshCFS sheet, ICollection<ExportReinfData> exportedElements)
        {
            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(exportedElements != null, "exportedElements can not be null");
            if (slabDatePart == null)
            {
                return false;
            }

            if (exportedElements == null)
            {
                exportedElements = new List<ExportReinfData>();
            }

            ElementId uidSheet = sheet.FabricSheet.Id;

            UxmlSteelmat cfsSteelmat = GetSteelmatFromSheet(sheet);
            if (cfsSteelmat == null)
            {
                exportedElements.Add(new ExportReinfData() { Id = uidSheet, ExportedAs = ExportReinfData.ExportType.AsFailure });
                return false;
            }

            cfsSteelmat.Type = UxmlSteelmatType.BentCFS;

            //bent mesh is a failure
            ItFailures.PostFailure(ItFailures.CAMInvalidRebarShape, sheet.FabricSheet.Id);
            exportedElements.Add(new ExportReinfData() { Id = sheet.FabricSheet.Id, ExportedAs = ExportReinfData.ExportType.AsFailure });

            return true;
        }

        /// <summary>
        /// Adds all rodstocks to a given slabdate part. Updates the steelmats of the UxmlSlabDatePart.
        /// </summary>
        /// <remarks>The exportedElements list will be updated with the elements that were added</remarks>
        /// <remarks>The geomData.MountingParts list might be updated, if Unitechnik needs to exports and mount part instead of a rodstock</remarks>
        internal bool AddRodstocks(UxmlSlabDatePart slabDatePart, ReinfSorter reinfSorter, CamGeomData geomData, ICollection<ExportReinfData> exportedElements)
        {
            // Girder elements found among the steel groups are copied into geomData.Girders with
            // their WCS-to-palette matrix and a zero third argument. AddBracedGirders later
            // exports them from that list.
            Action<SteelGroupElementGirder> addGirder = (SteelGroupElementGirder girder) =>
               {
                   geomData.Girders.Add(new GirderData(girder.Girder, girder.MatWcsToPalette, 0));
               };

            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
            ItDebug.assert(geomData != null, "geomData can not be null");
            ItDebug.assert(exportedElements != null, "exportedElements can not be null");

            if (slabDatePart == null || reinfSorter == null || geomData == null)
            {
                return false;
            }

            if (exportedElements == null)
            {
                exportedElements = new List<ExportReinfData>();
            }

            // For each grouping, the key's Elements list is walked, which is the same source
            // AddCFSReinforcement uses.
            ILookup<SteelGroup, SteelGroupElement> orderedSubgroups = reinfSorter.GetSteelGroups();
            foreach (var steelGroup in orderedSubgroups)
            {
                SteelGroup steelGroupData = steelGroup.Key;
                foreach (SteelGroupElement element in steelGroupData.Elements)
                {
                    // CFS and SFS stuff
                    SteelGroupElementGirder girder = element as SteelGroupElementGirder;
                    if (girder != null)
                    {
                        addGirder(girder);
                    }

                    // CFS and SFS meshes are skipped here because AddCFSReinforcement and
                    // AddExtIron export them later in AddShell.
                    SteelGroupElementMeshCFS cfs = element as SteelGroupElementMeshCFS;
                    if (cfs != null)
                    {
                        continue;
                    }

                    SteelGroupElementMeshSFS sfs = element as SteelGroupElementMeshSFS;
                    if (sfs != null)
                    {
                        continue;
                    }

                    // Rebar stuff
                    SteelGroupElementRebarInSystem area = element as SteelGroupElementRebarInSystem;
                    // Area reinforcement and single rebars are recognised by type. The first one
                    // that fails aborts the whole stage, and rodstocks already added stay in the
                    // part.
                    if (area != null && !this.AddRodstocksArea(slabDatePart, area, exportedElements))
                    {
                        return false;
                    }

                    SteelGroupElementRebar rebar = element as SteelGroupElementRebar;
                    if (rebar != null && !this.AddRodstocksRebar(slabDatePart, rebar, geomData, exportedElements))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Chooses how one rebar is exported by testing its schematic iron sets in a fixed order.
        /// No sets is a failure. Multiplanar bars, arc-containing bars and stirrup or tie shapes go
        /// out as mounting parts. Straight bars in the XY plane become rodstocks, shapes accepted
        /// as free forms become bent rodstocks, and anything else falls back to a mounting part.
        /// </summary>
        private bool AddRodstocksRebar(UxmlSlabDatePart slabDatePart, SteelGroupElementRebar rebar, CamGeomData geomData, ICollection<ExportReinfData> exportedElements)
        {
            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(rebar != null, "rebar can not be null");
            ItDebug.assert(geomData != null, "geomData can not be null");
            ItDebug.assert(exportedElements != null, "exportedElements can not be null");
            if (slabDatePart == null || rebar == null || geomData == null)
            {
                return false;
            }

            if (exportedElements == null)
            {
                exportedElements = new List<ExportReinfData>();
            }

            // Converts the rebar to mounting part data, appends it to the shell's mounting parts
            // for AddMountParts to write, and logs it as a mount part. A null conversion is logged
            // as a failure and returns false.
            Func<SteelGroupElementRebar, bool> exportAsMountingpart = (SteelGroupElementRebar rebarElement) =>
               {
                   MountingPartData mountPart = rebarElement.AsMountingPartData();
                   if (mountPart == null)
                   {
                       // shouldn't happen as we check this beforehand, but who knows
                       exportedElements.Add(new ExportReinfData() { Id = rebar.Rebar.Id, ExportedAs = ExportReinfData.ExportType.AsFailure });
                       return false;
                   }

                   geomData.MountingParts.Add(mountPart);
                   exportedElements.Add(new ExportReinfData() { Id = rebar.Rebar.Id, ExportedAs = ExportReinfData.ExportType.AsMountPart });

                   return true;
               };

            // A rebar without any schematic iron set has nothing to export, so it posts an
            // invalid-shape failure and stops the rodstock stage.
            if (rebar.IronSetsSchematic.none())
            {
                ItFailures.PostFailure(ItFailures.CAMInvalidRebarShape, rebar.Rebar.Id);
                exportedElements.Add(new ExportReinfData() { Id = rebar.Rebar.Id, ExportedAs = ExportReinfData.ExportType.AsFailure });

                return false;
            }

            // Invalid schematics only post a failure here, and the bar still goes through the
            // checks below.
            if (rebar.IronSetsSchematicAreInvalid)
            {
                ItFailures.PostFailure(ItFailures.CAMUnsupportedRebarShapeExportedAsStraightBar, rebar.Rebar.Id);
            }

            // The order of these tests decides the result. The straight-bar test runs before the
            // stirrup test, so a straight bar is written as a rodstock even when its shape style
            // is stirrup or tie.
            if (SteelGroupElementRebar.IsMultiplanar(rebar.Rebar))
            {
                return exportAsMountingpart(rebar);
            }

            // A circular arc in any iron set sends the whole rebar down the mounting part path.
            if (rebar.IronSetsSchematic.any(ls => ls.OfType<ItGeCircArc3d>().any()))
            {
                return exportAsMountingpart(rebar);
            }

            if (SteelGroupElementRebar.IsStraightBarsInXYPlane(rebar.IronSetsSchematic))
            {
                return this.WriteRebars(slabDatePart, rebar, exportedElements);
            }

            // The shape is looked up in the rebar's own document; a shape that cannot be found or
            // cast gives null, which skips the stirrup test.
            RebarShape rebarShape = rebar.Rebar.Document.GetElement(rebar.Rebar.Element.GetShapeId()) as RebarShape;
            if (rebarShape != null && rebarShape.RebarStyle == RebarStyle.StirrupTie)
            {
                return exportAsMountingpart(rebar);
            }

            if (SteelGroupElementRebar.IsValidBendingFormForUnitechnikFreeForm(rebar.IronSetsSchematic))
            {
                return this.WriteRebarAsFreeForm(slabDatePart, rebar, exportedElements);
            }

            return exportAsMountingpart(rebar);
        }

        /// <summary>
        /// Writes a straight bar either as one rodstock covering all its iron sets or as one
        /// rodstock per set.
        /// </summary>
        private bool WriteRebars(UxmlSlabDatePart slabDatePart, SteelGroupElementRebar rebar, ICollection<ExportReinfData> exportedElements)
        {
            bool hasEqualIrons = SteelGroupElementRebar.HasEqualIrons(rebar.IronSetsSchematic);
            bool hasZDistribution = rebar.HasZDistribution();
            bool isMainAxis = rebar.IsMainAxis();

            // When all three conditions hold, a single rodstock carries count and pitch for the
            // whole bar. Otherwise each set is wrapped in a one-element list, so GetRodstockData
            // sees one set and writes count 1 with distance 0. For example, five equal bars along
            // the main axis give one rodstock whose count comes from
            // GetSpacingAndCountForUnitechnik. Five bars with a Z distribution give five rodstocks
            // of count 1.
            if (hasEqualIrons && !hasZDistribution && isMainAxis)
            {
                return this.AddRodstockIrons(slabDatePart, rebar.IronSetsSchematic, rebar, exportedElements);
            }
            else
            {
                bool success = true;

                foreach (var ironSet in rebar.IronSetsSchematic)
                {
                    var list = new List<List<ItGeCurve3d>> { ironSet };

                    // Because of &&, a failed set stops the remaining sets from being tried.
                    success = success && this.AddRodstockIrons(slabDatePart, list, rebar, exportedElements);
                }

                return success;
            }
        }

        /// <summary>
        /// Turns a list of iron sets into one rodstock through GetRodstockData and appends it to
        /// the part. Missing geometry is posted and logged inside GetRodstockData, so this method
        /// only returns false.
        /// </summary>
        private bool AddRodstockIrons(UxmlSlabDatePart slabDatePart, List<List<ItGeCurve3d>> arrayIrons, SteelGroupElementRebarBase rebar, ICollection<ExportReinfData> exportedElements)
        {
            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(arrayIrons != null, "arrayIrons can not be null");
            ItDebug.assert(rebar != null, "rebar can not be null");
            ItDebug.assert(exportedElements != null, "exportedElements can not be null");
            if (slabDatePart == null || arrayIrons == null || rebar == null)
            {
                return false;
            }

            if (exportedElements == null)
            {
                exportedElements = new List<ExportReinfData>();
            }

            ItUniWrapperImpl.RodstockData? possibleRodstockData = GetRodstockData(arrayIrons, rebar, exportedElements);
            if (!possibleRodstockData.HasValue)
            {
                return false;
            }


            UxmlRodstock UxmlRodstock = GetRodstockFromData(possibleRodstockData.Value);
            slabDatePart.Rodstocks.Add(UxmlRodstock);
            return true;
        }

        /// <summary>
        /// Derives rodstock data from the first curve of the first iron set; the number of sets
        /// decides whether spacing is computed.
        /// </summary>
        private static ItUniWrapperImpl.RodstockData? GetRodstockData(List<List<ItGeCurve3d>> arrayIrons, SteelGroupElementRebarBase rebar, ICollection<ExportReinfData> exportedElements)
        {
            // An empty list, or an empty first set, counts as missing geometry: a failure is
            // posted, logged against the rebar element id, and null is returned.
            var firstIron = arrayIrons.FirstOrDefault();
            if (firstIron == null)
            {
                ItFailures.PostFailure(ItFailures.CAMObjectWithoutValidGeometry, rebar.RebarElementId);
                exportedElements.Add(new ExportReinfData { Id = rebar.RebarElementId, ExportedAs = ExportReinfData.ExportType.AsFailure });
                return null;
            }

            ItGeCurve3d firstCurve = firstIron.FirstOrDefault();
            if (firstCurve == null)
            {
                ItFailures.PostFailure(ItFailures.CAMObjectWithoutValidGeometry, rebar.RebarElementId);
                exportedElements.Add(new ExportReinfData { Id = rebar.RebarElementId, ExportedAs = ExportReinfData.ExportType.AsFailure });
                return null;
            }

            ItGeVector3d perpendicularSlabPlane;
            // The angle comes from the first curve alone and is passed both to the spacing
            // calculation and to the rodstock data; the perpendicular vector is not used in this
            // method.
            short UnitechnikAngle = SteelGroupElementRebarBase.GetUnitechnikAngleOfFreeForm(firstCurve, out perpendicularSlabPlane);
            int count;
            double distance;

            // With several sets, the rebar is asked for the Unitechnik count and spacing along
            // that angle; a single set is one bar, with count 1 and distance 0.
            if (arrayIrons.Count > 1)
            {
                rebar.GetSpacingAndCountForUnitechnik(UnitechnikAngle, out count, out distance);
            }
            else
            {
                distance = 0;
                count = 1;
            }

            ItGePoint3d startPoint;
            // hasStartPoint fills the start point through its out parameter, and its return value
            // is not checked.
            firstCurve.hasStartPoint(out startPoint);
            ItUniWrapperImpl.RodstockData rodstockData = rebar.GetRodstockData(firstCurve, UnitechnikAngle, startPoint, distance, count);
            return rodstockData;
        }

        /// <summary>
        /// Writes a bent bar as one rodstock whose bending segments come from the first iron set,
        /// with count and spacing covering all sets.
        /// </summary>
        private bool WriteRebarAsFreeForm(UxmlSlabDatePart slabDatePart, SteelGroupElementRebar rebar, ICollection<ExportReinfData> exportedElements)
        {
            // First throws on an empty sequence, but this method is only reached from
            // AddRodstocksRebar after it has returned for rebars without iron sets.
            var firstFreeform = rebar.IronSetsSchematic.First();
            ItGeVector3d perpendicularSlabPlane;
            // The angle and the slab-plane normal are both taken from the first curve of the first
            // set, and the normal is then passed to GetFreeFormSegments.
            short unitechnikAngle = SteelGroupElementRebarBase.GetUnitechnikAngleOfFreeForm(firstFreeform[0], out perpendicularSlabPlane);

            int count;
            double distance;
            // The start point is computed from all iron sets, while the straight path uses the
            // start of the first curve.
            ItGePoint3d startPoint = SteelGroupElementRebarBase.GetStartPoint(rebar.IronSetsSchematic);
            rebar.GetSpacingAndCountForUnitechnik(unitechnikAngle, out count, out distance);

            ItUniWrapperImpl.RodstockData rodstockData = rebar.GetRodStockDataFreeForm(firstFreeform, unitechnikAngle, startPoint, distance, count);
            List<ItUniWrapperImpl.FreeFormSegment> freeFormSegments = rebar.GetFreeFormSegments(firstFreeform, perpendicularSlabPlane);
            // An empty segment list is reported as a failure and the rodstock is not written.
            if (freeFormSegments.none())
            {
                exportedElements.Add(new ExportReinfData { Id = rebar.Rebar.Id, ExportedAs = ExportReinfData.ExportType.AsFailure });
                ItFailures.PostFailure(ItFailures.CAMInvalidRebarShape, rebar.Rebar.Id);
                return false;
            }

            UxmlRodstock UxmlRodstock = GetRodstockFromData(rodstockData);
            UxmlRodstock.HookOrBending = this.GetFreeformBending(freeFormSegments);
            ItDebug.assert(UxmlRodstock.HookOrBending != null, "HookOrBending can not be null");

            if (UxmlRodstock.HookOrBending == null)
            {
                exportedElements.Add(new ExportReinfData { Id = rebar.Rebar.Id, ExportedAs = ExportReinfData.ExportType.AsFailure });
                return false;
            }

            // A free-form bar is logged as exported only here, after both the rodstock and its
            // bending are complete.
            slabDatePart.Rodstocks.Add(UxmlRodstock);
            exportedElements.Add(new ExportReinfData { Id = rebar.Rebar.Id, ExportedAs = ExportReinfData.ExportType.AsFreeForm });

            return true;
        }

        /// <summary>
        /// Copies the Unitechnik rodstock data field by field into a UXML rodstock, casting to the
        /// narrower UXML field types. Welding is cleared and hook or bending is left for the caller
        /// to set.
        /// </summary>
        private static UxmlRodstock GetRodstockFromData(ItUniWrapperImpl.RodstockData rodstockData)
        {
            UxmlRodstock rodstock = new UxmlRodstock();
            rodstock.Type = GetRodstockType(rodstockData);
            rodstock.Quality = rodstockData.steelQuality;
            rodstock.Count = rodstockData.number;
            rodstock.Diameter = rodstockData.diameter;
            rodstock.Length = ((ushort)rodstockData.length);
            rodstock.Coordinates = GetRodstockCoordinates(rodstockData);
            rodstock.Pitch = (short)rodstockData.pitch;
            rodstock.Angle = rodstockData.startAngle;
            rodstock.ArticleNumber = rodstockData.artNr;
            rodstock.NoTransfer = false;
            rodstock.SpacerType = rodstockData.spacerType;
            rodstock.SpacerStart = rodstockData.startingPointSpacer;
            rodstock.SpacerPitch = rodstockData.pitchSpacer;
            rodstock.SpacerPositions.Clear();
            rodstock.Welding = null;
            return rodstock;
        }

        /// <summary>
        /// Maps each free-form segment to a bending segment, casting its length to ushort and
        /// copying its angle. The segment order is kept, and the segments are returned inside a
        /// UxmlBending.
        /// </summary>
        private UxmlHookOrBending GetFreeformBending(List<ItUniWrapperImpl.FreeFormSegment> freeFormSegments)
        {
            Func<ItUniWrapperImpl.FreeFormSegment, UxmlBendingSegment> convert = (ItUniWrapperImpl.FreeFormSegment segment) =>
                {
                    UxmlBendingSegment uxmlSegment = new UxmlBendingSegment();
                    uxmlSegment.Length = (ushort)segment.length;
                    uxmlSegment.Angle = segment.angle;

                    return uxmlSegment;
                };

            ItDebug.assert(freeFormSegments != null, "freeFormSegments can not be null");
            if (freeFormSegments == null)
            {
                return null;
            }

            UxmlBending result = new UxmlBending();
            // Clearing first makes the bending hold only these segments, whatever the constructor
            // placed there.
            result.Segments.Clear();
            result.Segments.AddRange(freeFormSegments.Select<ItUniWrapperImpl.FreeFormSegment, UxmlBendingSegment>(convert));

            return result;
        }

        /// <summary>
        /// X and Y go into signed 16-bit fields and the installation height into an unsigned one.
        /// </summary>
        private static UxmlCoordsXYZ_Z16Bit GetRodstockCoordinates(ItUniWrapperImpl.RodstockData rodstockData)
        {
            UxmlCoordsXYZ_Z16Bit coordinates = new UxmlCoordsXYZ_Z16Bit();
            coordinates.X = ((short)rodstockData.xcoord);
            coordinates.Y = ((short)rodstockData.ycoord);
            coordinates.Z = ((ushort)rodstockData.installationHeight);

            return coordinates;
        }

        /// <summary>
        /// A reinforcement type number with no named enum member is asserted and mapped to Unset.
        /// </summary>
        private static UxmlRodstockType GetRodstockType(ItUniWrapperImpl.RodstockData rodstockData)
        {
            UxmlRodstockType result = (UxmlRodstockType)rodstockData.reinfType;
            bool isDefined = Enum.IsDefined(typeof(UxmlRodstockType), result);
            ItDebug.assert(isDefined, "unknown rodstock type!");

            if (!isDefined)
            {
                return UxmlRodstockType.Unset;
            }

            return result;
        }

        /// <summary>
        /// Area reinforcement along the main axis is written as one rodstock for all sets. Any
        /// other direction gives one rodstock per set, and the first failing set stops the rest.
        /// </summary>
        private bool AddRodstocksArea(UxmlSlabDatePart slabDatePart, SteelGroupElementRebarInSystem area, ICollection<ExportReinfData> exportedElements)
        {
            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(area != null, "area can not be null");
            if (slabDatePart == null || area == null)
            {
                return false;
            }

            if (area.IsMainAxis())
            {
                return this.AddRodstockIrons(slabDatePart, area.IronSetsSchematic, area, exportedElements);
            }
            else
            {
                bool success = true;

                foreach (var ironSet in area.IronSetsSchematic)
                {
                    success = success && this.AddRodstockIrons(slabDatePart, new List<List<ItGeCurve3d>> { ironSet }, area, exportedElements);
                }

                return success;
            }
        }

        /// <summary>
        /// Adds all girders (braced) to a given slabdate part.
        /// </summary>
        /// <remarks>The input girders are grouped. Each group is added just as once single UxmlBracedGirder</remarks>
        internal bool AddBracedGirders(UxmlSlabDatePart slabDatePart, List<GirderData> girders)
        {
            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(girders != null, "girders can not be null");
            if (slabDatePart == null || girders == null)
            {
                return false;
            }

            // GroupGirders merges the girders into groups, and each group becomes one braced
            // girder. A null group or a null conversion aborts with false, and girders already
            // added stay in the part.
            List<GirderGroup> girderGroups = GroupGirders(girders);
            foreach (GirderGroup girderData in girderGroups)
            {
                if (girderData == null)
                {
                    return false;
                }

                UxmlBracedGirder uxmlBracedGirder = GetGirder(girderData);
                if (uxmlBracedGirder == null)
                {
                    return false;
                }

                slabDatePart.BracedGirders.Add(uxmlBracedGirder);
            }

            return true;
        }

        /// <summary>
        /// Fills a braced girder from a girder group, using the first girder's family instance id
        /// for every TrimValueToMaxAllowed call.
        /// </summary>
        private UxmlBracedGirder GetGirder(GirderGroup girderData)
        {
            ItDebug.assert(girderData != null, "girderData can not be null");
            if (girderData == null)
            {
                return null;
            }

            ElementId elemId = girderData.FirstGirder.famInst.Id;

            UxmlBracedGirder result = new UxmlBracedGirder();
            result.Count = girderData.Count;
            result.Designation = girderData.Name;
            int iLengthMM = CamDataBase.convertToMM(girderData.Length);
            result.Length = (ushort)TrimValueToMaxAllowed(iLengthMM, 32767, elemId);

            UxmlCoordsXYZ_Z16Bit startPoint = this.GetGirderStartPoint(girderData);
            result.Coordinates = startPoint;

            int iDistanceMM = CamDataBase.convertToMM(girderData.Distance);
            result.Pitch = (short)TrimValueToMaxAllowed(iDistanceMM, 32767, elemId, true);

            // The angle is converted from radians to whole degrees: π/2 gives 90, and 0.3 gives
            // 17.
            result.Angle = (short)Math.Round(girderData.Angle * 180 / Math.PI);
            result.NoAutomaticProduction = false;

            int iHeightMM = CamDataBase.convertToMM(girderData.Height);
            result.Height = (ushort)TrimValueToMaxAllowed(iHeightMM, 32767, elemId);
            // Weight keeps three decimals.
            result.Weight = Math.Round(girderData.Weight, 3);

            int iTopFlangeDiamMM = CamDataBase.convertToMM(girderData.TopFlangeDiameter);
            // The top flange diameter is bounded at 16 before the byte cast.
            result.TopFlangeDiameter = (byte)TrimValueToMaxAllowed(iTopFlangeDiamMM, 16, elemId);

            result.Type = 0;
            result.AnchorBars.Clear();
            result.Welding = null;

            return result;
        }

        /// <summary>
        /// Start X and Y become millimetres in signed fields, passed with the true flag. The
        /// installation height becomes an unsigned Z. All three are bounded at 32767.
        /// </summary>
        private UxmlCoordsXYZ_Z16Bit GetGirderStartPoint(GirderGroup girderData)
        {
            ItDebug.assert(girderData != null, "girderData can not be null");
            if (girderData == null)
            {
                return null;
            }

            UxmlCoordsXYZ_Z16Bit result = new UxmlCoordsXYZ_Z16Bit();
            int pointX = CamDataBase.convertToMM(girderData.StartPoint.x);
            int pointY = CamDataBase.convertToMM(girderData.StartPoint.y);
            int height = CamDataBase.convertToMM(girderData.InstallationHeight);

            result.X = (short)ExporterBase.TrimValueToMaxAllowed(pointX, 32767, girderData.FirstGirder.famInst.Id, true);
            result.Y = (short)ExporterBase.TrimValueToMaxAllowed(pointY, 32767, girderData.FirstGirder.famInst.Id, true);
            result.Z = (ushort)ExporterBase.TrimValueToMaxAllowed(height, 32767, girderData.FirstGirder.famInst.Id);

            return result;
        }

        /// <summary>
        /// Adds all mount parts to a given slabdate part.
        /// </summary>
        /// <remarks>Mount parts without a geometry are not added</remarks>
        internal bool AddMountParts(UxmlSlabDatePart slabDatePart, List<MountingPartData> allMountParts, ShellType shellType)
        {
            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(allMountParts != null, "allMountParts can not be null");
            if (slabDatePart == null || allMountParts == null)
            {
                return false;
            }

            // Only parts with geometry are written here. Parts flagged IsOpeningWithoutGeometry
            // are written by AddCutouts, so no part appears in both lists.
            IEnumerable<MountingPartData> filteredMountParts = from mountPart in allMountParts
                                                               where !mountPart.IsOpeningWithoutGeometry
                                                               select mountPart;
            foreach (MountingPartData mountPartData in filteredMountParts)
            {
                // A part whose contour cannot be turned into segments, for example one with fewer
                // than two points, fails the whole stage.
                UxmlMountpart uxmlMountPart = this.GetMountPart(mountPartData, shellType);

                if (uxmlMountPart == null)
                {
                    return false;
                }

                slabDatePart.Mountparts.Add(uxmlMountPart);
            }

            return true;
        }

        private UxmlMountpart GetMountPart(MountingPartData mountPartData, ShellType shellType)
        {
            ItDebug.assert(mountPartData != null, "mountPartData can not be null");
            if (mountPartData == null)
            {
                return null;
            }

            // The area is passed through FeetToMeter twice, once per length dimension, and rounded
            // to three decimals.
            Func<MountingPartData, double> getArea = (MountingPartData data) =>
                {
                    return Math.Round((data.Area.FeetToMeter()).FeetToMeter(), 3);
                };

            // The contour is turned into the part's closed outline first, and the remaining fields
            // are then filled on that object.
            UxmlMountpart result = this.GetGeometry<UxmlMountpart>(mountPartData.Contour);
            if (result == null)
            {
                return null;
            }

            result.Type = GetMountPartType(mountPartData);
            result.NoPlot = false;

            // those properties will never be set
            result.InstallType = UxmlMountPartInstallType.Unset;
            result.ReferenceNumber = string.Empty;

            result.Designation = mountPartData.Name;
            result.Infos.Clear();
            result.Area = getArea(mountPartData);
            // The height becomes the part's thickness in millimetres through a plain ushort cast.
            result.Thickness = (ushort)CamDataBase.convertToMM(mountPartData.Height);
            // The installation height is asked for the given shell type, so the same part can get
            // a different Z in each shell.
            result.Coordinates = GetLocation(mountPartData, shellType);
            result.IronProjection = 0;

            // SetDimensions runs last, after the outline segments and coordinates are in place.
            result.SetDimensions();

            return result;
        }

        /// <summary>
        /// X and Y come from the 2D installation point and Z from the shell-dependent installation
        /// height, all in millimetres, with Z cast to uint.
        /// </summary>
        private UxmlCoordsXYZ_Z32Bit GetLocation(MountingPartData mountPartData, ShellType shellType)
        {
            ItDebug.assert(mountPartData != null, "mountPartData can not be null");
            if (mountPartData == null)
            {
                return null;
            }

            ItGePoint2d pointXY = mountPartData.InstallationPoint;
            double dInstallationHeight = mountPartData.GetInstallationHeight(shellType);

            UxmlCoordsXYZ_Z32Bit uxmlCoords = new UxmlCoordsXYZ_Z32Bit();
            uxmlCoords.X = CamDataBase.convertToMM(pointXY.x);
            uxmlCoords.Y = CamDataBase.convertToMM(pointXY.y);
            uxmlCoords.Z = ((uint)CamDataBase.convertToMM(dInstallationHeight));

            return uxmlCoords;
        }

        /// <summary>
        /// Parts without extra data are typed by their own kind: a door or window gives a frame,
        /// and other or tin-can openings give cutout boxes. Parts whose extra data is reinforcement
        /// become prefabricated reinforcement positions. Every other case, including a part with no
        /// extra data whose kind is not listed, is Unset.
        /// </summary>
        private UxmlMountpartType GetMountPartType(MountingPartData data)
        {
            ItDebug.assert(data != null, "mountPartData can not be null");
            if (data == null)
            {
                return UxmlMountpartType.Unset;
            }

            if (data.XData == null)
            {
                switch (data.Type)
                {
                    case MountingPartData.Types.DoorWindow:
                        return UxmlMountpartType.FrameOfDoorsOrWindows;
                    case MountingPartData.Types.OtherOpenings:
                    case MountingPartData.Types.TinCanOpenings:
                        return UxmlMountpartType.CutoutBoxes;
                }
            }

            if (data.XData is ItReinforcement)
            {
                return UxmlMountpartType.PositionOfPrefabricatedReinforcement;
            }

            return UxmlMountpartType.Unset;
        }

        /// <summary>
        /// Adds all mounting parts with an empty geometry ("cut outs") to a given slabdate part.
        /// </summary>
        private bool AddCutouts(UxmlSlabDatePart slabDatePart, List<MountingPartData> mountParts)
        {
            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(mountParts != null, "mountParts can not be null");
            if (slabDatePart == null || mountParts == null)
            {
                return false;
            }

            // Only openings flagged as having no geometry count as cutouts, and their contour
            // still supplies the outline.
            IEnumerable<MountingPartData> filteredCutouts = from mountPart in mountParts
                                                            where mountPart.IsOpeningWithoutGeometry
                                                            select mountPart;
            foreach (MountingPartData mountPartData in filteredCutouts)
            {
                // The first cutout whose outline cannot be built fails the stage.
                UxmlCutout uxmlCutout = this.GetCutout(mountPartData);
                if (uxmlCutout == null)
                {
                    return false;
                }

                slabDatePart.Cutouts.Add(uxmlCutout);
            }

            return true;
        }

        private UxmlCutout GetCutout(MountingPartData mountPart)
        {
            ItDebug.assert(mountPart != null, "mountPart can not be null");
            if (mountPart == null)
            {
                return null;
            }

            // As with the mount part area, the value passes through FeetToMeter twice, but here it
            // is not rounded.
            Func<MountingPartData, double> getArea = (MountingPartData data) =>
            {
                return (data.Area.FeetToMeter()).FeetToMeter();
            };

            UxmlCutout result = this.GetGeometry<UxmlCutout>(mountPart.Contour);
            if (result == null)
            {
                return null;
            }

            // custom stuff
            result.Designation = mountPart.Name;
            result.Area = getArea(mountPart);

            return result;
        }

        /// <summary>
        /// Adds the shell's outer contour as one closed UXML contour; a null contour, or one that
        /// yields no geometry, makes the stage fail.
        /// </summary>
        private bool AddContours(UxmlSlabDatePart slabDatePart, List<ItGePoint3d> contour)
        {
            ItDebug.assert(contour != null, "contour can not be null");
            if (contour == null)
            {
                return false;
            }

            UxmlContour uxmlContour = this.GetGeometry<UxmlContour>(contour);
            if (uxmlContour == null)
            {
                return false;
            }

            slabDatePart.Contours.Add(uxmlContour);

            return true;
        }

        /// <summary>
        /// Turns a point list into a closed polygon of straight 2D lines. Each consecutive pair
        /// gives one line, and a final line runs from the last point back to the first, so n points
        /// give n lines. For example, corners A, B, C, D yield A-B, B-C, C-D and D-A. Z values are
        /// dropped, and fewer than two points or a null point returns null.
        /// </summary>
        private T GetGeometry<T>(List<ItGePoint3d> contour) where T : class, IUxmlObjectWithGeometry, new()
        {
            ItDebug.assert(contour != null, "contour can not be null");
            if (contour == null || contour.Count < 2)
            {
                return null;
            }

            T result = new T();

            ItGePoint3d prev = contour.First();
            foreach (ItGePoint3d point in contour.Skip(1))
            {
                UxmlGeometry geomItem = this.GetGeometryItem(prev, point);
                prev = point;

                if (geomItem == null)
                {
                    return null;
                }

                result.Segments.Add(geomItem);
            }

            UxmlGeometry geomItemLast = this.GetGeometryItem(prev, contour.First());
            result.Segments.Add(geomItemLast);

            return result;
        }

        /// <summary>
        /// Each segment is a straight line between the XY positions of the two points; arcs are
        /// never produced.
        /// </summary>
        private UxmlGeometry GetGeometryItem(ItGePoint3d prev, ItGePoint3d point)
        {
            ItDebug.assert(prev != null, "prev can not be null");
            ItDebug.assert(point != null, "point can not be null");
            if (prev == null || point == null)
            {
                return null;
            }

            UxmlLine2d line = new UxmlLine2d();
            line.Start = Get2dPoint(prev);
            line.End = Get2dPoint(point);

            if (line.Start == null || line.End == null)
            {
                return null;
            }

            return line;
        }

        private UxmlCoordsXY Get2dPoint(ItGePoint3d point)
        {
            ItDebug.assert(point != null, "prev can not be null");
            if (point == null)
            {
                return null;
            }

            // Feet are converted to metres and then to whole millimetres; a coordinate equal to
            // 1.2346 m becomes 1235.
            UxmlCoordsXY result = new UxmlCoordsXY();
            result.X = (int)Math.Round(point.x.FeetToMeter() * 1000.0);
            result.Y = (int)Math.Round(point.y.FeetToMeter() * 1000.0);

            return result;
        }

        /// <summary>
        /// Writes one layer for each entry that GetLayerData returns for the shell's parts. Null
        /// entries are skipped, while a layer whose unit weight is NaN fails the whole stage.
        /// </summary>
        private bool AddLayers(UxmlSlabDatePart slabDatePart, IElementData elementData, CamShellData.Shell shell, ReinfSorter reinfSorter)
        {
            ItDebug.assert(slabDatePart != null, "slabDatePart can not be null");
            ItDebug.assert(elementData != null, "elementData can not be null");
            ItDebug.assert(shell != null, "shell can not be null");
            ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
            if (slabDatePart == null || elementData == null || shell == null || reinfSorter == null)
            {
                return false;
            }

            List<LayerData> layers = GetLayerData(elementData, shell.Parts, reinfSorter);
            if (layers == null)
            {
                return false;
            }

            foreach (LayerData layerData in layers)
            {
                ItDebug.assert(layerData != null, "layer can not be null");
                if (layerData != null)
                {
                    // Add layer
                    UxmlLayer uxmlLayer = new UxmlLayer();
                    // Density is the material's unit weight for the part, rounded to three
                    // decimals. A NaN from GetLayerUnitWeight survives rounding and is caught just
                    // below.
                    uxmlLayer.Density = Math.Round(GetLayerUnitWeight(layerData.Material, layerData.Part.Id), 3);
                    if (double.IsNaN(uxmlLayer.Density))
                    {
                        return false;
                    }

                    uxmlLayer.Quality = layerData.MaterialName;
                    // Thickness is scaled by 1000 and rounded, so 0.07 becomes 70; volume keeps
                    // one decimal.
                    uxmlLayer.Thickness = (ushort)Math.Round(layerData.Thickness * 1000);
                    // The part type is narrowed to a byte before it becomes the layer type enum.
                    uxmlLayer.Type = (UxmlLayerType)(byte)layerData.PartType;
                    uxmlLayer.Volume = Math.Round(layerData.Volume, 1);
                    slabDatePart.Layers.Add(uxmlLayer);
                }
            }

            return true;
        }

        private uint GetShellThickness(CamShellData.Shell shell)
        {
            ItDebug.assert(shell != null, "shell can not be null");
            if (shell == null)
            {
                return 0;
            }

            ItGeBoundBlock3d allPartsExtent = GetPartsExtent(shell.Parts, shell.MatWcsToPaletteThisShell);
            double dThicknessFeet = Math.Abs(allPartsExtent.maxPoint.z - allPartsExtent.minPoint.z);
            uint result = (uint)Math.Round(dThicknessFeet.FeetToMeter() * 1000.0);

            return result;
        }

        /// <summary>
        /// Both outputs start at zero, so a null shell still leaves them defined.
        /// </summary>
        private void GetMaxDimensions(CamShellData.Shell shell, out ushort maxLength, out ushort maxWidth)
        {
            maxLength = 0;
            maxWidth = 0;
            ItDebug.assert(shell != null, "shell can not be null");
            if (shell == null)
            {
                return;
            }

            // The extent of all parts is measured in the shell's palette frame. X gives length and
            // Y gives width; for example, an X span equal to 2.5 m gives 2500.
            ItGeBoundBlock3d allPartsExtent = GetPartsExtent(shell.Parts, shell.MatWcsToPaletteThisShell);
            double dLengthFeet = Math.Abs(allPartsExtent.maxPoint.x - allPartsExtent.minPoint.x);
            double dWidthFeet = Math.Abs(allPartsExtent.maxPoint.y - allPartsExtent.minPoint.y);

            maxLength = (ushort)Math.Round(dLengthFeet.FeetToMeter() * 1000.0);
            maxWidth = (ushort)Math.Round(dWidthFeet.FeetToMeter() * 1000.0);
        }

        /// <summary>
        /// Unit weight and net volume come from the first part only, and Parts must not be empty
        /// because First throws on an empty list. The product of the per-cubic-foot unit weight and
        /// GetNetConcreteVolume's volume is rounded to eight decimals. Null arguments give NaN.
        /// </summary>
        private double GetWeight(IElementData elementData, CamShellData.Shell shell, ReinfSorter reinfSorter)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            ItDebug.assert(shell != null, "shell can not be null");
            ItDebug.assert(reinfSorter != null, "reinfSorter can not be null");
            if (elementData == null || shell == null || reinfSorter == null)
            {
                return double.NaN;
            }

            RevitElement<Part> part = shell.Parts.First();
            Material mat = part.material();
            double dUnitWeight = GetLayerUnitWeightInKgPerCubeFeet(mat, part.Id);
            double dVolume = GetNetConcreteVolume(part, reinfSorter);

            double result = Math.Round(dUnitWeight * dVolume, 8);

            return result;
        }

        /// <summary>
        /// The total area of the shell parts goes through FeetToMeter twice, once per dimension,
        /// and is rounded to eight decimals; null arguments give NaN.
        /// </summary>
        private double GetElementPartArea(IElementData elementData, List<RevitElement<Part>> shellParts)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            ItDebug.assert(shellParts != null, "shellParts can not be null");
            if (elementData == null || shellParts == null)
            {
                return double.NaN;
            }

            double fAreaFeet = GetTotalArea(elementData, shellParts);
            double dAreaFeet = Math.Round((fAreaFeet.FeetToMeter()).FeetToMeter(), 8);

            return dAreaFeet;
        }

        /// <summary>
        /// Serializes everything gathered by earlier ExportImpl calls. If nothing was exported
        /// since the last write, CurrentDocument is null and the result is false.
        /// </summary>
        public override bool WriteToFile(FileInfo outputFile)
        {
            ItDebug.assert(outputFile != null, "outputFile can not be null");
            if (outputFile == null)
            {
                return false;
            }

            return WriteDocument(this.CurrentDocument, outputFile);
        }

        /// <summary>
        /// Looks up the slab date for the element's assembly by UniqueId in the order and returns
        /// it unchanged if found. Otherwise it builds a new slab date from project and drawing
        /// data, appends it to the order and returns it.
        /// </summary>
        private UxmlSlabDate GetSlabDate(UxmlOrder order, IElementData elementData, CamProjectData projectData, ItGeMatrix3d translateToOrigin)
        {
            ItDebug.assert(order != null, "order can not be null");
            ItDebug.assert(elementData != null, "elementData can not be null");
            ItDebug.assert(projectData != null, "projectData can not be null");
            if (order == null || elementData == null || projectData == null)
            {
                return null;
            }

            AssemblyInstance assemblyInstance = elementData.AssemblyInstance;
            // SlabDates may be null on a fresh order; ?. turns that into a miss, and the list is
            // created further down before the new slab date is added.
            UxmlSlabDate result = order.SlabDates?.FirstOrDefault((UxmlSlabDate sd) => sd.ElementUid == assemblyInstance.UniqueId);
            if (result != null)
            {
                return result;
            }

            result = new UxmlSlabDate();
            result.ElementName = assemblyInstance.Name;
            result.ProductAddition = UxmlProductAdditionType.Unset;

            // A missing General or DrawingData section leaves these fields null instead of
            // throwing.
            result.Component = projectData.General?.Component;
            result.Storey = projectData.General?.Storey;
            result.DrawingNumber = projectData.General?.DrawingNumber;
            result.RevisionNumber = projectData.DrawingData?.Revision;
            string dateString = projectData.DrawingData?.Date;
            // A drawing date that is missing or not exactly dd.MM.yyyy, for example 05.03.2024,
            // leaves the date unset, so SCETCH_DATE is written empty; the debug mode always writes
            // DateTime.MinValue.
            if (!DbgModesContainer.Instance().CAMExportUseZeroDate)
            {
                DateTime parsedDate;
                if (DateTime.TryParseExact(dateString, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDate))
                {
                    result.SketchDate = parsedDate;
                }
            }
            else
            {
                result.SketchDate = DateTime.MinValue;
            }

            result.Creator = projectData.DrawingData?.Author;
            // Production, transport and pile fields get fixed default values; the project data
            // does not set them.
            result.ProductionFlags.Flags = UxmlProductionFlags.None;
            result.TransportPileNumber = 0;
            result.AssemblySequenceNumber = 0;
            result.PileLevel = 0;
            result.UnloadingType = UxmlUnloadingType.NoStatement;
            result.MeansOfTransport = UxmlMeansOfTransport.NotSet;
            // Element thickness comes from the assembly's local extents and the gap from the
            // element data, both as whole millimetres.
            result.ElementThickness = GetTotalThickness(elementData);
            result.GapWidth = GetDoubleWallGap(elementData);
            result.Angle = 0;

            // Three reference points are written in this order as project coordinates 1, 2 and 3:
            // the origin, then a point along Y, then a point along X.
            ProjectCoordinates projectCoordinates = GetProjectCoordinates(elementData, translateToOrigin);
            result.ProjectCoordinates1 = UxmlCoordsXYZ6.FromFeet(projectCoordinates.Origin);
            result.ProjectCoordinates2 = UxmlCoordsXYZ6.FromFeet(projectCoordinates.YPoint);
            result.ProjectCoordinates3 = UxmlCoordsXYZ6.FromFeet(projectCoordinates.XPoint);

            result.CoordinatesInPile = null;
            result.AngleInPile = 0;
            result.Printout.Clear();

            if (order.SlabDates == null)
            {
                order.SlabDates = new List<UxmlSlabDate>();
            }

            order.SlabDates.Add(result);

            return result;
        }

        private uint GetTotalThickness(IElementData elementData)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            if (elementData == null)
            {
                return 0;
            }

            ItGeBoundBlock3d box = elementData.AssemblyInstance.getLocalExtents();
            double dThickness = elementData.GetBoxThickness(box);
            uint result = (uint)Math.Round(dThickness.FeetToMeter() * 1000.0);

            return result;
        }

        private uint GetDoubleWallGap(IElementData elementData)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            if (elementData == null)
            {
                return 0;
            }

            double dGap = elementData.GetDoubleWallGap();
            uint result = (uint)Math.Round(dGap.FeetToMeter() * 1000.0);

            return result;
        }

        /// <summary>
        /// Collects the building extents, the span direction as X, the shifting direction as Y and
        /// the start point, and lets SetProjectCoordinates derive the three reference points from
        /// them.
        /// </summary>
        private ProjectCoordinates GetProjectCoordinates(IElementData elementData, ItGeMatrix3d translateToOrigin)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            if (elementData == null)
            {
                return null;
            }

            ItGeBoundBlock3d overallBuildingExtents = GetBuildingExtents(elementData.AssemblyInstance.Document);
            ItGeVector3d wcsXDirection = GetSpanDirectionWcs(elementData);
            ItGeVector3d wcsYDirection = GetShiftingDirectionWsc(elementData);
            ItGePoint3d wcsOrigin = GetStartPointWcs(elementData, translateToOrigin);

            ProjectCoordinates result = new ProjectCoordinates();
            SetProjectCoordinates(result, wcsOrigin, overallBuildingExtents, wcsXDirection, wcsYDirection);
            return result;
        }

        private ItGePoint3d GetStartPointWcs(IElementData elementData, ItGeMatrix3d translateToOrigin)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            if (elementData == null)
            {
                return null;
            }

            // The product is applied to the origin point. The origin is therefore carried first
            // through the inverse of the first shell's assembly-to-palette matrix, then through
            // the translation, then through the assembly's ecs.
            ItGeMatrix3d mat = elementData.AssemblyInstance.ecs() * translateToOrigin * elementData.MatAssemblyToPalette1stShell.inverse();
            ItGePoint3d result = mat * ItGePoint3d.kOrigin;

            return result;
        }

        private ItGeVector3d GetShiftingDirectionWsc(IElementData elementData)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            if (elementData == null)
            {
                return null;
            }

            // The direction is mapped with the inverse of the first shell's WCS-to-palette matrix,
            // so a vector in palette axes ends up in world axes. The same vector object is
            // returned after transformBy.
            ItGeMatrix3d matWcsToPalette_1 = elementData.MatWcsToPalette1stShell.inverse();
            ItGeVector3d result = elementData.GetShiftingDirection();
            result.transformBy(matWcsToPalette_1);

            return result;
        }

        private ItGeVector3d GetSpanDirectionWcs(IElementData elementData)
        {
            ItDebug.assert(elementData != null, "elementData can not be null");
            if (elementData == null)
            {
                return null;
            }

            // Same mapping as GetShiftingDirectionWsc, applied to the span direction.
            ItGeMatrix3d matWcsToPalette_1 = elementData.MatWcsToPalette1stShell.inverse();
            ItGeVector3d result = elementData.GetSpanDirection();
            result.transformBy(matWcsToPalette_1);

            return result;
        }

        private static UxmlOrder GetOrder(UxmlDocument document, CamProjectData projectData)
        {
            ItDebug.assert(document != null, "document can not be null");
            ItDebug.assert(projectData != null, "projectData can not be null");
            if (document == null || projectData == null)
            {
                return null;
            }

            string orderNumber = projectData.General?.OrderNumber;

            // A null or empty order number never matches an existing order, so each export without
            // a number gets its own new order in OrderList.
            if (!string.IsNullOrEmpty(orderNumber))
            {
                UxmlOrder existingOrder = document.OrderList.FirstOrDefault((UxmlOrder o) => o.OrderNumber == orderNumber);
                if (existingOrder != null)
                {
                    return existingOrder;
                }
            }

            UxmlOrder result = new UxmlOrder();
            result.OrderNumber = projectData.General?.OrderNumber;

            // Only non-empty description lines are kept, so Project holds between zero and four
            // lines.
            AddIfNotEmpty(result.Project, projectData.ProjectDescription?.Line1);
            AddIfNotEmpty(result.Project, projectData.ProjectDescription?.Line2);
            AddIfNotEmpty(result.Project, projectData.ProjectDescription?.Line3);
            AddIfNotEmpty(result.Project, projectData.ProjectDescription?.Line4);

            // Both addresses are always created, so they exist even when FillAddress leaves them
            // empty because the project data is missing.
            result.BuildingSite = new UxmlAddress();
            FillAddress(result.BuildingSite, projectData.BuildingSite);

            result.BuildingOwner = new UxmlAddress();
            FillAddress(result.BuildingOwner, projectData.BuildingOwner);

            return result;
        }

        private static void FillAddress(UxmlAddress uxmlAddress, CamProjectData.Address address)
        {
            ItDebug.assert(uxmlAddress != null, "uxmlAddress can not be null");
            ItDebug.assert(address != null, "address can not be null");
            if (uxmlAddress == null || address == null)
            {
                return;
            }

            // Place maps to City and ZipCode to PostCode.
            uxmlAddress.Name = address.Name;
            uxmlAddress.Street = address.Street;
            uxmlAddress.City = address.Place;
            uxmlAddress.PostCode = address.ZipCode;
        }

        private static void AddIfNotEmpty(List<string> list, string textline)
        {
            ItDebug.assert(list != null, "list can not be null");
            if (list == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(textline))
            {
                list.Add(textline);
            }
        }

        /// <summary>
        /// Writes the document with the shared serializer and clears CurrentDocument in the finally
        /// block, so the gathered data is dropped after every attempt. This happens after success,
        /// after a null argument, and when file creation or Serialize throws; in that last case the
        /// exception still reaches the caller.
        /// </summary>
        private bool WriteDocument(UxmlDocument uxmlDoc, FileInfo outputFile)
        {
            try
            {
                ItDebug.assert(uxmlDoc != null, "uxmlDoc can not be null");
                ItDebug.assert(outputFile != null, "outputFile can not be null");
                if (uxmlDoc == null || outputFile == null)
                {
                    return false;
                }

                // CreateText creates the file, or overwrites an existing one, as UTF-8 text; the
                // using block closes it before the finally clause runs.
                using (StreamWriter sw = outputFile.CreateText())
                {
                    serializer.Serialize(sw, uxmlDoc);
                    return true;
                }
            }
            finally
            {
                this.CurrentDocument = null;
            }
        }

        /// <summary>
        /// Creates the document on first use and stamps the header version; later calls return the
        /// same object until WriteDocument clears it.
        /// </summary>
        private UxmlDocument GetDocument()
        {
            if (this.CurrentDocument == null)
            {
                this.CurrentDocument = new UxmlDocument();

                UxmlDocumentData dataHeader = this.CurrentDocument.DocumentData;
                dataHeader.Version = Version.ToString("000", CultureInfo.InvariantCulture);
            }

            return this.CurrentDocument;
        }
    }
}
