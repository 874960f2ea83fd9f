/*
 * Builds one SdxPhysical set of envelope values for a single load case and result id from a Revit
 * results package, and hands it to the visualizer. Up to five independent sections query the
 * package: bar line graphs, node results, bar node points, surface node points and surface graphs.
 * Each section runs only when its Convert…ToResBuilder call maps idPhysical to a type other than
 * None, and any section that returns data records per-load-case extremes in Project_Header. The
 * fields host_id and iNode carry values from one section into the next. The method finishes by
 * unsubscribing itself from the progress callback's OnCompleting event.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.ResultsBuilder;
using Autodesk.Revit.DB.ResultsBuilder.RemoteResults;
using Autodesk.Revit.DB.Structure;
using ResultsExplorer.Avf;
using ResultsExplorer.Dialog;
using ResultsExplorer.Properties;
using ResultsExplorer.Sdx;
using System;
using System.Collections.Generic;
using System.Linq;
using static Autodesk.Revit.DB.SpecTypeId;
using static ResultsExplorer.Sdx.SdxData;
using static ResultsExplorer.Sdx.SdxData.ELaunch;

namespace ResultsExplorer.Explorer
{
	public partial class ResultsExplorerClass : AvfClient
	{
		/// <summary>
		/// Handles the completion of a results download. idLoadCase is the one envelope set queried
		/// by every section. idPhysical indexes Project_Header.Result and picks the result type
		/// through the Convert…ToResBuilder helpers. physicalName is not read in this method.
		/// </summary>
		protected virtual void Downloader_OnCompleting_ResultComplementary(DialogProgressCallbackManager.Callback progressCallback, System.Guid packageName
			, ElementId idLoadCase = null, int idPhysical = 0, string physicalName = null)
		{
			// Set by every section that returns at least one envelope, and read at the end to
			// choose between publishing the data and reporting that there are no results.
			bool IsNewEnvelopes = false;
			// Every value from every section is appended to this one object, which is later stored
			// under its numeric Id.
			SdxPhysical physic = SdxPhysical.Create();

			// The package is read from the remote results store. When only a descriptor exists,
			// the package is created from that descriptor. When neither exists, the method returns
			// before any query runs.
			RemoteResultsAccess remote = RemoteResultsAccess.CreateRemoteResultsAccess(RevitDocument);

			ResultsPackage rpackage = remote.GetResultsPackage(packageName);
			ResultsPackageDescriptor descriptor = remote.GetResultsPackageDescriptor(packageName);
			if(rpackage == null)
			{
				if (descriptor == null)
				{
					return;
				}
				if (descriptor != null)
				{
					rpackage = remote.CreateResultsPackage(descriptor);
				}
			}

			// All envelope queries below receive this single-element list, so each returns data
			// for idLoadCase alone.
			List<ElementId> envSetElementIds = new List<ElementId>();
			envSetElementIds.Add(idLoadCase);

			// Ids below 5000 are cast directly to EPhysical. Any id of 5000 or more is stored as
			// I_RES_OTHER_BAR, while the original idPhysical is still used for the Result lookups
			// and type conversions below.
			if (idPhysical < 5000)
			{
				physic.Id = (EPhysical)idPhysical;
			} else
			{
				physic.Id = EPhysical.I_RES_OTHER_BAR;
			}

			physic.IdLoadCase = idLoadCase;

			// The envelope type chooses the side of each envelope that is read: the bottom or top
			// points for bar graphs, and the Max or Min values for the point and surface
			// envelopes.
			EEnvelopeType envType = GetEnvelopeTypeFromPhysical(physic.Id);

			LineGraphParameters lgp = new LineGraphParameters(UnitsSystem.Metric);

			// Holds the Revit id of the host element. It is shared across all sections and is not
			// reset between them, so a section can start with the value left by an earlier one.
			long host_id = -1;

			List<LinearResultType> lineResultTypes = new List<LinearResultType>();


			// BARRAS
			Autodesk.Revit.DB.ResultsBuilder.LinearResultType LinearResultType = ConvertBarTypeResultsEnvelopeSdxToResBuilder(idPhysical);

			// The list is filled before the None check, but it is only used inside the guarded
			// block.
			lineResultTypes.Add(LinearResultType);

			if (LinearResultType != Autodesk.Revit.DB.ResultsBuilder.LinearResultType.None)
			{
				IList<Autodesk.Revit.DB.ResultsBuilder.LineGraphEnvelope> env = rpackage.GetLineGraphsEnvelopes(rpackage.ElementIds.ToList(), envSetElementIds, lineResultTypes);

				if (env.Count > 0)
				{
					IsNewEnvelopes = true;

					//get min/max vals for loadcase
					SdxLoadCase lc = Project_Header.LoadCase.Single(s => s.Id.Equals(idLoadCase));

					// Extremes are computed only once per load case for this result. If the load
					// case already has an entry, the bar extremes are not recalculated and the
					// measure range is left as it is.
					if (!Project_Header.Result[idPhysical].LoadCaseExtremes.Keys.Contains(lc.Id))
					{
						double dMin = 0;
						double dMax = 0;

						// The min and max come from Project_Header, which scans the whole package.
						// They are not derived from the env list above.
						Project_Header.GetMinMaxValuesBarsEnvelope(envType, LinearResultType, rpackage, idLoadCase, out dMin, out dMax);


						// Result types in the StressSigmaXXTAtI..StressTauXZMAtI enum range are
						// scaled by 0.000001, so 2,500,000 becomes 2.5. The same scaling is
						// applied per point further down, which keeps the extremes and the plotted
						// values on one scale.
						if (lineResultTypes[0] >= Autodesk.Revit.DB.ResultsBuilder.LinearResultType.StressSigmaXXTAtI
							&& lineResultTypes[0] <= Autodesk.Revit.DB.ResultsBuilder.LinearResultType.StressTauXZMAtI)
						{
							dMin *= 0.000001;
							dMax *= 0.000001;
						}


						SdxResultInfo result = Project_Header.Result[idPhysical];

						SdxExtreme ext = SdxExtreme.Create(result);
						ext.IdLoadCase = lc.Id;
						ext.MinValue = dMin;
						ext.Max = dMax;

						// Storing the extreme keys it by load case, and the Keys.Contains checks
						// in the later sections rely on that key.
						result.LoadCaseExtremes.Add(ext);

						// The measure's range only ever widens. It absorbs this load case's min
						// and max but never shrinks back.
						Project_Header.Measure[result.MeasureType].MaxValue = Math.Max(
							Project_Header.Measure[result.MeasureType].MaxValue, dMax);

						Project_Header.Measure[result.MeasureType].MinValue = Math.Min(
							Project_Header.Measure[result.MeasureType].MinValue, dMin);
					}

					// A per-element point counter. It is reset after each envelope, so IdNode
					// restarts at 1 for every member.
					int iNodeEnv = 0;

					foreach (LineGraphEnvelope lgEnv in env)
					{
						var el = RevitDocument.GetElement(lgEnv.ElementId);

						// Assumes every element returned by the package has a category. A missing
						// category would throw here before the switch is reached.
						BuiltInCategory bic = (BuiltInCategory)el.Category.Id.Value;

						//get host member
						AnalyticalMember am = null;
						switch (bic)
						{
							case BuiltInCategory.OST_AnalyticalBeams:
							case BuiltInCategory.OST_AnalyticalBraces:
							case BuiltInCategory.OST_AnalyticalColumns:
							case BuiltInCategory.OST_AnalyticalMember:
							case BuiltInCategory.OST_StructuralColumns:
							case BuiltInCategory.OST_StructuralFraming:
								// For the physical StructuralColumns and StructuralFraming
								// categories, the as-cast yields null, so no points are added for
								// them.
								am = el as AnalyticalMember;

								if (bic == BuiltInCategory.OST_AnalyticalColumns 
									|| bic == BuiltInCategory.OST_AnalyticalBraces
									|| bic == BuiltInCategory.OST_AnalyticalBeams)
								{
									host_id = am.Id.Value;
								} else
								{
									host_id = el.Id.Value;
								}

								if (am != null)
								{

									Curve crv = am.GetCurve();
									XYZ start = crv.GetEndPoint(0);

									XYZ res = null;

									double length = crv.Length;
									double u = 0;

									// Only one side of the envelope is read: BottomPoints for
									// I_ENV_BOTTOM and TopPoints otherwise. Each UV holds a
									// position along the bar in U and a value in V.
									IEnumerable<UV> uv = envType == EEnvelopeType.I_ENV_BOTTOM ? lgEnv.BottomPoints : lgEnv.TopPoints;

									foreach (UV point in uv)
                                    {
										iNodeEnv++;

										// U is a distance along the member, and dividing it by the
										// curve length times feet_to_meter gives a normalized
										// parameter. For example, a U equal to half of
										// length*feet_to_meter gives u = 0.5, the midpoint.
										u = point.U / (length * feet_to_meter);

										// The parameter is clamped to [0,1] so that Evaluate with
										// normalized=true never goes past the curve ends. A U
										// slightly beyond the length is placed at the end point.
										if (u < 0) u = 0;
										if (u > 1) u = 1;

										// The resulting point is in Revit internal units, and it
										// is stored directly as val.Point.
										res = crv.Evaluate(u, true);

										double xx = res.X * feet_to_meter;
										double yy = res.Y * feet_to_meter;
										double zz = res.Z * feet_to_meter;

										SdxPhysicalValue val = new SdxPhysicalValue();

										if (LinearResultType >= Autodesk.Revit.DB.ResultsBuilder.LinearResultType.StressSigmaXXTAtI
											&& LinearResultType <= Autodesk.Revit.DB.ResultsBuilder.LinearResultType.StressTauXZMAtI)
										{
											val.Value = point.V * 0.000001;
										} else
										{
											val.Value = point.V;
										}

										// The z component of ValueXYZ carries the unscaled V, even
										// when Value was scaled by 0.000001 above.
										val.ValueXYZ = new XYZ(0, 0, point.V);
										// IdNode is the 1-based index of the point within this
										// member's envelope.
										val.IdNode = iNodeEnv;
										val.IdRevit = host_id;
										XYZ p0 = new XYZ(xx, yy, zz);
										val.Point = res;

										physic.Add(val);
									}
								}

								break;

							default:
								break;



						}

						// Reset so that the next member's points are numbered from 1 again.
						iNodeEnv = 0;
					}
				}
			}
			
			// NODOS
			int iNode = 0;

			// From here on, iNode numbers node, bar-node and surface-node values in one running
			// sequence.
			Autodesk.Revit.DB.ResultsBuilder.NodeResultType nodeResultType = ConvertNodeTypeResultsEnvelopeSdxToResBuilder(idPhysical);

			if (nodeResultType != Autodesk.Revit.DB.ResultsBuilder.NodeResultType.None)
			{
				IList<Autodesk.Revit.DB.ResultsBuilder.NodeResultEnvelope> node_env = rpackage.GetNodeResultsEnvelope(rpackage.ElementIds.ToList(), envSetElementIds, nodeResultType);

				if (node_env.Count > 0)
				{
					IsNewEnvelopes = true;

					//get min/max vals for loadcase
					SdxLoadCase lc = Project_Header.LoadCase.Single(s => s.Id.Equals(idLoadCase));

					// As with the bars, the extremes are computed only if this load case has no
					// entry yet. When the bar section already added one, this section adds nothing
					// to it.
					if (!Project_Header.Result[idPhysical].LoadCaseExtremes.Keys.Contains(lc.Id))
					{
						XYZ min = new XYZ();
						XYZ max = new XYZ();
						// GetMinMaxValuesReactionsEnvelope returns XYZ bounds. The switch below
						// picks the X, Y or Z component that matches the force, moment or
						// displacement direction.
						Project_Header.GetMinMaxValuesReactionsEnvelope(nodeResultType, envType, rpackage, idLoadCase, out min, out max);

						SdxResultInfo result = Project_Header.Result[idPhysical];

						SdxExtreme ext = SdxExtreme.Create(result);
						ext.IdLoadCase = lc.Id;

						// Bottom and top variants share a component. For example, both FY_BOTTOM
						// and FY_TOP take min.Y and max.Y. Ids outside the listed cases leave the
						// extreme's values as SdxExtreme.Create set them.
						switch (physic.Id)
						{
							case EPhysical.I_EVT_REACTION_FX_BOTTOM:
							case EPhysical.I_EVT_REACTION_FX_TOP:
							case EPhysical.I_EVT_REACTION_MX_BOTTOM:
							case EPhysical.I_EVT_REACTION_MX_TOP:
							case EPhysical.I_EVT_DISPLACEMENT_NODE_UX_BOTTOM:
							case EPhysical.I_EVT_DISPLACEMENT_NODE_UX_TOP:
							case EPhysical.I_EVT_DISPLACEMENT_NODE_RX_BOTTOM:
							case EPhysical.I_EVT_DISPLACEMENT_NODE_RX_TOP:
								ext.MinValue = min.X;
								ext.Max = max.X;
								break;

							case EPhysical.I_EVT_REACTION_FY_BOTTOM:
							case EPhysical.I_EVT_REACTION_FY_TOP:
							case EPhysical.I_EVT_REACTION_MY_BOTTOM:
							case EPhysical.I_EVT_REACTION_MY_TOP:
							case EPhysical.I_EVT_DISPLACEMENT_NODE_UY_BOTTOM:
							case EPhysical.I_EVT_DISPLACEMENT_NODE_UY_TOP:
							case EPhysical.I_EVT_DISPLACEMENT_NODE_RY_BOTTOM:
							case EPhysical.I_EVT_DISPLACEMENT_NODE_RY_TOP:
								ext.MinValue = min.Y;
								ext.Max = max.Y;
								break;

							case EPhysical.I_EVT_REACTION_FZ_BOTTOM:
							case EPhysical.I_EVT_REACTION_FZ_TOP:
							case EPhysical.I_EVT_REACTION_MZ_BOTTOM:
							case EPhysical.I_EVT_REACTION_MZ_TOP:
							case EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_BOTTOM:
							case EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_TOP:
							case EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_BOTTOM:
							case EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_TOP:
								ext.MinValue = min.Z;
								ext.Max = max.Z;
								break;

							default:
								break;
						}

						// The measure range is widened from ext rather than from the raw min and
						// max, so it uses the component chosen above.
						result.LoadCaseExtremes.Add(ext);

						Project_Header.Measure[result.MeasureType].MaxValue = Math.Max(
							Project_Header.Measure[result.MeasureType].MaxValue, ext.Max);

						Project_Header.Measure[result.MeasureType].MinValue = Math.Min(
							Project_Header.Measure[result.MeasureType].MinValue, ext.MinValue);
					}

					// Values are produced only for BoundaryConditions elements, but iNode is
					// incremented for every envelope. Skipped elements therefore leave gaps in the
					// node numbering.
					foreach (NodeResultEnvelope nrEnv in node_env)
					{
						iNode++;

						var el = RevitDocument.GetElement(nrEnv.ElementId);

						if (el is BoundaryConditions)
						{
							long host_member_id = 0;

							BoundaryConditions bc = el as BoundaryConditions;

							// Copies the boundary condition point, which is in Revit internal
							// units. It is used as-is for the display point and converted with
							// feet_to_meter for the node.
							XYZ point = new XYZ(bc.Point.X, bc.Point.Y, bc.Point.Z);

							// The node records the boundary condition's host element as
							// IdRelative.
							host_member_id = bc.HostElementId.Value;

							SdxPhysicalValue val = new SdxPhysicalValue();

							// The suffix of the physical id picks BottomValue or TopValue, and its
							// axis picks X, Y or Z. For example, MY_TOP reads TopValue.Y. Ids
							// outside the listed cases leave Value at its default.
							switch (physic.Id)
							{
								case EPhysical.I_EVT_REACTION_FX_BOTTOM:
								case EPhysical.I_EVT_REACTION_MX_BOTTOM:
								case EPhysical.I_EVT_DISPLACEMENT_NODE_UX_BOTTOM:
								case EPhysical.I_EVT_DISPLACEMENT_NODE_RX_BOTTOM:
									val.Value = nrEnv.BottomValue.X;
									break;

								case EPhysical.I_EVT_REACTION_FX_TOP:
								case EPhysical.I_EVT_REACTION_MX_TOP:
								case EPhysical.I_EVT_DISPLACEMENT_NODE_UX_TOP:
								case EPhysical.I_EVT_DISPLACEMENT_NODE_RX_TOP:
									val.Value = nrEnv.TopValue.X;
									break;

								case EPhysical.I_EVT_REACTION_FY_BOTTOM:
								case EPhysical.I_EVT_REACTION_MY_BOTTOM:
								case EPhysical.I_EVT_DISPLACEMENT_NODE_UY_BOTTOM:
								case EPhysical.I_EVT_DISPLACEMENT_NODE_RY_BOTTOM:
									val.Value = nrEnv.BottomValue.Y;
									break;

								case EPhysical.I_EVT_REACTION_FY_TOP:
								case EPhysical.I_EVT_REACTION_MY_TOP:
								case EPhysical.I_EVT_DISPLACEMENT_NODE_UY_TOP:
								case EPhysical.I_EVT_DISPLACEMENT_NODE_RY_TOP:
									val.Value = nrEnv.TopValue.Y;
									break;

								case EPhysical.I_EVT_REACTION_FZ_BOTTOM:
								case EPhysical.I_EVT_REACTION_MZ_BOTTOM:
								case EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_BOTTOM:
								case EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_BOTTOM:
									val.Value = nrEnv.BottomValue.Z;
									break;

								case EPhysical.I_EVT_REACTION_FZ_TOP:
								case EPhysical.I_EVT_REACTION_MZ_TOP:
								case EPhysical.I_EVT_DISPLACEMENT_NODE_UZ_TOP:
								case EPhysical.I_EVT_DISPLACEMENT_NODE_RZ_TOP:
									val.Value = nrEnv.TopValue.Z;
									break;

								default:
									break;
							}

							val.Point = point;
							val.IdNode = iNode;
							// IdRevit is 0 here, unlike the bar section. The link to the host
							// element is kept only in the node's IdRelative.
							val.IdRevit = 0;

							physic.Add(val);

							// A node is created alongside each value. It is added to this explorer
							// with the same Id as the value's IdNode, which is how the two are
							// paired.
							SdxNode node = SdxNode.Create(null);
							node.IdRevit = 0;
							node.Id = iNode;
							node.IdRobot = 0;
							node.IdRelative = host_member_id;
							// Node coordinates are stored as the internal-unit point multiplied by
							// feet_to_meter.
							node.Set(point.X * feet_to_meter, point.Y * feet_to_meter, point.Z * feet_to_meter);

							this.Add(node);
						} else
						{

							BuiltInCategory bic = (BuiltInCategory)el.Category.Id.Value;
                        }
					}
				}
			}

			// BARRAS ENVELOPE NODOS
			Autodesk.Revit.DB.ResultsBuilder.LinearResultType barPointResultType = ConvertBarNodeTypeResultsEnvelopeSdxToResBuilder(idPhysical);

			List<Autodesk.Revit.DB.ResultsBuilder.LinearResultType> barNodeResultTypes = new List<Autodesk.Revit.DB.ResultsBuilder.LinearResultType>();
            barNodeResultTypes.Add(barPointResultType);

			// Unlike the two sections above, this one always computes min and max, and it merges
			// them into an existing extreme when the load case already has one.
			if (barPointResultType != Autodesk.Revit.DB.ResultsBuilder.LinearResultType.None)
			{
				IList<Autodesk.Revit.DB.ResultsBuilder.BarNodeResultEnvelope> barPoint_env = rpackage.GetBarNodeResultsEnvelopes(rpackage.ElementIds.ToList(), envSetElementIds, barNodeResultTypes);

				if (barPoint_env.Count > 0)
				{
					IsNewEnvelopes = true;

					double min = 0;
					double max = 0;

					Project_Header.GetMinMaxValuesBarsNode(barPointResultType, rpackage, idLoadCase, out min, out max);


					//get min/max vals for loadcase
					SdxLoadCase lc = Project_Header.LoadCase.Single(s => s.Id.Equals(idLoadCase));

					// When an extreme exists, only its bounds are widened. The measure range is
					// updated only in the else branch, where a new extreme is created.
					if (Project_Header.Result[idPhysical].LoadCaseExtremes.Keys.Contains(lc.Id))
					{
						SdxExtreme ext = Project_Header.Result[idPhysical].LoadCaseExtremes[lc.Id];
						ext.Max = Math.Max(ext.Max, max);
						ext.MinValue = Math.Min(ext.MinValue, min);
					} else
					{
						SdxResultInfo result = Project_Header.Result[idPhysical];

						SdxExtreme ext = SdxExtreme.Create(result);
						ext.IdLoadCase = lc.Id;
						ext.MinValue = min;
						ext.Max = max;

						result.LoadCaseExtremes.Add(ext);

						Project_Header.Measure[result.MeasureType].MaxValue = Math.Max(
							Project_Header.Measure[result.MeasureType].MaxValue, max);

						Project_Header.Measure[result.MeasureType].MinValue = Math.Min(
							Project_Header.Measure[result.MeasureType].MinValue, min);
					}

					// iNode continues from the node section, so bar point nodes get ids after the
					// boundary-condition nodes.
					foreach (BarNodeResultEnvelope barEnv in barPoint_env)
					{
						iNode++;

						var el = RevitDocument.GetElement(barEnv.ElementId);

						BuiltInCategory bic = (BuiltInCategory)el.Category.Id.Value;

						//get host member
						AnalyticalMember am = el as AnalyticalMember;
						switch (bic)
						{
							case BuiltInCategory.OST_AnalyticalBeams:
							case BuiltInCategory.OST_AnalyticalBraces:
							case BuiltInCategory.OST_AnalyticalColumns:
							case BuiltInCategory.OST_AnalyticalMember:
							case BuiltInCategory.OST_StructuralColumns:
							case BuiltInCategory.OST_StructuralFraming:

								// For analytical categories the host is the member itself.
								if (bic != BuiltInCategory.OST_AnalyticalColumns 
									&& bic != BuiltInCategory.OST_AnalyticalBraces
									&& bic != BuiltInCategory.OST_AnalyticalBeams)
								{
                                    host_id = el.Id.Value;
                                } else
								{
									host_id = el.Id.Value;
								}

								// Only analytical members have a curve. Other elements in the
								// listed categories still set host_id but add no value.
								if (am != null)
								{

									Curve crv = am.GetCurve();
									XYZ start = crv.GetEndPoint(0);

									XYZ res = null;

									double length = crv.Length;
									double u = 0;

									// barEnv.X is a position along the bar. It is normalized and
									// clamped the same way as the UV points in the bar section.
									u = barEnv.X / (length * feet_to_meter);

									if (u < 0) u = 0;
									if (u > 1) u = 1;

									res = crv.Evaluate(u, true);

									double xx = res.X * feet_to_meter;
									double yy = res.Y * feet_to_meter;
									double zz = res.Z * feet_to_meter;

									SdxPhysicalValue val = new SdxPhysicalValue();

									// I_ENV_BOTTOM reads MaxValue and any other envelope type
									// reads MinValue. ValueXYZ.z repeats the chosen value.
									val.Value = envType == EEnvelopeType.I_ENV_BOTTOM ? barEnv.MaxValue : barEnv.MinValue;
									val.ValueXYZ = new XYZ(0, 0, val.Value);
									val.IdNode = iNode;
									val.IdRevit = 0;

									val.Point = res;

									physic.Add(val);

									// The node is positioned at the evaluated curve point
									// converted with feet_to_meter, and it is tied to the member
									// through IdRelative.
									SdxNode node = SdxNode.Create(null);
									node.IdRevit = 0;
									node.Id = iNode;
									node.IdRobot = 0;
									node.IdRelative = host_id;
									node.Set(xx, yy, zz);

									this.Add(node);
								}

								break;

							default:
								break;
						}
					}
				}
            }

			// SURFACE NODE POINTS ENVELOPE
			Autodesk.Revit.DB.ResultsBuilder.SurfaceResultType SurfResultType = ConvertSurfNodeTypeResultsEnvelopeSdxToResBuilder(idPhysical);

			List<Autodesk.Revit.DB.ResultsBuilder.SurfaceResultType> SurfaceNodeResultTypes = new List<Autodesk.Revit.DB.ResultsBuilder.SurfaceResultType>();
			SurfaceNodeResultTypes.Add(SurfResultType);

			// The extreme bookkeeping follows the bar node section: always compute, then merge
			// into an existing extreme or create a new one that also widens the measure range.
			if (SurfResultType != Autodesk.Revit.DB.ResultsBuilder.SurfaceResultType.None)
			{
				IList<Autodesk.Revit.DB.ResultsBuilder.SurfaceNodeResultEnvelope> SurfPoint_env = rpackage.GetSurfaceNodeResultsEnvelope(rpackage.ElementIds.ToList(), envSetElementIds, SurfaceNodeResultTypes);

				if (SurfPoint_env.Count > 0)
				{
					IsNewEnvelopes = true;

					double min = 0;
					double max = 0;

					Project_Header.GetMinMaxValuesSurfsNode(SurfResultType, rpackage, idLoadCase, out min, out max);


					//get min/max vals for loadcase
					SdxLoadCase lc = Project_Header.LoadCase.Single(s => s.Id.Equals(idLoadCase));

					if (Project_Header.Result[idPhysical].LoadCaseExtremes.Keys.Contains(lc.Id))
					{
						SdxExtreme ext = Project_Header.Result[idPhysical].LoadCaseExtremes[lc.Id];
						ext.Max = Math.Max(ext.Max, max);
						ext.MinValue = Math.Min(ext.MinValue, min);
					}
					else
					{
						SdxResultInfo result = Project_Header.Result[idPhysical];

						SdxExtreme ext = SdxExtreme.Create(result);
						ext.IdLoadCase = lc.Id;
						ext.MinValue = min;
						ext.Max = max;

						result.LoadCaseExtremes.Add(ext);

						Project_Header.Measure[result.MeasureType].MaxValue = Math.Max(
							Project_Header.Measure[result.MeasureType].MaxValue, max);

						Project_Header.Measure[result.MeasureType].MinValue = Math.Min(
							Project_Header.Measure[result.MeasureType].MinValue, min);
					}



					foreach (SurfaceNodeResultEnvelope pointEnv in SurfPoint_env)
					{
						// iNode keeps counting on from the earlier node sections.
						iNode++;

						var el = RevitDocument.GetElement(pointEnv.ElementId);

						BuiltInCategory bic = (BuiltInCategory)el.Category.Id.Value;
						switch (bic)
						{
							case BuiltInCategory.OST_StructuralFoundation:
							case BuiltInCategory.OST_AnalyticalSlab:
							case BuiltInCategory.OST_Walls:
							case BuiltInCategory.OST_AnalyticalPanel:
							case BuiltInCategory.OST_Floors:
							case BuiltInCategory.OST_AreaLoad:
							case BuiltInCategory.OST_WallAnalytical:
							case BuiltInCategory.OST_FloorAnalytical:
								// For the analytical surface categories and area loads, host_id is
								// not assigned here. It keeps whatever value the earlier sections
								// left.
								if (bic != BuiltInCategory.OST_WallAnalytical
									&& bic != BuiltInCategory.OST_AnalyticalSlab
									&& bic != BuiltInCategory.OST_FloorAnalytical
									&& bic != BuiltInCategory.OST_AreaLoad)
                                {
                                    host_id = el.Id.Value;
                                }

								SdxPhysicalValue val = new SdxPhysicalValue();

								// Uses the same selection as the bar node points: MaxValue for
								// I_ENV_BOTTOM and MinValue otherwise.
								val.Value = envType == EEnvelopeType.I_ENV_BOTTOM ? pointEnv.MaxValue : pointEnv.MinValue;
								val.ValueXYZ = new XYZ(0, 0, val.Value);
								val.IdNode = iNode;
								val.IdRevit = 0;

								// Surface point coordinates are divided by feet_to_meter, not
								// multiplied, and the result is used as the display point. The
								// node position is stored in meters.
								var xx = pointEnv.X / feet_to_meter;
								var yy = pointEnv.Y / feet_to_meter;
								var zz = pointEnv.Z / feet_to_meter;

								XYZ p0 = new XYZ(xx, yy, zz);
								val.Point = p0;

								physic.Add(val);

								SdxNode node = SdxNode.Create(null);
								node.IdRevit = 0;
								node.Id = iNode;
								node.IdRobot = 0;
								node.IdRelative = host_id;
								// The node is set from the raw envelope coordinates, without the
								// division applied to the display point above.
								node.Set(pointEnv.X, pointEnv.Y, pointEnv.Z);

								this.Add(node);
								break;

							default:
								break;
						}

					}
				}
			}


			// SURFACES
			Autodesk.Revit.DB.ResultsBuilder.SurfaceResultType SurfType = ConvertSurfTypeResultsEnvelopeSdxToResBuilder(idPhysical);

			// The surface graphs restart node numbering at 0, independently of the earlier node
			// sections.
			if(SurfType != SurfaceResultType.None)
				{
				iNode = 0;

				List<Autodesk.Revit.DB.ResultsBuilder.SurfaceResultType> SurfResultTypes = new List<Autodesk.Revit.DB.ResultsBuilder.SurfaceResultType>();
				SurfResultTypes.Add(SurfType);

				// Each returned envelope carries parallel Points, MaxValues and MinValues lists,
				// which are indexed together in the loop below.
				IList<Autodesk.Revit.DB.ResultsBuilder.SurfaceGraphEnvelope> Surf_envs = rpackage.GetSurfaceGraphsEnvelopes(rpackage.ElementIds.ToList(), envSetElementIds, SurfResultTypes);

				if (Surf_envs.Count > 0)
				{
					IsNewEnvelopes = true;

					//get min/max vals for loadcase
					SdxLoadCase lc = Project_Header.LoadCase.Single(s => s.Id.Equals(idLoadCase));

					// As with the bars and nodes, surface extremes are computed only when the load
					// case has no extreme yet.
					if (!Project_Header.Result[idPhysical].LoadCaseExtremes.Keys.Contains(lc.Id))
					{
						double dMin = 0;
						double dMax = 0;

						Project_Header.GetMinMaxValuesSurfaceEnvelope(SurfType, envType, rpackage, idLoadCase, out dMin, out dMax);

						SdxResultInfo result = Project_Header.Result[idPhysical];

						SdxExtreme ext = SdxExtreme.Create(result);
						ext.IdLoadCase = lc.Id;
						ext.MinValue = dMin;
						ext.Max = dMax;
						result.LoadCaseExtremes.Add(ext);

						Project_Header.Measure[result.MeasureType].MaxValue = Math.Max(
							Project_Header.Measure[result.MeasureType].MaxValue, dMax);

						Project_Header.Measure[result.MeasureType].MinValue = Math.Min(
							Project_Header.Measure[result.MeasureType].MinValue, dMin);
					}

					// host_id is set per surface before its points are read, so every point of one
					// surface carries the same IdRevit.
					foreach (SurfaceGraphEnvelope surfEnv in Surf_envs)
					{
						var el = RevitDocument.GetElement(surfEnv.ElementId);

						BuiltInCategory bic = (BuiltInCategory)el.Category.Id.Value;
						switch (bic)
						{
							case BuiltInCategory.OST_StructuralFoundation:
							case BuiltInCategory.OST_AnalyticalSlab:
							case BuiltInCategory.OST_Walls:
							case BuiltInCategory.OST_AnalyticalPanel:
							case BuiltInCategory.OST_Floors:
							case BuiltInCategory.OST_AreaLoad:
							case BuiltInCategory.OST_WallAnalytical:
							case BuiltInCategory.OST_FloorAnalytical:
							case BuiltInCategory.OST_FoundationSlabAnalytical:
								if (bic == BuiltInCategory.OST_WallAnalytical 
									|| bic == BuiltInCategory.OST_AnalyticalSlab
									|| bic == BuiltInCategory.OST_FloorAnalytical
									|| bic == BuiltInCategory.OST_FoundationSlabAnalytical
									|| bic == BuiltInCategory.OST_AreaLoad)
								{
									// These categories take the element's own id. A category
									// outside the switch keeps host_id from the previous surface.
									host_id = el.Id.Value;
                                } else
								{
                                    host_id = el.Id.Value;
                                }

								break;

							default:
								break;
						}

						// Point numbering restarts for each surface, so IdNode is unique only
						// within one surface.
						iNode = 0;

						for (int iP = 0; iP < surfEnv.Points.Count; iP++)
                        {
							iNode++;

							SdxPhysicalValue val = new SdxPhysicalValue();

							// Each point reads the same index in MaxValues or MinValues, so those
							// lists must be at least as long as Points.
							val.Value = envType == EEnvelopeType.I_ENV_BOTTOM ? surfEnv.MaxValues[iP] : surfEnv.MinValues[iP];
							val.ValueXYZ = new XYZ(0, 0, val.Value);
							val.IdNode = iNode;
							val.IdRevit = host_id;

							// Point coordinates are divided by feet_to_meter, the same way as in
							// the surface node section.
							var xx = surfEnv.Points[iP].X / feet_to_meter;
							var yy = surfEnv.Points[iP].Y / feet_to_meter;
							var zz = surfEnv.Points[iP].Z / feet_to_meter;

							XYZ p0 = new XYZ(xx, yy, zz);
							val.Point = p0;

							physic.Add(val);
						}
					}
				}
			}


			// The data is published only if at least one section returned envelopes. Even then,
			// physic can be empty when every element fell outside the handled categories.
			if (IsNewEnvelopes)
			{
				// Access to the shared visualizer collection is serialized through
				// syncVisualizerComplementaryData, and the collection is keyed by the numeric
				// physical id.
				lock (syncVisualizerComplementaryData)
				{
					Visualizer_ResultComplementaryData.Add((int)physic.Id, physic);
				}
			} else
			{
				// The flag is set after the first message, so a later empty result does not report
				// the error again until something clears the flag.
				if (!Visualizer_IsShowNoResultMessage)
				{
					HandleError(string.Format(ResultsExplorer.Properties.Resources.PARSER_ERROR_ResultsIdsNullOrEmpty, rpackage.AnalysisName));

					Visualizer_IsShowNoResultMessage = true;
				}
			}

			// The handler detaches itself once it finishes, so one subscription runs it only once.
			// This line is reached only when the package or its descriptor was found.
			progressCallback.OnCompleting -= this.Downloader_OnCompleting_ResultComplementary;
		}
	}
}
