/*
 * Cross-checks a Revit energy analysis model against a gbXML file exported from it and returns
 * mismatch messages instead of stopping at the first problem. The main method loads the XML and
 * reads its length unit. It then runs passes in a fixed order: gbXML surfaces and openings against
 * the model by name, model spaces against gbXML spaces, gbXML spaces back against the model, model
 * surfaces, and model openings. The space pass builds a map from Revit space id to gbXML space id,
 * which the later passes read, so it must run before them. The two helpers at the end compare
 * polyloop geometry point by point in the exported unit.
 */
using Autodesk.Revit.DB.Analysis;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB;
using static EnergyAnalysis.PropertyTests.MatchEamAndGbxml;
using Newtonsoft.Json.Linq;
using ElementId = Autodesk.Revit.DB.ElementId;
using System.Security.Policy;
using PropertyTesting;

namespace EnergyAnalysis.PropertyTests
{
    /// <summary>
    /// Holds only static checks and keeps no state between calls; all bookkeeping lives in locals
    /// of the main method.
    /// </summary>
    class MatchEamAndGbxmlStrict
    {

        /// <summary>
        /// Returns each problem found as a readable string, and an empty result means every checked
        /// property agreed. Per-item problems are collected, but errors outside the try blocks
        /// still leave the method: a load failure, a missing required attribute, or a lookup in the
        /// space and opening passes.
        /// </summary>
        public static IEnumerable<string> EamMatchesgbxmlStrict(Document revitDoc,
                    EnergyAnalysisDetailModel energyModel, string fileName)
        {
            // Collects messages from every pass and from the helper checks, in the order they are
            // found.
            List<string> failMessages = new List<string>();

            XmlDocument gbxmlDoc = new XmlDocument();
            // Reads the whole file into memory; an unreadable path or malformed XML throws here,
            // before any check runs.
            gbxmlDoc.Load(fileName);
            XmlNode root = gbxmlDoc.DocumentElement;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(gbxmlDoc.NameTable);
            // gbXML elements live in this namespace, so every XPath below uses the gb prefix;
            // without this mapping the unprefixed names would match nothing.
            nsmgr.AddNamespace("gb", "http://www.gbxml.org/schema");

            // An exact, case-sensitive comparison with Feet. When true, area, volume, width and
            // height are compared to the model values directly, with no conversion, because Revit
            // keeps lengths internally in feet, and polyloops are converted to feet. With any
            // other unit those size checks are skipped and polyloops are converted to meters.
            bool exportedFeet = root.SelectSingleNode("//gb:gbXML", nsmgr).Attributes["lengthUnit"].Value == "Feet";

            // Maps each matched Revit space to the id attribute of its single gbXML Space. The
            // space pass fills it; the reverse space check and the AdjacentSpaceId checks on
            // surfaces read it.
            Dictionary<ElementId, string> _space_to_id = new Dictionary<ElementId, string>();
            // Holds pairs of Revit schedule id and gbXML schedule id already compared, so a
            // schedule shared by many spaces is checked only once. People, light and equipment
            // schedules share this set, and its size caps schedule comparisons at five pairs.
            HashSet<(ElementId, string)> usedGbxmlSchedules = new HashSet<(ElementId, string)>();

            // Forward pass: each named gbXML Surface must correspond to exactly one model surface
            // with the same name.
            foreach (XmlNode surfaceNode in root.SelectNodes("//gb:Surface", nsmgr))
            {
                XmlNode surfaceNameNode = surfaceNode.SelectSingleNode("gb:Name", nsmgr);
                if (surfaceNameNode != null)
                {
                    string surfaceName = surfaceNameNode.InnerText;
                    // The count must be exactly one, so no match and two matches both fail. For
                    // example, if two model surfaces share a name, the gbXML surface with that
                    // name is reported.
                    if (energyModel.GetAnalyticalSurfaces().Where(surface => surfaceName == surface.SurfaceName).Count() != 1)
                    {
                        failMessages.Add($" gbxml surface missing(or duplicated) from EAM: {PropertyTestLibrary.NodeInfo(surfaceNode as XmlElement)} {surfaceName}");
                    }
                }
                else
                {
                    failMessages.Add($" unnamed gbxml surface, so correspondence to EAM cannot be established: {PropertyTestLibrary.NodeInfo(surfaceNode as XmlElement)}");
                }
            }
            // Openings follow the same rule: each gbXML opening name needs exactly one model
            // opening.
            foreach (XmlNode openingNode in root.SelectNodes("//gb:Opening", nsmgr))
            {
                XmlNode openingNameNode = openingNode.SelectSingleNode("gb:Name", nsmgr);
                if (openingNameNode != null)
                {
                    string openingName = openingNameNode.InnerText;
                    if (energyModel.GetAnalyticalOpenings().Where(opening => openingName == opening.OpeningName).Count() != 1)
                    {
                        failMessages.Add($" gbxml opening missing(or duplicated) from EAM: {openingName}");
                    }
                }
                else
                {
                    failMessages.Add($" unnamed gbxml opening, so correspondence to EAM cannot be established: {PropertyTestLibrary.NodeInfo(openingNode as XmlElement)}");
                }
            }

            // Space pass: finds each model space's gbXML Space by composed name and records its
            // id. It then checks sizes, CAD object id, zone, zone equipment with its systems, and
            // schedules.
            foreach (EnergyAnalysisSpace space in energyModel.GetAnalyticalSpaces())
            {

                // Spaces are looked up by their composed name, which is spliced into the XPath
                // as a quoted string literal.
                XmlNodeList spaceNodes = root.SelectNodes($"//gb:Space/gb:Name[text() ={MatchEamAndGbxml.XPathLiteral(space.ComposedName)}]", nsmgr);
                // A space with no match or with several matches is reported and skipped, so it
                // never enters the id map; a later surface lookup for it throws and is reported by
                // that pass's catch.
                if (spaceNodes.Count == 0)
                {
                    failMessages.Add($" space not in gbxml: {PropertyTestLibrary.SpaceInfo(space)}");
                    continue;
                }
                if (spaceNodes.Count > 1)
                {
                    failMessages.Add($" space appears too many times in gbxml {spaceNodes.Count}: {PropertyTestLibrary.SpaceInfo(space)}");
                    continue;
                }
                // The XPath selects the Name child, so its parent is the Space element itself.
                XmlNode spaceNode = spaceNodes[0].ParentNode;
                // This pass has no try, so a Space without an id attribute makes Value on a null
                // attribute throw out of the whole method.
                _space_to_id[space.Id] = spaceNode.Attributes["id"].Value;

                if (exportedFeet)
                {
                    // Parsing with the invariant culture makes the dot the decimal separator,
                    // whatever the machine's locale.
                    double gbxmlSpaceArea = double.Parse(spaceNode.SelectSingleNode("gb:Area", nsmgr).InnerText, CultureInfo.InvariantCulture);
                    if (!PropertyTestLibrary.aproxEq(space.Area, gbxmlSpaceArea))
                    {
                        failMessages.Add($" mismatched space.Area {space.Area}!={gbxmlSpaceArea} : {PropertyTestLibrary.SpaceInfo(space)}");
                    }
                    double gbxmlSpaceVolume = double.Parse(spaceNode.SelectSingleNode("gb:Volume", nsmgr).InnerText, CultureInfo.InvariantCulture);
                    if (!PropertyTestLibrary.aproxEq(space.Volume, gbxmlSpaceVolume))
                    {
                        failMessages.Add($" mismatched space.Volume {space.Volume}!={gbxmlSpaceVolume} : {PropertyTestLibrary.SpaceInfo(space)}");
                    }
                }

                // Compares the space's Revit element id, written as a decimal string, with what
                // the gbXML Space node carries.
                failMessages.AddRange(CheckCADObjectId(nsmgr, space.Id.Value.ToString(), spaceNode, PropertyTestLibrary.SpaceInfo(space)));
                {

                    // The space's zone comes from a built-in parameter; if the id does not resolve
                    // to an EnergyAnalysisZone, the zone checks are skipped.
                    ElementId eamZoneEleId = ((Element)space).get_Parameter(BuiltInParameter.ANALYTICAL_SPACE_REFERENCE_ZONE).AsElementId();
                    Element eamZoneEle = revitDoc.GetElement(eamZoneEleId);
                    if (eamZoneEle is EnergyAnalysisZone eamZone)
                    {
                        // The gbXML Space refers to its Zone through zoneIdRef; the zone's name
                        // and CAD object id are then compared with the model zone.
                        string gbxmlZoneId = spaceNode.Attributes["zoneIdRef"].Value;
                        XmlNode zone = root.SelectSingleNode($"//gb:Zone[@id ='{gbxmlZoneId}']", nsmgr);
                        string gbxmlZoneName = zone.SelectSingleNode("gb:Name", nsmgr).InnerText;
                        // A null model zone name skips only the name comparison; the CAD object id
                        // check below still runs.
                        if (eamZone.Name != null && eamZone.Name != gbxmlZoneName)
                        {
                            failMessages.Add($" mismatching Zone name {eamZone.Name} != {gbxmlZoneName}: //Zone[@id ='{gbxmlZoneId}']");
                        }
                        failMessages.AddRange(CheckCADObjectId(nsmgr, eamZone.Id.Value.ToString(), zone, $"//Zone[@id ='{gbxmlZoneId}']"));
                    }

                    // Equipment is compared only for spaces that have some. The gbXML Zone's
                    // ZoneHVACEquipmentId children are resolved to their ZoneHVACEquipment
                    // elements.
                    if (space.GetConnectedZoneEquipment().Any())
                    {
                        string gbxmlZoneId = spaceNode.Attributes["zoneIdRef"].Value;
                        XmlNode zone = root.SelectSingleNode($"//gb:Zone[@id ='{gbxmlZoneId}']", nsmgr);
                        XmlNodeList zoneHVACEquipmentIds = zone.SelectNodes("gb:ZoneHVACEquipmentId", nsmgr);
                        // This sequence is lazy: the XPath lookups run again at each ToList below,
                        // once per equipment for matching and again when listing names in a
                        // message.
                        IEnumerable<XmlNode> zoneHVACEquipments = zoneHVACEquipmentIds.Cast<XmlNode>().Select(zoneHVACEquipmentId => root.SelectSingleNode($"//gb:ZoneHVACEquipment[@id ='{zoneHVACEquipmentId.Attributes["zoneHVACEquipmentIdRef"].Value}']", nsmgr));

                        foreach (ElementId zoneEquipmentId in space.GetConnectedZoneEquipment())
                        {
                            Element zoneEquipment = revitDoc.GetElement(zoneEquipmentId);
                            if (zoneEquipment is ZoneEquipment equitment)
                            {
                                // Matching is by name prefix, not by equality, so a gbXML name
                                // that is the Revit name followed by more text counts. Each
                                // equipment needs exactly one match; zero matches and several
                                // matches produce different messages.
                                IEnumerable<XmlNode> matchingEquipment = zoneHVACEquipments.ToList().Where(zoneHVACEquipment => zoneHVACEquipment.SelectSingleNode("gb:Name", nsmgr).InnerText.StartsWith(equitment.Name));
                                if (matchingEquipment.Count() == 0)
                                {
                                    failMessages.Add($"no zone equitment found with Name prefix {equitment.Name} in {string.Join(", ", zoneHVACEquipments.ToList().Select(zoneHVACEquipment => zoneHVACEquipment.SelectSingleNode("gb:Name", nsmgr).InnerText))} : {PropertyTestLibrary.SpaceInfo(space)}");

                                }
                                else if (matchingEquipment.Count() > 1)
                                {
                                    failMessages.Add($"too many attached zone equitment found with Name prefix {equitment.Name} should be at most 1 per space : {PropertyTestLibrary.SpaceInfo(space)}");
                                }
                                else
                                {
                                    // With a single match, the equipment's air system and its
                                    // chilled, condenser and hot water loops are each found in
                                    // gbXML by name and their CAD object ids are checked. An id
                                    // that does not resolve to an MEPAnalyticalSystem is skipped.
                                    MEPAnalyticalSystem analyticalAirSystem = revitDoc.GetElement(equitment.GetZoneEquipmentData().AirSystemId) as MEPAnalyticalSystem;
                                    if (analyticalAirSystem != null)
                                    {
                                        try
                                        {
                                            // SelectSingleNode returns null when no AirSystem has
                                            // this name, and reading ParentNode then throws. The
                                            // catch turns that into a message, so the loops below
                                            // are still checked.
                                            XmlNode airSystem = root.SelectSingleNode($"//gb:AirSystem/gb:Name[text() ='{analyticalAirSystem.Name}']", nsmgr).ParentNode;
                                            failMessages.AddRange(CheckCADObjectId(nsmgr, analyticalAirSystem.Id.Value.ToString(), airSystem, PropertyTestLibrary.SpaceInfo(space)));
                                        }
                                        catch (Exception e)
                                        {
                                            failMessages.Add($"trouble with airSystem {e.Message}, {e.StackTrace}: {analyticalAirSystem.Name}");
                                        }
                                    }

                                    // The chilled, condenser and hot water loops are all looked up
                                    // among HydronicLoop elements, each in its own try.
                                    MEPAnalyticalSystem chilledWaterLoop = revitDoc.GetElement(equitment.GetZoneEquipmentData().ChilledWaterLoopId) as MEPAnalyticalSystem;
                                    if (chilledWaterLoop != null)
                                    {
                                        try
                                        {
                                            XmlNode hydronicLoop = root.SelectSingleNode($"//gb:HydronicLoop/gb:Name[text() ='{chilledWaterLoop.Name}']", nsmgr).ParentNode;
                                            failMessages.AddRange(CheckCADObjectId(nsmgr, chilledWaterLoop.Id.Value.ToString(), hydronicLoop, PropertyTestLibrary.SpaceInfo(space)));
                                        }
                                        catch (Exception e)
                                        {
                                            failMessages.Add($"trouble with chilledWaterLoop {e.Message}, {e.StackTrace}: {chilledWaterLoop.Name}");
                                        }
                                    }
                                    MEPAnalyticalSystem condenserWaterLoop = revitDoc.GetElement(equitment.GetZoneEquipmentData().CondenserWaterLoopId) as MEPAnalyticalSystem;
                                    if (condenserWaterLoop != null)
                                    {
                                        try
                                        {
                                            XmlNode hydronicLoop = root.SelectSingleNode($"//gb:HydronicLoop/gb:Name[text() ='{condenserWaterLoop.Name}']", nsmgr).ParentNode;
                                            failMessages.AddRange(CheckCADObjectId(nsmgr, condenserWaterLoop.Id.Value.ToString(), hydronicLoop, PropertyTestLibrary.SpaceInfo(space)));
                                        }
                                        catch (Exception e)
                                        {
                                            failMessages.Add($"trouble with condenserWaterLoop {e.Message}, {e.StackTrace}: {condenserWaterLoop.Name}");
                                        }
                                    }
                                    MEPAnalyticalSystem hotWaterLoop = revitDoc.GetElement(equitment.GetZoneEquipmentData().HotWaterLoopId) as MEPAnalyticalSystem;
                                    if (hotWaterLoop != null)
                                    {
                                        try
                                        {
                                            XmlNode hydronicLoop = root.SelectSingleNode($"//gb:HydronicLoop/gb:Name[text() ='{hotWaterLoop.Name}']", nsmgr).ParentNode;

                                            failMessages.AddRange(CheckCADObjectId(nsmgr, hotWaterLoop.Id.Value.ToString(), hydronicLoop, PropertyTestLibrary.SpaceInfo(space)));
                                        }
                                        catch (Exception e)
                                        {
                                            failMessages.Add($"trouble with hotWaterLoop {e.Message}, {e.StackTrace}: {hotWaterLoop.Name}");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A connected id that is not a ZoneEquipment element is reported
                                // rather than passed over.
                                failMessages.Add($"unexpected type listed should be Autodesk.Revit.DB.Mechanical.ZoneEquipment? : {PropertyTestLibrary.SpaceInfo(space)}");
                            }
                        }
                    }

                    {
                        // Schedule checks go through the space's HVAC load type. Each of its three
                        // schedule anchor parameters is paired with the matching schedule
                        // reference attribute on the gbXML Space.
                        ElementId hvacLoadTypeId = space.GetHVACLoadType();
                        Element eamHvac = revitDoc.GetElement(hvacLoadTypeId);
                        if (eamHvac is HVACLoadType eamHvacLoadType)
                        {
                            {
                                ElementId scheduleIdByAnchor = eamHvacLoadType.get_Parameter(BuiltInParameter.ANALYTICAL_SPACE_SCHEDULE_ANCHOR).AsElementId();
                                if (revitDoc.GetElement(scheduleIdByAnchor) is BuildingOperatingYearSchedule eamYear)
                                {
                                    string gbxmlPeopleScheduleId = spaceNode.Attributes["peopleScheduleIdRef"].Value;
                                    // Compares only a pair not seen before, and only while fewer
                                    // than five pairs are recorded. For example, with 40 spaces
                                    // sharing one people pair and one light pair, two comparisons
                                    // run in total; once five distinct pairs exist, no further
                                    // schedules are compared.
                                    if (!usedGbxmlSchedules.Contains((scheduleIdByAnchor, gbxmlPeopleScheduleId)) && usedGbxmlSchedules.Count < 5)
                                    {
                                        XmlNode schedule = root.SelectSingleNode($"//gb:Schedule[@id ='{gbxmlPeopleScheduleId}']", nsmgr);
                                        failMessages.AddRange(EamYearScheduleMatchesGbxml(revitDoc, nsmgr, root, eamYear, schedule));
                                        usedGbxmlSchedules.Add((scheduleIdByAnchor, gbxmlPeopleScheduleId));
                                    }
                                }
                            }

                            {
                                // The light schedule follows the same rule and shares the same set
                                // and limit.
                                ElementId scheduleIdByAnchor = eamHvacLoadType.get_Parameter(BuiltInParameter.ANALYTICAL_SPACE_LIGHT_SCHEDULE_ANCHOR).AsElementId();
                                if (revitDoc.GetElement(scheduleIdByAnchor) is BuildingOperatingYearSchedule eamYear)
                                {
                                    string gbxmlLightScheduleId = spaceNode.Attributes["lightScheduleIdRef"].Value;
                                    if (!usedGbxmlSchedules.Contains((scheduleIdByAnchor, gbxmlLightScheduleId)) && usedGbxmlSchedules.Count < 5)
                                    {
                                        XmlNode schedule = root.SelectSingleNode($"//gb:Schedule[@id ='{gbxmlLightScheduleId}']", nsmgr);
                                        failMessages.AddRange(EamYearScheduleMatchesGbxml(revitDoc, nsmgr, root, eamYear, schedule));
                                        usedGbxmlSchedules.Add((scheduleIdByAnchor, gbxmlLightScheduleId));
                                    }
                                }
                            }

                            {
                                // The equipment schedule also shares the set and the five-pair
                                // limit.
                                ElementId scheduleIdByAnchor = eamHvacLoadType.get_Parameter(BuiltInParameter.ANALYTICAL_SPACE_EQUIPMENT_SCHEDULE_ANCHOR).AsElementId();
                                if (revitDoc.GetElement(scheduleIdByAnchor) is BuildingOperatingYearSchedule eamYear)
                                {
                                    string gbxmlEquipmentScheduleIdRef = spaceNode.Attributes["equipmentScheduleIdRef"].Value;
                                    if (!usedGbxmlSchedules.Contains((scheduleIdByAnchor, gbxmlEquipmentScheduleIdRef)) && usedGbxmlSchedules.Count < 5)
                                    {
                                        XmlNode schedule = root.SelectSingleNode($"//gb:Schedule[@id ='{gbxmlEquipmentScheduleIdRef}']", nsmgr);
                                        failMessages.AddRange(EamYearScheduleMatchesGbxml(revitDoc, nsmgr, root, eamYear, schedule));
                                        usedGbxmlSchedules.Add((scheduleIdByAnchor, gbxmlEquipmentScheduleIdRef));
                                    }
                                }
                            }
                        }
                    }
                }
            }



            // Reverse pass: every gbXML Space id must be among the values recorded for matched
            // model spaces. ContainsValue scans the map linearly.
            foreach (XmlNode space in root.SelectNodes("//gb:Space", nsmgr))
            {
                if (!_space_to_id.ContainsValue(space.Attributes["id"].Value))
                {
                    failMessages.Add($" gbxml space missing from EAM: {PropertyTestLibrary.NodeInfo(space as XmlElement)}");
                    continue;
                }
            }


            // Surface pass: each model surface is checked inside one try. Any exception, such as a
            // missing node or a space absent from the id map, becomes one message, and the loop
            // goes on to the next surface.
            foreach (EnergyAnalysisSurface surface in energyModel.GetAnalyticalSurfaces())
            {
                try
                {
                    string surfaceName = surface.SurfaceName;
                    // Looks up the name by text equality and takes the first match; duplicate
                    // names were already reported by the forward pass.
                    XmlNode surfaceNode = root.SelectSingleNode($"//gb:Surface/gb:Name[text() ='{surfaceName}']", nsmgr);
                    if (surfaceNode == null)
                    {
                        failMessages.Add($" surface not in gbxml: {PropertyTestLibrary.SurfaceInfo(surface)}");
                        continue;
                    }

                    XmlNode surfaceElement = surfaceNode.ParentNode;
                    // The enum name is compared as text with the surfaceType attribute, and a
                    // model UndergroundWall exported as Air is accepted.
                    if (surface.Type.ToString() != surfaceElement.Attributes["surfaceType"].Value)
                    {
                        if (!(surface.Type == gbXMLSurfaceType.UndergroundWall && "Air" == surfaceElement.Attributes["surfaceType"].Value))
                        {
                            failMessages.Add($" different surfaceType, {surfaceElement.Attributes["surfaceType"].Value} != {surface.Type}: {PropertyTestLibrary.SurfaceInfo(surface)}");
                        }
                    }
                    // The surface's own space and its adjacent space must each appear among the
                    // surface's AdjacentSpaceId references, using the gbXML ids taken from the
                    // space map.
                    if (surface.GetAnalyticalSpace() != null && surfaceElement.SelectNodes($"gb:AdjacentSpaceId[@spaceIdRef ='{_space_to_id[((Element)surface.GetAnalyticalSpace()).Id]}']", nsmgr).Count == 0)
                    {
                        failMessages.Add($" missing adjacent space GetAnalyticalSpace(), {surface.GetAnalyticalSpace().ComposedName}, should have //AdjacentSpaceId@spaceIdRef={_space_to_id[((Element)surface.GetAnalyticalSpace()).Id]}: {PropertyTestLibrary.SurfaceInfo(surface)}");
                    }
                    if (surface.GetAdjacentAnalyticalSpace() != null && surfaceElement.SelectNodes($"gb:AdjacentSpaceId[@spaceIdRef ='{_space_to_id[((Element)surface.GetAdjacentAnalyticalSpace()).Id]}']", nsmgr).Count == 0)
                    {
                        failMessages.Add($" missing adjacent space GetAdjacentAnalyticalSpace(), {surface.GetAdjacentAnalyticalSpace().ComposedName}, should have //AdjacentSpaceId@spaceIdRef={_space_to_id[((Element)surface.GetAdjacentAnalyticalSpace()).Id]}: {PropertyTestLibrary.SurfaceInfo(surface)}");
                    }

                    failMessages.AddRange(CheckCADObjectId(nsmgr, surface.Id.Value.ToString(), surfaceElement, PropertyTestLibrary.SurfaceInfo(surface)));
                    // The gbXML Construction is found through the surface's constructionIdRef and
                    // compared with the model surface's construction.
                    XmlNode constructionElement = root.SelectSingleNode($"//gb:Construction[@id ='{surfaceElement.Attributes["constructionIdRef"].Value}']", nsmgr);
                    failMessages.AddRange(EamConstructionMatchesGbxml(revitDoc, nsmgr, root, surface.GetConstruction(), constructionElement));
                    try
                    {
                        // Azimuth and Tilt are read from RectangularGeometry. A missing node or a
                        // bad number is caught here, so the remaining checks on this surface still
                        // run.
                        double gbAzimuth = double.Parse(surfaceElement.SelectSingleNode("gb:RectangularGeometry/gb:Azimuth", nsmgr).InnerText, CultureInfo.InvariantCulture);
                        // The model value is in radians and the gbXML value in degrees. For
                        // example, an azimuth of π/2 becomes π/2 × 180 / π = 90.
                        if (!PropertyTestLibrary.aproxEq(surface.Azimuth * 180 / Math.PI, gbAzimuth))
                        {
                            failMessages.Add($" mismatched Azimuth {surface.Azimuth}!={gbAzimuth}: {PropertyTestLibrary.SurfaceInfo(surface)}");
                        }
                    }
                    catch (Exception e)
                    {
                        failMessages.Add($" couldn't check Azimuth {e.Message} : {PropertyTestLibrary.SurfaceInfo(surface)}");
                    }
                    try
                    {
                        double gbTilt = double.Parse(surfaceElement.SelectSingleNode("gb:RectangularGeometry/gb:Tilt", nsmgr).InnerText, CultureInfo.InvariantCulture);
                        if (!PropertyTestLibrary.aproxEq(surface.Tilt * 180 / Math.PI, gbTilt))
                        {
                            failMessages.Add($" mismatched Tilt {surface.Tilt}!={gbTilt}: {PropertyTestLibrary.SurfaceInfo(surface)}");
                        }
                    }
                    catch (Exception e)
                    {
                        failMessages.Add($" couldn't check Tilt {e.Message} : {PropertyTestLibrary.SurfaceInfo(surface)}");
                    }
                    // Width and height are compared only when the file is in feet, the same unit
                    // as the model values.
                    if (exportedFeet)
                    {
                        try
                        {
                            double gbWidth = double.Parse(surfaceElement.SelectSingleNode("gb:RectangularGeometry/gb:Width", nsmgr).InnerText, CultureInfo.InvariantCulture);
                            if (!PropertyTestLibrary.aproxEq(surface.Width, gbWidth))
                            {
                                failMessages.Add($" mismatched surface.Width {surface.Width}!= {gbWidth}: {PropertyTestLibrary.SurfaceInfo(surface)}");
                            }
                        }
                        catch (Exception e)
                        {
                            failMessages.Add($" couldn't check Width {e.Message} : {PropertyTestLibrary.SurfaceInfo(surface)}");
                        }
                        try
                        {
                            double gbHeight = double.Parse(surfaceElement.SelectSingleNode("gb:RectangularGeometry/gb:Height", nsmgr).InnerText, CultureInfo.InvariantCulture);
                            if (!PropertyTestLibrary.aproxEq(surface.Height, gbHeight))
                            {
                                failMessages.Add($" mismatched surface.Height {surface.Height}!= {gbHeight}: {PropertyTestLibrary.SurfaceInfo(surface)}");
                            }
                        }
                        catch (Exception e)
                        {
                            failMessages.Add($" couldn't check Height {e.Message} : {PropertyTestLibrary.SurfaceInfo(surface)}");
                        }
                    }
                    // Each model opening on this surface must appear exactly once among the
                    // surface's own Opening children.
                    foreach (EnergyAnalysisOpening _ in surface.GetAnalyticalOpenings())
                    {
                        // Searches only children of this surface element, so a same-named opening
                        // under another surface does not count.
                        if (surfaceElement.SelectNodes($"gb:Opening/gb:Name[text() ='{_.OpeningName}']", nsmgr).Count != 1)
                        {
                            failMessages.Add($" surface missing opening {_.OpeningName}: {PropertyTestLibrary.SurfaceInfo(surface)}");
                        }
                    }
                    // Each model polyloop is checked against the first PolyLoop under
                    // PlanarGeometry; any unit other than feet selects metric conversion.
                    failMessages.AddRange(CheckPolyloops(surface.GetPolyloops(), revitDoc,
                      exportedFeet ? DisplayUnit.IMPERIAL : DisplayUnit.METRIC,
                      nsmgr, surfaceElement.SelectSingleNode("gb:PlanarGeometry/gb:PolyLoop", nsmgr),
                      $"surface.GetPolyloops() {PropertyTestLibrary.SurfaceInfo(surface)}"));
                }
                catch (Exception e)
                {
                    failMessages.Add($"trouble inspecting surface {e.Message}, {e.StackTrace}: {PropertyTestLibrary.SurfaceInfo(surface)}");
                }
            }


            // Opening pass: mirrors the surface pass, but without an enclosing try, so exceptions
            // from its lookups leave the method.
            foreach (EnergyAnalysisOpening opening in energyModel.GetAnalyticalOpenings())
            {

                // Uses the first gbXML Opening with this name anywhere in the file, not only under
                // the opening's own surface.
                XmlNode openingNode = root.SelectSingleNode($"//gb:Opening/gb:Name[text() ='{opening.OpeningName}']", nsmgr);
                if (openingNode == null)
                {
                    failMessages.Add($" GetAnalyticalOpenings() contains opening not in gbxml: {opening.OpeningName}");
                    continue;
                }
                XmlNode openingElement = openingNode.ParentNode;
                // A model NonSlidingDoor exported as Air is accepted as a type match.
                if (opening.Type.ToString() != openingElement.Attributes["openingType"].Value)
                {
                    if (!(opening.Type == gbXMLOpeningType.NonSlidingDoor && "Air" == openingElement.Attributes["openingType"].Value))
                    {
                        failMessages.Add($" different openingType, {openingElement.Attributes["openingType"].Value} != {opening.Type}: {opening.OpeningName}");
                    }
                }

                failMessages.AddRange(CheckCADObjectId(nsmgr, opening.Id.Value.ToString(), openingElement, opening.OpeningName));

                // Construction and window type are compared only when the model opening has them.
                if (opening.GetConstruction() != null)
                {
                    XmlNode constructionElement = root.SelectSingleNode($"//gb:Construction[@id ='{openingElement.Attributes["constructionIdRef"].Value}']", nsmgr);
                    failMessages.AddRange(EamConstructionMatchesGbxml(revitDoc, nsmgr, root, opening.GetConstruction(), constructionElement));
                }
                if (opening.GetWindowType() != null)
                {
                    XmlNode windowTypeElement = root.SelectSingleNode($"//gb:WindowType[@id ='{openingElement.Attributes["windowTypeIdRef"].Value}']", nsmgr);
                    // The window type is found through windowTypeIdRef and its Name is compared
                    // exactly.
                    if (opening.GetWindowType().WindowTypeName != windowTypeElement.SelectSingleNode("gb:Name", nsmgr).InnerText)
                    {
                        failMessages.Add($" mismatched GetWindowType().WindowTypeName: {opening.GetWindowType().WindowTypeName}, {opening.OpeningName}");
                    }
                    // A NaN transmittance means the model has no value to compare, so the gbXML
                    // value is not parsed.
                    if (!double.IsNaN(opening.GetWindowType().Transmittance))
                    {
                        double gbTransmittance = double.Parse(windowTypeElement.SelectSingleNode("gb:Transmittance", nsmgr).InnerText, CultureInfo.InvariantCulture);
                        if (!PropertyTestLibrary.aproxEq(opening.GetWindowType().Transmittance, gbTransmittance))
                        {
                            failMessages.Add($" mismatching Transmittance {opening.GetWindowType().Transmittance} != {gbTransmittance} : {opening.GetWindowType().WindowTypeName}");
                        }
                    }
                }
                // The size checks again apply only when the file is in feet.
                if (exportedFeet)
                {
                    try
                    {
                        double gbWidth = double.Parse(openingElement.SelectSingleNode("gb:RectangularGeometry/gb:Width", nsmgr).InnerText, CultureInfo.InvariantCulture);
                        if (!PropertyTestLibrary.aproxEq(opening.Width, gbWidth))
                        {
                            failMessages.Add($" mismatched opening.Width {opening.Width}!= {gbWidth}: {opening.OpeningName}");
                        }
                    }
                    catch (Exception e)
                    {
                        failMessages.Add($" couldn't check opening.Width {e.Message} : {opening.OpeningName}");
                    }
                    try
                    {
                        double gbHeight = double.Parse(openingElement.SelectSingleNode("gb:RectangularGeometry/gb:Height", nsmgr).InnerText, CultureInfo.InvariantCulture);
                        if (!PropertyTestLibrary.aproxEq(opening.Height, gbHeight))
                        {
                            failMessages.Add($" mismatched opening.Height {opening.Height}!= {gbHeight}:{opening.OpeningName}");
                        }
                    }
                    catch (Exception e)
                    {
                        failMessages.Add($" couldn't check opening.Height {e.Message} :{opening.OpeningName}");
                    }
                }
            }
            // Messages come out grouped by pass, in the order the passes ran.
            return failMessages;
        }

        /// <summary>
        /// Runs CheckPolyloop for each model loop against the same gbXML PolyLoop node and joins
        /// the messages. An empty list of loops yields no messages.
        /// </summary>
        public static IEnumerable<string> CheckPolyloops(IList<Polyloop> polyLoops, Document revitDoc, DisplayUnit exportedUnit, XmlNamespaceManager nsmgr, XmlNode xmlPolyLoop, string info)
        {
            List<string> failMessages = new List<string>();
            foreach (Polyloop polyLoop in polyLoops)
            {
                failMessages.AddRange(CheckPolyloop(polyLoop, revitDoc, exportedUnit, nsmgr, xmlPolyLoop, info));
            }
            return failMessages;
        }

        /// <summary>
        /// Checks that each point of the model loop has some gbXML CartesianPoint within tolerance
        /// on all three axes. Point order, direction and extra gbXML points are not checked, and
        /// the loop is one-directional.
        /// </summary>
        public static IEnumerable<string> CheckPolyloop(Polyloop polyLoop, Document revitDoc, DisplayUnit exportedUnit, XmlNamespaceManager nsmgr, XmlNode xmlPolyLoop, string info)
        {
            List<string> failMessages = new List<string>();
            foreach (XYZ revitPoint in polyLoop.GetPoints())
            {
                // The inverse of the active project location's transform maps the point from
                // Revit's internal coordinates into the project's shared coordinates before the
                // comparison.
                XYZ p = revitDoc.ActiveProjectLocation.GetTransform().Inverse.OfPoint(revitPoint);
                // Converts from Revit's internal feet. For example, an internal X of 10 becomes
                // 3.048 in meters, or stays 10 in feet.
                ForgeTypeId forgeTypeId = exportedUnit == DisplayUnit.METRIC ? UnitTypeId.Meters : UnitTypeId.Feet;
                double gbX = UnitUtils.ConvertFromInternalUnits(p.X, forgeTypeId);
                double gbY = UnitUtils.ConvertFromInternalUnits(p.Y, forgeTypeId);
                double gbZ = UnitUtils.ConvertFromInternalUnits(p.Z, forgeTypeId);
                bool match = false;
                // A linear search that stops at the first matching point.
                foreach (XmlNode cartesianPoint in xmlPolyLoop.SelectNodes("gb:CartesianPoint", nsmgr))
                {
                    // The first three Coordinate children are read as X, Y and Z, in that order.
                    XmlNodeList gbPoint = cartesianPoint.SelectNodes("gb:Coordinate", nsmgr);
                    if (PropertyTestLibrary.aproxEq(gbX, double.Parse(gbPoint[0].InnerText, CultureInfo.InvariantCulture))
                        && PropertyTestLibrary.aproxEq(gbY, double.Parse(gbPoint[1].InnerText, CultureInfo.InvariantCulture))
                        && PropertyTestLibrary.aproxEq(gbZ, double.Parse(gbPoint[2].InnerText, CultureInfo.InvariantCulture)))
                    {
                        match = true;
                        break;
                    }
                }
                // Reports each unmatched point once, with its converted coordinates.
                if (!match)
                {
                    failMessages.Add($" polyloop missing point ({gbX},{gbY},{gbZ}) : {info}");
                }
            }
            return failMessages;
        }
    };

}
