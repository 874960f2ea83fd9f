/*
 * Compares a Revit energy analysis model against a gbXML file and returns a list of mismatch
 * messages, where an empty list means every check passed. The main method walks three sections in
 * order: analytical spaces, then surfaces, then openings. Each one is looked up in the XML by its
 * name and its properties are compared. Construction, material, CAD id and yearly schedule
 * comparisons are handed to the helper methods, which each return their own message lists that are
 * appended to the main one. The space pass fills a map from Revit space id to gbXML space id, and
 * the surface pass reads that map, so spaces must be processed before surfaces.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Mechanical;
using PropertyTesting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace EnergyAnalysis.PropertyTests
{
	public class MatchEamAndGbxml
	{
		/// <summary>
		/// Loads the gbXML file at fileName and checks every analytical space, surface and opening
		/// of energyModel against it, resolving referenced Revit elements through revitDoc. Most
		/// per-item problems become messages. A missing gbXML root, a malformed date or a missing
		/// required node in the space pass throws out of the method instead.
		/// </summary>
		public static IEnumerable<string> EamMatchesgbxml(Document revitDoc, EnergyAnalysisDetailModel energyModel, string fileName)
		{
			List<string> errors = [];


			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.Load(fileName);

			XmlNode root = xmlDoc.DocumentElement;
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
			// Every XPath below uses the gb prefix, so elements in the gbXML schema namespace only
			// match through this mapping.
			nsmgr.AddNamespace("gb", "http://www.gbxml.org/schema");

			XmlNode gbXMLNode = root.SelectSingleNode("//gb:gbXML", nsmgr);
			// The gbXML root element must exist or this throws. Area and volume are later compared
			// without any unit conversion, so they are checked only when the file declares its
			// lengths in feet.
			bool feetScience = gbXMLNode.Attributes["lengthUnit"].Value == "Feet";

			// Filled by the space loop and read by the surface loop to check AdjacentSpaceId
			// references. A surface whose space was never matched raises KeyNotFoundException
			// there, which the surface try block reports.
			Dictionary<ElementId, string> roomId2gbxmlSpaceId = [];
			// Records each pair of Revit schedule id and gbXML schedule id already compared, so
			// that a schedule shared by many spaces is checked once. Because new pairs are added
			// only while the set holds fewer than five entries, at most five schedule comparisons
			// run in total across occupancy, lighting and equipment.
			HashSet<(ElementId loadId, string scheduleIdRef)> doneSchedules = [];



			foreach (EnergyAnalysisSpace analyticalSpace in energyModel.GetAnalyticalSpaces())
			{
				// The name is passed to the XPath as a string literal, so names containing an
				// apostrophe are matched too.
				XmlNodeList gbxmlSpaces = root.SelectNodes("//gb:Space/gb:Name[text() =" + XPathLiteral(analyticalSpace.ComposedName) + "]", nsmgr);

				// The XPath matches the Name child, so exactly one hit is required. Zero or
				// several hits skip every later check for this space, and the space gets no entry
				// in the id map.
				if (gbxmlSpaces.Count == 0)
				{
					errors.Add(" space not in gbxml: " + PropertyTestLibrary.SpaceInfo(analyticalSpace));
					continue;
				}
				else if (gbxmlSpaces.Count > 1)
				{
					errors.Add($" space appears too many times in gbxml {gbxmlSpaces.Count}: {PropertyTestLibrary.SpaceInfo(analyticalSpace)}");
					continue;
				}

				// found space in gbxml
				XmlNode gbxmlSpace = gbxmlSpaces[0].ParentNode;
				// The gbXML id stored here is what surfaces must later cite in their
				// AdjacentSpaceId spaceIdRef attributes.
				roomId2gbxmlSpaceId[analyticalSpace.Id] = gbxmlSpace.Attributes["id"].Value;


				// space area and volume
				if (feetScience)
				{
					double gbxml_area = double.Parse(gbxmlSpace.SelectSingleNode("gb:Area", nsmgr).InnerText, CultureInfo.InvariantCulture);
					if (!PropertyTestLibrary.aproxEq(analyticalSpace.Area, gbxml_area))
					{
						errors.Add($" mismatched space.Area {analyticalSpace.Area}!={gbxml_area} : {PropertyTestLibrary.SpaceInfo(analyticalSpace)}");
					}

					double gbxml_volume = double.Parse(gbxmlSpace.SelectSingleNode("gb:Volume", nsmgr).InnerText, CultureInfo.InvariantCulture);
					if (!PropertyTestLibrary.aproxEq(analyticalSpace.Volume, gbxml_volume))
					{
						errors.Add($" mismatched space.Volume {analyticalSpace.Volume}!={gbxml_volume} : {PropertyTestLibrary.SpaceInfo(analyticalSpace)}");
					}
				}


				if (analyticalSpace.GetConnectedZoneEquipment().Any())
				{

					// check that each zone equitment in gbxml has a space
					string zoneIdRef = gbxmlSpace.Attributes["zoneIdRef"].Value;
					// The zone is found through the space's zoneIdRef attribute, and its
					// ZoneHVACEquipmentId children are then resolved to ZoneHVACEquipment elements
					// by id.
					XmlNode gbxmlZone = root.SelectSingleNode("//gb:Zone[@id ='" + zoneIdRef + "']", nsmgr);

					XmlNodeList gbxml_zoneHVACEquipmentIds = gbxmlZone.SelectNodes("gb:ZoneHVACEquipmentId", nsmgr);

					IEnumerable<XmlNode> gbxml_ZoneHVACEquipments = gbxml_zoneHVACEquipmentIds.Cast<XmlNode>().Select(zoneHVACEquipmentId =>
						root.SelectSingleNode("//gb:ZoneHVACEquipment[@id ='" + zoneHVACEquipmentId.Attributes["zoneHVACEquipmentIdRef"].Value + "']", nsmgr)
					);

					foreach (ElementId zoneEquipmentId in analyticalSpace.GetConnectedZoneEquipment())
					{
						Autodesk.Revit.DB.Element zoneequitment = revitDoc.GetElement(zoneEquipmentId);
						if (zoneequitment is ZoneEquipment equitment)
						{
							// find the correct zone equitment
							var gbxml_ZoneHVACEquipmentsToConsider = gbxml_ZoneHVACEquipments.ToList().Where(zoneHVACEquipment =>
								zoneHVACEquipment.SelectSingleNode("gb:Name", nsmgr).InnerText.StartsWith(equitment.Name)
							);

							// A gbXML equipment element counts as a match when its Name starts
							// with the Revit equipment name, and exactly one such element is
							// required. For example, equipment named "FCU" would match both
							// "FCU-1" and "FCU-2", which is reported as too many.
							if (gbxml_ZoneHVACEquipmentsToConsider.Count() == 0)
							{
								errors.Add($"no zone equitment found with Name prefix {equitment.Name} in {string.Join(", ", gbxml_ZoneHVACEquipments.ToList().Select(zoneHVACEquipment => zoneHVACEquipment.SelectSingleNode("gb:Name", nsmgr).InnerText))} : {PropertyTestLibrary.SpaceInfo(analyticalSpace)}");
							}
							else if (gbxml_ZoneHVACEquipmentsToConsider.Count() > 1)
							{
								errors.Add($"too many attached zone equitment found with Name prefix " + equitment.Name + " should be at most 1 per space : " + PropertyTestLibrary.SpaceInfo(analyticalSpace));
							}
							else
							{
								// check the systems attached equitment
								XmlNode gbxml_ZoneHVACEquipment = gbxml_ZoneHVACEquipmentsToConsider.First();

								// The air system and the three water loops are each checked only
								// when their id resolves to an MEPAnalyticalSystem. Each one is
								// then found in the XML by its name and has its CADObjectId
								// compared with the Revit element id.
								MEPAnalyticalSystem system = revitDoc.GetElement(equitment.GetZoneEquipmentData().AirSystemId) as MEPAnalyticalSystem;
								if (system != null)
								{
									try
									{
										// If no AirSystem has this name, SelectSingleNode returns
										// null and ParentNode throws. The catch turns that into a
										// message so the remaining loops are still checked.
										XmlNode sysEquiviNode = root.SelectSingleNode("//gb:AirSystem/gb:Name[text() ='" + system.Name + "']", nsmgr).ParentNode;
										errors.AddRange(CheckCADObjectId(nsmgr, system.Id.Value.ToString(), sysEquiviNode, PropertyTestLibrary.SpaceInfo(analyticalSpace)));
									}
									catch (Exception e)
									{
										errors.Add($"trouble with airSystem {e.Message}, {e.StackTrace}: {system.Name}");
									}
								}

								MEPAnalyticalSystem chilledWaterLoop = revitDoc.GetElement(equitment.GetZoneEquipmentData().ChilledWaterLoopId) as MEPAnalyticalSystem;
								if (chilledWaterLoop != null)
								{
									try
									{
										// Chilled, condenser and hot water loops are all searched
										// among HydronicLoop elements, told apart only by name.
										XmlNode chWEquiviNode = root.SelectSingleNode("//gb:HydronicLoop/gb:Name[text() ='" + chilledWaterLoop.Name + "']", nsmgr).ParentNode;
										errors.AddRange(CheckCADObjectId(nsmgr, chilledWaterLoop.Id.Value.ToString(), chWEquiviNode, PropertyTestLibrary.SpaceInfo(analyticalSpace)));
									}
									catch (Exception e)
									{
										errors.Add($"trouble with chilledWaterLoop {e.Message}, {e.StackTrace}: {chilledWaterLoop.Name}");
									}
								}
								MEPAnalyticalSystem condenserWaterLoop = revitDoc.GetElement(equitment.GetZoneEquipmentData().CondenserWaterLoopId) as MEPAnalyticalSystem;
								if (condenserWaterLoop != null)
								{
									try
									{
										XmlNode cndrrWEquiviNode = root.SelectSingleNode("//gb:HydronicLoop/gb:Name[text() ='" + condenserWaterLoop.Name + "']", nsmgr).ParentNode;
										errors.AddRange(CheckCADObjectId(nsmgr, condenserWaterLoop.Id.Value.ToString(), cndrrWEquiviNode, PropertyTestLibrary.SpaceInfo(analyticalSpace)));
									}
									catch (Exception e)
									{
										errors.Add($"trouble with condenserWaterLoop {e.Message}, {e.StackTrace}: {condenserWaterLoop.Name}");
									}
								}
								MEPAnalyticalSystem hotWaterLoop = revitDoc.GetElement(equitment.GetZoneEquipmentData().HotWaterLoopId) as MEPAnalyticalSystem;
								if (hotWaterLoop != null)
								{
									try
									{
										XmlNode hotwaterEquiviNode = root.SelectSingleNode("//gb:HydronicLoop/gb:Name[text() ='" + hotWaterLoop.Name + "']", nsmgr).ParentNode;
										errors.AddRange(CheckCADObjectId(nsmgr, hotWaterLoop.Id.Value.ToString(), hotwaterEquiviNode, PropertyTestLibrary.SpaceInfo(analyticalSpace)));
									}
									catch (Exception e)
									{
										errors.Add($"trouble with hotWaterLoop {e.Message}, {e.StackTrace}: {hotWaterLoop.Name}");
									}
								}
							}
						}
						else
						{
							errors.Add("unexpected type listed should be " + typeof(ZoneEquipment)
								+ "? : " + PropertyTestLibrary.SpaceInfo(analyticalSpace));
						}
					}
				}

				// schedules
				ElementId elementId = analyticalSpace.GetHVACLoadType();

				// Schedules are reached through the space's HVAC load type. Its occupancy,
				// lighting and equipment schedule parameters each name a year schedule, which is
				// compared with the gbXML schedule referenced by the matching attribute on the
				// space.
				HVACLoadType hVACLoadType = revitDoc.GetElement(elementId) as HVACLoadType;
				if (hVACLoadType != null)
				{
					ElementId occId = hVACLoadType.get_Parameter(BuiltInParameter.SPACE_OCCUPANCY_SCHEDULE_PARAM).AsElementId();
					BuildingOperatingYearSchedule eamOccSchedule = revitDoc.GetElement(occId) as BuildingOperatingYearSchedule;

					if (eamOccSchedule != null)
					{
						string gbxmlOccSchedulerIdRef = gbxmlSpace.Attributes["peopleScheduleIdRef"].Value;

						// The pair is skipped if it was already compared or if five pairs have
						// already been recorded.
						if ((!doneSchedules.Contains((occId, gbxmlOccSchedulerIdRef)) && doneSchedules.Count < 5))
						{
							XmlNode gbxmlOccSchedule = root.SelectSingleNode("//gb:Schedule[@id ='" + gbxmlOccSchedulerIdRef + "']", nsmgr);
							errors.AddRange(EamYearScheduleMatchesGbxml(revitDoc, nsmgr, root, eamOccSchedule, gbxmlOccSchedule));
							doneSchedules.Add((occId, gbxmlOccSchedulerIdRef));
						}
					}
					ElementId lightsodcId = hVACLoadType.get_Parameter(BuiltInParameter.SPACE_LIGHTING_SCHEDULE_PARAM).AsElementId();
					BuildingOperatingYearSchedule eamLightsSchedule = revitDoc.GetElement(lightsodcId) as BuildingOperatingYearSchedule;

					if (eamLightsSchedule != null)
					{
						string gbxmlLightSchedulerIdRef = gbxmlSpace.Attributes["lightScheduleIdRef"].Value;

						if ((!doneSchedules.Contains((lightsodcId, gbxmlLightSchedulerIdRef)) && doneSchedules.Count < 5))
						{
							XmlNode gbxmlLightSchedule = root.SelectSingleNode("//gb:Schedule[@id ='" + gbxmlLightSchedulerIdRef + "']", nsmgr);
							errors.AddRange(EamYearScheduleMatchesGbxml(revitDoc, nsmgr, root, eamLightsSchedule, gbxmlLightSchedule));
							doneSchedules.Add((lightsodcId, gbxmlLightSchedulerIdRef));
						}
					}
					ElementId equipOccId = hVACLoadType.get_Parameter(BuiltInParameter.SPACE_EQUIPMENT_SCHEDULE_PARAM).AsElementId();
					BuildingOperatingYearSchedule eamEquipSchedule = revitDoc.GetElement(equipOccId) as BuildingOperatingYearSchedule;

					if (eamEquipSchedule != null)
					{
						string gbxmlEquipSchedulerIdRef = gbxmlSpace.Attributes["equipmentScheduleIdRef"].Value;

						if ((!doneSchedules.Contains((equipOccId, gbxmlEquipSchedulerIdRef)) && doneSchedules.Count < 5))
						{
							XmlNode gbxmlEquipSchedule = root.SelectSingleNode("//gb:Schedule[@id ='" + gbxmlEquipSchedulerIdRef + "']", nsmgr);
							errors.AddRange(EamYearScheduleMatchesGbxml(revitDoc, nsmgr, root, eamEquipSchedule, gbxmlEquipSchedule));
							doneSchedules.Add((equipOccId, gbxmlEquipSchedulerIdRef));
						}
					}
				}
			}

			// Each surface is checked inside its own try, so an exception on one surface becomes a
			// message and the loop moves on to the next surface.
			foreach (EnergyAnalysisSurface analyticalSurface in energyModel.GetAnalyticalSurfaces())
			{
				try
				{
					XmlNode XmlNode = root.SelectSingleNode("//gb:Surface/gb:Name[text() ='" + analyticalSurface.SurfaceName + "']", nsmgr);
					if (XmlNode == null)
					{
						errors.Add(" surface not in gbxml: " + PropertyTestLibrary.SurfaceInfo(analyticalSurface));
						continue;
					}

					XmlNode gbxmlSurface = XmlNode.ParentNode;

					// surface type
					if (analyticalSurface.Type.ToString() != gbxmlSurface.Attributes["surfaceType"].Value)
					{
						// The enum name of the surface type must equal the surfaceType attribute,
						// except that a ClosedPartition is accepted when gbXML calls it Air.
						if (!(analyticalSurface.Type == gbXMLSurfaceType.ClosedPartition
							&& "Air" == gbxmlSurface.Attributes["surfaceType"].Value)
						)
							errors.Add($" different surfaceType, {gbxmlSurface.Attributes["surfaceType"].Value} != {analyticalSurface.Type}: {PropertyTestLibrary.SurfaceInfo(analyticalSurface)}");
					}

					// space relationship
					XmlNodeList adjacentSpaceIds = gbxmlSurface.SelectNodes("gb:AdjacentSpaceId", nsmgr);
					if (analyticalSurface.GetAnalyticalSpace() != null)
					{
						// The order of AdjacentSpaceId children carries meaning: the first must
						// reference the surface's own space and the second its adjacent space. For
						// example, a wall between spaces A and B needs A's gbXML id first and B's
						// second.
						if (adjacentSpaceIds.Count < 1
							|| adjacentSpaceIds[0].Attributes["spaceIdRef"].Value != roomId2gbxmlSpaceId[analyticalSurface.GetAnalyticalSpace().Id]
						)
						{
							errors.Add($"missing primary adjacent space GetAnalyticalSpace(), {analyticalSurface.GetAnalyticalSpace().ComposedName}, should have //AdjacentSpaceId@spaceIdRef={roomId2gbxmlSpaceId[analyticalSurface.GetAnalyticalSpace().Id]}: {PropertyTestLibrary.SurfaceInfo(analyticalSurface)}");
						}
					}

					if (analyticalSurface.GetAdjacentAnalyticalSpace() != null)
					{
						if (adjacentSpaceIds.Count < 2
							|| adjacentSpaceIds[1].Attributes["spaceIdRef"].Value != roomId2gbxmlSpaceId[analyticalSurface.GetAdjacentAnalyticalSpace().Id]
						)
						{
							errors.Add($" missing adjacent space GetAdjacentAnalyticalSpace(), {analyticalSurface.GetAdjacentAnalyticalSpace().ComposedName}, should have //AdjacentSpaceId@spaceIdRef={roomId2gbxmlSpaceId[analyticalSurface.GetAdjacentAnalyticalSpace().Id]}: {PropertyTestLibrary.SurfaceInfo(analyticalSurface)}");
						}
					}

					errors.AddRange(
						CheckCADObjectId(nsmgr,
							analyticalSurface.Id.Value.ToString(),
							gbxmlSurface,
							PropertyTestLibrary.SurfaceInfo(analyticalSurface))
					);

					// constructions
					XmlNode gbxmlCon = root.SelectSingleNode("//gb:Construction[@id ='" + gbxmlSurface.Attributes["constructionIdRef"].Value + "']", nsmgr);

					// The construction is found through the surface's constructionIdRef attribute
					// and is compared in full, including its layer materials.
					errors.AddRange(EamConstructionMatchesGbxml(revitDoc, nsmgr, root, analyticalSurface.GetConstruction(), gbxmlCon));
				}
				catch (Exception e)
				{
					errors.Add($"trouble inspecting surface {e.Message}, {e.StackTrace}: {PropertyTestLibrary.SurfaceInfo(analyticalSurface)}");
				}
			}

			foreach (EnergyAnalysisOpening analyticalOpening in energyModel.GetAnalyticalOpenings())
			{
				// Openings missing from the gbXML are skipped without a message, unlike spaces and
				// surfaces. Openings also have no try block, so an exception here leaves the
				// method.
				XmlNode XmlNode = root.SelectSingleNode("//gb:Opening/gb:Name[text() ='" + analyticalOpening.OpeningName + "']", nsmgr);
				if (XmlNode == null)
				{
					continue;
				}
				XmlNode gbxmlOpening = XmlNode.ParentNode;


				// type
				if (analyticalOpening.Type.ToString() != gbxmlOpening.Attributes["openingType"].Value)
				{
					if (!(analyticalOpening.Type == gbXMLOpeningType.Air
						&& "Air" == gbxmlOpening.Attributes["openingType"].Value)
						)
						errors.Add($" different openingType, {gbxmlOpening.Attributes["openingType"].Value} != {analyticalOpening.Type}: {analyticalOpening.OpeningName}");
				}

				errors.AddRange(
					CheckCADObjectId(nsmgr,
					analyticalOpening.Id.Value.ToString(),
					gbxmlOpening,
					analyticalOpening.OpeningName)
				);


				// constructions
				if (analyticalOpening.GetConstruction() != null)
				{
					// The construction and the window type are each compared only when the Revit
					// opening has one.
					XmlNode gbxmlCon = root.SelectSingleNode("//gb:Construction[@id ='" + gbxmlOpening.Attributes["constructionIdRef"].Value + "']", nsmgr);

					errors.AddRange(EamConstructionMatchesGbxml(revitDoc, nsmgr, root, analyticalOpening.GetConstruction(), gbxmlCon));
				}
				// window type
				if (analyticalOpening.GetWindowType() != null)
				{
					XmlNode gbxml_windowType = root.SelectSingleNode("//gb:WindowType[@id ='" + gbxmlOpening.Attributes["windowTypeIdRef"].Value + "']", nsmgr);

					if (analyticalOpening.GetWindowType().WindowTypeName != gbxml_windowType.SelectSingleNode("gb:Name", nsmgr).InnerText)
					{
						errors.Add(" mismatched GetWindowType().WindowTypeName: " + analyticalOpening.GetWindowType().WindowTypeName + ", " + analyticalOpening.OpeningName);
					}

					// A NaN transmittance on the Revit side means there is no value, so the gbXML
					// Transmittance is neither read nor compared.
					if (!double.IsNaN(analyticalOpening.GetWindowType().Transmittance))
					{
						double transmittance = double.Parse(gbxml_windowType.SelectSingleNode("gb:Transmittance", nsmgr).InnerText, CultureInfo.InvariantCulture);
						if (!PropertyTestLibrary.aproxEq(analyticalOpening.GetWindowType().Transmittance, transmittance))
						{
							errors.Add($" mismatching Transmittance {analyticalOpening.GetWindowType().Transmittance} != {transmittance} : {analyticalOpening.GetWindowType().WindowTypeName}");
						}
					}
				}
			}

			return errors;
		}


		/// <summary>
		/// Returns an empty list when the gb:CADObjectId child's text equals CADObjectId exactly,
		/// and a single message otherwise. Any XML node can be passed in, not only spaces.
		/// </summary>
		public static List<string> CheckCADObjectId(XmlNamespaceManager nsmgr, string CADObjectId, XmlNode gbxmlSpace, string info)
		{
			List<string> errors = [];
			try
			{
				// A node without a CADObjectId child yields null here, and the
				// NullReferenceException is caught below and reported with its message.
				string gbxml_CADObjectId = gbxmlSpace.SelectSingleNode("gb:CADObjectId", nsmgr).InnerText;
				if (gbxml_CADObjectId != CADObjectId)
				{
					errors.Add($"mismatched {CADObjectId}!={gbxml_CADObjectId}=CADObjectId : {info}");
				}
			}
			catch (Exception e)
			{
				errors.Add("CADObjectId " + e.Message + " : " + info);
			}
			return errors;
		}


		/// <summary>
		/// Builds an XPath string literal for value. A value with no apostrophe is wrapped in
		/// single quotes, and a value with an apostrophe but no double quote is wrapped in double
		/// quotes. When both appear, the value is split at each apostrophe and rebuilt with concat.
		/// For example, a'b"c becomes concat('a',"'",'b"c').
		/// </summary>
		internal static string XPathLiteral(string value)
		{
			if (!value.Contains("'"))
				return "'" + value + "'";
			if (!value.Contains("\""))
				return "\"" + value + "\"";
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}

		/// <summary>
		/// Compares one Revit energy material with a gbXML Material element. Each numeric property
		/// is skipped when the Revit value is NaN or zero, and the name is skipped when it is null.
		/// Revit values are converted to metric before comparison, while the gbXML values are used
		/// as they are.
		/// </summary>
		public static IEnumerable<string> EamMeterialMatchesGbxmlMeterial(XmlNamespaceManager nsmgr, Autodesk.Revit.DB.Analysis.EnergyAnalysisMaterial material, XmlNode gbxmlMeterial, string info)
		{
			List<string> errors = [];

			string gbxmlName = gbxmlMeterial.SelectSingleNode("gb:Name", nsmgr).InnerText;

			if (material.MaterialName != null && material.MaterialName != gbxmlName)
			{
				errors.Add($" mismatching Material name {material.MaterialName} != {gbxmlName}: {info}");
			}

			// The R-value is compared directly, with no unit conversion.
			if (!double.IsNaN(material.ThermalResistance) && material.ThermalResistance != 0)
			{
				double gbxmlRValue = double.Parse(gbxmlMeterial.SelectSingleNode("gb:R-value", nsmgr).InnerText, CultureInfo.InvariantCulture);
				if (!PropertyTestLibrary.aproxEq(material.ThermalResistance, gbxmlRValue))
				{
					errors.Add($" mismatching R-value = {gbxmlRValue} != {material.ThermalResistance}=material.ThermalResistance : {material.MaterialName}");
				}
			}

			if (!double.IsNaN(material.Thickness) && material.Thickness != 0)
			{
				double gbxmlThickness = double.Parse(gbxmlMeterial.SelectSingleNode("gb:Thickness", nsmgr).InnerText, CultureInfo.InvariantCulture);
				// Revit thickness in feet is multiplied by 0.3048 to give meters. For example, 0.5
				// ft is compared against 0.1524 m.
				if (!PropertyTestLibrary.aproxEq(material.Thickness * 0.30480, gbxmlThickness))
				{
					errors.Add($" mismatching Thickness={gbxmlThickness} meters != {material.Thickness} ft = material.Thickness : {material.MaterialName}");
				}
			}

			if (!double.IsNaN(material.ThermalConductivity) && material.ThermalConductivity != 0)
			{
				double gbxmlConductivity = double.Parse(gbxmlMeterial.SelectSingleNode("gb:Conductivity", nsmgr).InnerText, CultureInfo.InvariantCulture);
				// Conductivity uses the same feet-to-meters factor as thickness to reach the W per
				// meter-kelvin that gbXML expects.
				if (!PropertyTestLibrary.aproxEq(material.ThermalConductivity * 0.30480, gbxmlConductivity))
				{
					errors.Add($" mismatching Conductivity={gbxmlConductivity} WPerMeterK != {material.ThermalConductivity} kg*ft/(k*s^3) = material.ThermalConductivity : {material.MaterialName}");
				}
			}

			if (!double.IsNaN(material.SpecificHeatCapacity) && material.SpecificHeatCapacity != 0)
			{
				double gbxmlSpecificHeat = double.Parse(gbxmlMeterial.SelectSingleNode("gb:SpecificHeat", nsmgr).InnerText, CultureInfo.InvariantCulture);
				// Specific heat is in square feet per kelvin per square second. It is multiplied
				// by the square-foot-to-square-meter factor 0.09290304 to give J per kg-kelvin.
				if (!PropertyTestLibrary.aproxEq(material.SpecificHeatCapacity * 0.09290304, gbxmlSpecificHeat))
				{
					errors.Add($" mismatching SpecificHeat={gbxmlSpecificHeat} JPerKgK != {material.SpecificHeatCapacity} ft^2/(k*s^2) = material.SpecificHeatCapacity : {material.MaterialName}");
				}
			}

			if (!double.IsNaN(material.Density) && material.Density != 0)
			{
				double gbxmlDensity = double.Parse(gbxmlMeterial.SelectSingleNode("gb:Density", nsmgr).InnerText, CultureInfo.InvariantCulture);
				// Density in kg per cubic foot is multiplied by the number of cubic feet in a
				// cubic meter to give kg per cubic meter. For example, 1 kg/ft³ becomes about
				// 35.31 kg/m³.
				if (!PropertyTestLibrary.aproxEq(material.Density * 35.3146667, gbxmlDensity))
				{
					errors.Add($" mismatching Density={gbxmlDensity} KgPerCubicM != {material.Density} kg/(ft^3) = material.Density : {material.MaterialName}");
				}
			}
			return errors;
		}

		/// <summary>
		/// Compares a Revit energy construction with a gbXML Construction element. It checks the
		/// U-value, absorptance, schematic flag and the ordered list of layer materials, and
		/// returns a message for each difference.
		/// </summary>
		public static IEnumerable<string> EamConstructionMatchesGbxml(Document revitDoc, XmlNamespaceManager nsmgr, XmlNode root, EnergyAnalysisConstruction construction, XmlNode gbxmlConstruction)
		{

			List<string> errors = [];
			// The U-value is read unless it is NaN, even when it is zero. A missing gb:U-value
			// element therefore throws out of this method to the caller's try block.
			if (!double.IsNaN(construction.HeatTransferCoefficient))
			{
				double HeatTransferCoefficient = double.Parse(gbxmlConstruction.SelectNodes("gb:U-value", nsmgr)[0].InnerText, CultureInfo.InvariantCulture);
				if (!PropertyTestLibrary.aproxEq(construction.HeatTransferCoefficient, HeatTransferCoefficient))
				{
					errors.Add($" mismatching U-value={HeatTransferCoefficient} != {construction.HeatTransferCoefficient}=HeatTransferCoefficient on construction : {PropertyTestLibrary.ConstructionInfo(construction)}");
				}
			}
			if (!double.IsNaN(construction.Absorptance) && construction.Absorptance != 0)
			{
				try
				{
					double Absorptance = double.Parse(gbxmlConstruction.SelectNodes("gb:Absorptance", nsmgr)[0].InnerText, CultureInfo.InvariantCulture);
					if (!PropertyTestLibrary.aproxEq(construction.Absorptance, Absorptance))
					{
						errors.Add($" mismatching Absorptance={Absorptance} != {construction.Absorptance}=Absorptance on construction : {PropertyTestLibrary.ConstructionInfo(construction)}");
					}
				}
				catch (Exception e)
				{
					errors.Add(" couldn't check Absorptance " + e.Message + " : " + PropertyTestLibrary.ConstructionInfo(construction));
				}
			}

			// The schematic flag is compared only when the attribute is present. bool.Parse
			// accepts true or false without regard to case and throws on any other text.
			if (gbxmlConstruction.Attributes["constructionIsSchematic"] != null
				&& construction.IsSchematic != bool.Parse(gbxmlConstruction.Attributes["constructionIsSchematic"].Value))
			{
				errors.Add($" mismatching @constructionIsSchematic={gbxmlConstruction.Attributes["constructionIsSchematic"].Value} != {construction.IsSchematic}=IsSchematic  on construction: {PropertyTestLibrary.ConstructionInfo(construction)}");
			}

			try
			{
				IList<ElementId> eamMaterialIds = construction.GetMaterialIds();
				// Only the first LayerId and the first matching Layer are used, and their
				// MaterialId children are taken in document order.
				string gbxmlLayerRef = gbxmlConstruction.SelectNodes("gb:LayerId", nsmgr)[0].Attributes["layerIdRef"].Value;
				XmlNodeList gbxmlLayer = root.SelectNodes("//gb:Layer[@id='" + gbxmlLayerRef + "']", nsmgr);

				List<string> gbxlmMaterialIds = [];
				foreach (var gbxmlMaterialId in gbxmlLayer[0].SelectNodes("gb:MaterialId", nsmgr))
				{
					gbxlmMaterialIds.Add(((XmlNode)gbxmlMaterialId).Attributes["materialIdRef"].Value);
				}
				// A count mismatch is reported, but the pairwise check still runs. Zip stops at
				// the shorter list, so with three Revit ids and two gbXML ids there is one count
				// message and two material comparisons.
				if (eamMaterialIds.Count != gbxlmMaterialIds.Count)
				{
					errors.Add($" GetMaterialIds().Count={eamMaterialIds.Count}!={gbxlmMaterialIds.Count} the number of gbxml Layers : {PropertyTestLibrary.ConstructionInfo(construction)}");
				}

				// Position matters: the nth Revit material is compared with the nth gbXML material
				// reference.
				foreach (var (eamMaterialId, gbxmlMaterialIdref) in eamMaterialIds.Zip(gbxlmMaterialIds))
				{
					var eamMaterial = revitDoc.GetElement(eamMaterialId) as Autodesk.Revit.DB.Analysis.EnergyAnalysisMaterial;
					if (eamMaterial != null)
					{
						XmlNode MaterialNode = root.SelectSingleNode("//gb:Material[@id ='" + gbxmlMaterialIdref + "']", nsmgr);
						if (MaterialNode != null)
						{
							errors.AddRange(EamMeterialMatchesGbxmlMeterial(nsmgr, eamMaterial, MaterialNode, PropertyTestLibrary.ConstructionInfo(construction)));
							continue;
						}
					}
					// Reached when the Revit id is not an energy analysis material or when no
					// gbXML Material has the referenced id.
					errors.Add(" GetMaterialId does not point to meterial //Material[@id ='" + gbxmlMaterialIdref + "'] : " + PropertyTestLibrary.ConstructionInfo(construction));
				}
			}
			catch (Exception e)
			{
				// Any failure while resolving layers, such as a missing LayerId or Layer, becomes
				// one message for the whole construction.
				errors.Add($" couldn't GetMaterialIds {e.Message} {e.StackTrace} : {PropertyTestLibrary.ConstructionInfo(construction)}");
			}
			return errors;
		}


		/// <summary>
		/// Compares a Revit year schedule with a gbXML Schedule element. It checks the schedule
		/// name, that the YearSchedule date ranges cover every day of 2023 exactly once, and each
		/// day's schedule name. A date that is not in yyyy-MM-dd form throws FormatException to the
		/// caller.
		/// </summary>
		public static IEnumerable<string> EamYearScheduleMatchesGbxml(Document revitDoc, XmlNamespaceManager nsmgr, XmlNode root, BuildingOperatingYearSchedule yearSchedule, XmlNode gbxmlSchedule)
		{
			List<string> errors = [];

			string gbxmlScheduleName = gbxmlSchedule.SelectSingleNode("gb:Name", nsmgr).InnerText;

			if (yearSchedule.ScheduleName != gbxmlScheduleName)
			{
				errors.Add($" mismatching SPACE_OCCUPANCY_SCHEDULE_PARAM Schedule name {yearSchedule.ScheduleName} != {gbxmlScheduleName}: {PropertyTestLibrary.NodeInfo(gbxmlSchedule)}");
			}


			// checks for overlap and gap!
			Dictionary<DateTime, string> date2WeekScheduleId = [];
			// Every YearSchedule range is expanded day by day into a map from date to week
			// schedule id, with both the begin and end dates included.
			XmlNodeList yearScs = gbxmlSchedule.SelectNodes("gb:YearSchedule", nsmgr);

			foreach (XmlNode yearSc in yearScs)
			{
				string BeginDate = yearSc.SelectSingleNode("gb:BeginDate", nsmgr).InnerText;
				for (var d = DateTime.SpecifyKind(DateTime.ParseExact(BeginDate, "yyyy-MM-dd", CultureInfo.InvariantCulture), DateTimeKind.Utc);
					d <= DateTime.SpecifyKind(DateTime.ParseExact(yearSc.SelectSingleNode("gb:EndDate", nsmgr).InnerText, "yyyy-MM-dd", CultureInfo.InvariantCulture), DateTimeKind.Utc);
					d = d.AddDays(1))
				{
					// A day already claimed by an earlier range is reported as overlapping, and
					// the later range's week schedule then replaces it in the map.
					if (date2WeekScheduleId.ContainsKey(d))
					{
						errors.Add($"overlapping schedules {d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)} : {PropertyTestLibrary.NodeInfo(yearSc)}//BeginDate[test()='{BeginDate}']");
					}
					date2WeekScheduleId[d] = yearSc.SelectSingleNode("gb:WeekScheduleId", nsmgr).Attributes["weekScheduleIdRef"].InnerText;
				}
			}
			// Walks every day from 1 January through 31 December 2023, which is 365 days. Days
			// mapped outside this range are never checked.
			for (var d = DateTime.SpecifyKind(new DateTime(2023, 1, 1), DateTimeKind.Utc); d < DateTime.SpecifyKind(new DateTime(2024, 1, 1), DateTimeKind.Utc); d = d.AddDays(1))
			{
				// A day not covered by any range is reported as a gap once and gets no further
				// check.
				if (!date2WeekScheduleId.ContainsKey(d))
				{
					errors.Add("schedule gap " + d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " : " + PropertyTestLibrary.NodeInfo(gbxmlSchedule));
					continue;
				}

				// assume identical for now
				var weekScheduleIdRef = date2WeekScheduleId[d];
				// Only the first Day child of the week schedule is read, so that day schedule is
				// compared for every date in the week. A missing WeekSchedule or DaySchedule
				// throws here.
				string dayScheduleIdRef = root.SelectSingleNode("//gb:WeekSchedule[@id ='" + weekScheduleIdRef + "']", nsmgr).SelectSingleNode("gb:Day", nsmgr).Attributes["dayScheduleIdRef"].InnerText;
				XmlNode NewDaySchItem = root.SelectSingleNode("//gb:DaySchedule[@id ='" + dayScheduleIdRef + "']", nsmgr);

				// For each date, the name of the Revit day schedule must equal the Name of the
				// gbXML DaySchedule reached through the week schedule.
				BuildingOperatingDaySchedule eamScheduleForDay = yearSchedule.GetScheduleForDay(d);

				string gbxmlDayScheduleName = NewDaySchItem.SelectSingleNode("gb:Name", nsmgr).InnerText;

				if (eamScheduleForDay.ScheduleName != gbxmlDayScheduleName)
				{
					errors.Add($" mismatching day Schedule name {eamScheduleForDay.ScheduleName} != {gbxmlDayScheduleName}: //DaySchedule[@id ='{dayScheduleIdRef}']");
				}
			}

			return errors;
		}
	}
}
