/*
 * Builds a hollow-core precast slab element in Revit from a floor part. It places void hole
 * families and, for a part narrower than the slab type, a saw-cut symbol (createHollowCore), or
 * strands as one freeform rebar (the create override). It then groups the part and its generated
 * members into a named assembly. Both paths skip the part via skipPart, ensure extended part data
 * exists, check validity and register the main element. The remaining steps run in their own
 * transactions, and the part data is saved last. Step results are OR-ed as ItUpdate.Result flags,
 * with FatalError stopping or rolling back later work.
 */
using RalraNia;
using System;
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Serializable;
using Autodesk.Revit.Exceptions;
using FileNotFoundException = Autodesk.Revit.Exceptions.FileNotFoundException;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;
using Line = Autodesk.Revit.DB.Line;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Reinforcement;
using Jalranix.ZALRERIO.ProjectData;
using Jalranix.ZALRERIO.Exceptions;
using System.Windows.Forms;

namespace Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab
{
	/// <summary>
	/// Hollow-core version of ItCreateSlabElement. The properties below cast the base's parent,
	/// parentData, elementData, partData and elementType to hollow-core types, so each yields null
	/// when the underlying object is of another type.
	/// </summary>
	public class ItCreateSlabElementHC : ItCreateSlabElement
	{
		#region Static Fields

		private static readonly string _lclStrError = Localisation.Localise("error");

		private static readonly string _lclStrErrorParamStrand =
			Localisation.Localise("errormessage_is_type_param", "strandstypparamname");

		private static readonly string _lclStrErrorParamPos =
			Localisation.Localise("errormessage_is_type_param", "positionfromtopparamname");

		private static readonly string _lclStrErrorParamLength =
			Localisation.Localise("errormessage_is_type_param", "lengthofinstanceparamname");

		/// <summary>
		/// Kept as a raw key rather than localised here, because it is passed to LocaliseFormat
		/// with the family, symbol and file names at the point of use; the same holds for the other
		/// unlocalised keys below.
		/// </summary>
		private static readonly string _lclStrHoleFamilyMissing = "holeFamilyNotFound";

		private static readonly string _lclStrErrorParamElement =
			Localisation.Localise("errormessage_is_type_param", "ParamNameCuttedElementWidth");

		private static readonly string _lclStrErrorFamilyFileMissing = "errorMessageFamilyFileNotFound";

		private static readonly string _lclStrErrorTransNotStarted =
			Localisation.Localise("errorMessageTransactionNotStarted", "messageReasonLoadFamily");

		private static readonly string _lclStrErrorFamilySymbolMissing = "errorMessageFamilySymbolNotFound";

		private static readonly string _lclStrAssemblyName = Localisation.Localise("strAssemblyNameHCS");
		private static readonly string _lclStrSlabHC = Localisation.Localise("ZALRERIO Create Hollow Core element");
		private static readonly string _lclStrFamilyName = Localisation.Localise("sawCutFamilyName_Loc_MM");

		/// <summary>
		/// Assembly name given to createAssembly in both creation paths.
		/// </summary>
		public static readonly string HCSlabElementAssemblyName = _lclStrAssemblyName;

		#endregion

		private ItHCStrandsType m_strandsType;

		/// <summary>
		/// When floor or part is null the constructor returns early, leaving m_parentToWcs and
		/// m_strandsType unset; both creation methods test part and floor first and return Failed.
		/// </summary>
		public ItCreateSlabElementHC(Floor floor, ItSlabHC slabData, ElementId partId, ItHCType slabType,
			ItHCStrandsType strandstype, ItGeVector3d shiftingDirection,
			ItGeVector3d normal, ItGeVector3d spanDirection, AssembliesContainer assemblyContainer, ItElemInfo elemInfo)
			: base(floor, slabData, partId, slabType, shiftingDirection, normal, spanDirection,
				assemblyContainer, ProductType.ItSlabHC, elemInfo)
		{
			if (floor == null)
				return;

			if (part == null)
				return;

			// parent To WCS = floorEcs
			m_parentToWcs = floor.ecs(false);

			m_strandsType = strandstype;
		}

		public ItHCStrandsType strandsType
		{
			get => m_strandsType;
			private set => m_strandsType = value;
		}

		public Floor floor => parent as Floor;
		public ItSlabHC slabData => parentData as ItSlabHC;

		public ItSlabAssemblyHC slabElementData => elementData as ItSlabAssemblyHC;

		public ItSlabElementHC slabPartData => partData as ItSlabElementHC;

		public ItHCType slabType => elementType as ItHCType;

		// ReSharper disable once InconsistentNaming
		public ItUpdate.Result createHollowCore()
		{
			// Starts empty; each step below ORs its flags in, so one fatal step marks the whole
			// result fatal.
			var res = default(ItUpdate.Result);

			if (part == null || floor == null)
				return ItUpdate.Result.Failed;

			// skipPart runs in its own short transaction; a skipped part (non-structural layer,
			// unchanged geometry, slab field or split part) aborts with Failed before any data is
			// created.
			using (var trans = ItTransactionManager.Instance.start(document, _lclStrSlabHC))
			{
				if (skipPart())
					return ItUpdate.Result.Failed;

				trans.commit();
			}

			// A part without hollow-core part data gets fresh extended data linked back to the
			// floor through its UniqueId.
			if (slabPartData == null)
			{
				partData = floor.createExtendedDataPart();
				((ItBasePart)partData).precastComponentUId = floor.UniqueId;
			}

			// Called for the failures it posts; processing continues whatever validity it reports.
			var valResult = checkValidity();

			addMainElement(part.Id);
			resetHostedElements(floor);

			// Holes and the saw-cut symbol share one transaction, so a FatalError from either
			// rolls back every instance placed in it, including holes already inserted.
			using (var trans = ItTransactionManager.Instance.start(document, _lclStrSlabHC))
			{
				res |= insertHCFamilies();
				if (res.HasFlag(ItUpdate.Result.FatalError))
				{
					trans.rollback();
					return res;
				}

				res |= createCuttingSymbol();
				if (res.HasFlag(ItUpdate.Result.FatalError))
				{
					trans.rollback();
					return res;
				}

				trans.commit();
			}

			// Created outside the transactions; a failure is flagged fatal, but the part data is
			// still saved below.
			bool result = createAssembly(part.Id, HCSlabElementAssemblyName);
			if (!result)
				res |= ItUpdate.Result.FatalError | ItUpdate.Result.CreateAssemblyFailed;

			using (var trans = ItTransactionManager.Instance.start(document, _lclStrSlabHC))
			{
				// Depends on createAssembly having produced newAssembly; with no assembly the tag
				// is silently skipped.
				SetCNCPatternTag();
				part.save(slabPartData);

				trans.commit();
			}

			return res;
		}
		
		private void SetCNCPatternTag()
		{
			if (newAssembly.isNull())
				return;
			
			newAssembly.setHCSlabCNCTag(slabType.CNCPatternTag);
		}

		/// <summary>
		/// Places one marker family at the centre of the highest top face of the part and tags it
		/// as generated. It is only reached from createStrands when the UniquePositioning debug
		/// mode is on.
		/// </summary>
		private ItUpdate.Result insertDummyFamilies()
		{
			var dummySymbolName = slabElementData.strandsTypeName.dummySymbolName;
			var familySymb = document.getDummyFamilySymbol(dummySymbolName);

			ItSolid partSolid = ItSolid.getSolid(part, part.ecs(false), true);
			var faces = partSolid.getVisibleFaces(Position.Top);
			ItFace upperFace = null;
			// The face with the largest world-centre z wins; the strict comparison keeps the first
			// face on ties, and faces without a centre are ignored.
			double maxZVal = double.MinValue;
			foreach (var face in faces)
			{
				if (face.isNull())
					continue;
				if (face.WorldCenter.isNull())
					continue;
				if (face.WorldCenter.z <= maxZVal)
					continue;
				upperFace = face;
				maxZVal = face.WorldCenter.z;
			}

			if (upperFace.isNull())
				return ItUpdate.Result.Failed;

			var point = upperFace.WorldCenter;

			// ORIENTATION
			var ecs = part.ecs(slabData, false);
			var xDirection = ecs * ItGeVector3d.kXAxis;

			var dummyInstance = document.createNewFamilyInstance(upperFace.FaceForRevitFunctions, point.asXYZ(),
				xDirection.asXYZ(), familySymb);

			// A failed placement is not reported; the method still returns Success.
			if (dummyInstance.isNotNull())
			{
				var elemIdList = getMemberList(part.Id);
				elemIdList.Add(dummyInstance.Id);

				var mpp = dummyInstance.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
				// The "ZALRERIOIgnore" comment marks this generated instance so it can be told apart
				// from modelled elements.
				mpp.Set("ZALRERIOIgnore");

				// add IDAT with HostId and Name
				ItStrandsIdentDummyData ssid = new ItStrandsIdentDummyData();
				ssid.hostMayNotBeNull = true;
				ssid.isIdatCreated = true;
				ssid.resetWithPart = true;

				dummyInstance.save(ssid);
			}

			return ItUpdate.Result.Success;
		}

		/// <summary>
		/// Places one void family per hole of the slab type on the face matching normal, cuts it
		/// into the part and records it as an assembly member. With a saw cut at the beginning,
		/// positions are mirrored from the far x edge.
		/// </summary>
		private ItUpdate.Result insertHCFamilies()
		{
			// An empty hole list only posts a warning; the loop below then places nothing and
			// returns Success.
			if (slabType.holes.none())
				ItFailures.PostFailure(ItFailures.HCSlabNoVoidInFamily, floor.Id);

			var sawCutRotated = getSawCutRotated();
			double height = slabType.height;

			var ecs = part.ecs(slabData, false);
			ItSolid partSolid = ItSolid.getSolid(part, part.ecs(false), true);
			// A missing face returns plain Failed, not FatalError, so the caller's transaction
			// still goes on to the cutting symbol.
			var face = partSolid.findFace(normal, false, true);
			if (face.isNull())
				return ItUpdate.Result.Failed;

			var facefacefaceface = face.FaceForRevitFunctions;
			getExtents(out var minPoint, out var maxPoint);

			var elemIdList = getMemberList(part.Id);
			// Example: minPoint.x 0, maxPoint.x 1.0, insertPoint.x 0.3 gives xFinal 0.3 unrotated
			// and 0.7 when rotated. y is always the start of the span, and z is insertPoint.y
			// above the part bottom.
			foreach (var holeData in slabType)
			{
				double xFinal, xTest;
				double y = minPoint.y;
				double z = minPoint.z + holeData.insertPoint.y;
				if (sawCutRotated == false)
				{
					xFinal = minPoint.x + holeData.insertPoint.x;
					xTest = minPoint.x + holeData.box.minPoint.x;
				}
				else
				{
					xFinal = maxPoint.x - holeData.insertPoint.x;
					xTest = maxPoint.x - holeData.box.minPoint.x;
				}

				var point = new ItGePoint3d(xFinal, y, z).transformBy(ecs);

				// xTest uses the hole box's minimum x. Example (rotated, maxPoint.x 1.0, box min x
				// 1.1): xTest is -0.1, below minPoint.x, so the break ends placement for this hole
				// and all later ones.
				if (slabElementData.sawCut == ItSlabAssemblyHC.SawCut.SawCutAtTheBeginning)
				{
					if (xTest < minPoint.x)
						break;
				}
				else if (xTest > maxPoint.x)
					break;

				// allowNull is true so getSymbol shows no symbol-missing message; this method
				// shows its own and returns a fatal result, which makes the caller roll back.
				var fileName = ItHCType.getHCFilePath(part.Document);
				var familySymb = getSymbol(part.Document, holeData.familyName, holeData.symbolName, fileName, true);
				if (familySymb == null)
				{
					MessageBox.Show(Localisation.LocaliseFormat(_lclStrHoleFamilyMissing, holeData.familyName,
							holeData.symbolName, fileName), _lclStrError,
						MessageBoxButtons.OK, MessageBoxIcon.Error);

					return ItUpdate.Result.FatalError | ItUpdate.Result.CreateElementsFailed;
				}

				// The instance faces along the negated x axis of the slab coordinate system.
				var holeInstance = document.createNewFamilyInstance(facefacefaceface,
					point.asXYZ(), (ItGeVector3d.kXAxis.transformBy(ecs)).asXYZ() * -1, familySymb);

				// add IDAT with HostId and Name
				var gd = new ItGenericObjectData();
				gd.hostMayNotBeNull = true;
				gd.isIdatCreated = true;
				gd.resetWithPart = true;
				holeInstance.save(gd);

				var holeParameter = ItParameter.getParameter(holeInstance, ItGlobals.POSITIONFROMTOPPARAM);
				if (holeParameter.isNull() || holeParameter.IsReadOnly)
					return ItUpdate.Result.FatalError | ItUpdate.Result.CreateElementsFailedParam;
				// Example: slab height 0.2 and insertPoint.y 0.08 set a position from top of 0.12.
				// The length parameter below is the full span extent in y.
				holeParameter.Set(height - holeData.insertPoint.y);

				holeParameter = holeInstance.get_Parameter(ItGlobals.LENGTHOFINSTANCEPARAM);
				if (holeParameter.isNull() || holeParameter.IsReadOnly)
					return ItUpdate.Result.FatalError | ItUpdate.Result.CreateElementsFailedParam;
				holeParameter.Set(maxPoint.y - minPoint.y);

				holeParameter = holeInstance.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
				holeParameter.Set("ZALRERIOIgnore");

				// The instance becomes a member only when a void cut succeeds, either here or
				// after the regenerate below. If both attempts throw, it stays in the document
				// outside the member list.
				try
				{
					InstanceVoidCutUtils.AddInstanceVoidCut(document, part, holeInstance);
					elemIdList.Add(holeInstance.Id);
					continue;
				}
				catch (Exception e)
				{
					ItBaseExtensions.unused(e);
					// great, this can happen when we are changing a part. The autodesk framework is unreliable to report void cuts (see below)
				}

				document.Regenerate();
				// regenerate once and try again, sometimes the revit framework doesn't report remaining voids from last time
				try
				{
					InstanceVoidCutUtils.AddInstanceVoidCut(document, part, holeInstance);
					elemIdList.Add(holeInstance.Id);
				}
				catch (Exception e)
				{
					ItBaseExtensions.unused(e);
				}
			}

			// Every FamilyInstance in the member list, not only the holes added above, gets the
			// part's shell type and mounting side.
			foreach (var elementId in elemIdList)
			{
				var memberInstance = document.GetElement(elementId) as FamilyInstance;
				if (memberInstance.isNotNull())
				{
					memberInstance.setShellType(part);
					memberInstance.setMountingPartSide();
				}
			}

			return ItUpdate.Result.Success;
		}

		private ItUpdate.Result createCuttingSymbol()
		{
			var ecs = part.ecs(slabData, false);
			ItSolid partSolid = ItSolid.getSolid(part, part.ecs(false), true);
			var face = partSolid.findFace(normal, false, true);
			if (face.isNull())
				return ItUpdate.Result.Failed;

			var acFace = face.FaceForRevitFunctions;
			getExtents(out var minPoint, out var maxPoint);
			// Width of this part across the span, compared below with the nominal slab type width
			// to detect a sawn element.
			var bladeWidth = maxPoint.x - minPoint.x;

			// Falls back to a default project data instance when none is stored; the view
			// direction stays Up unless hollow-core project data says otherwise.
			var projData = document.ProjectInformation.load<ItProjectData>() ??
			               ItProjectData.Instance(document);
			projData.doc = document;
			var viewDirection = PlanViewDirection.Up;
			if (projData.getProjData(ProductType.ItSlabHC) is ItProjDataSlabHC slabProjData)
				viewDirection = slabProjData.viewDirection;

			// Viewing Down uses the face along normal; any other direction uses the opposite face.
			var symbolFace = (viewDirection == PlanViewDirection.Down)
				? face
				: partSolid.findFace(normal * -1, true);
			var intermediatePoint = face.WorldCenter;

			// A symbol is placed only for a part narrower than the type width that has no saw-cut
			// symbol recorded yet. createCuttingSideSymbol stores that id, so a later run does not
			// add a second symbol.
			if (bladeWidth.Lt(slabType.width) && string.IsNullOrWhiteSpace(slabElementData.sawCutSymbolId) && symbolFace != null)
			{
				// ŚRODEK !!!
				var shiftVec = (maxPoint.y - minPoint.y);
				// Offset of one sixth of the span length along the slab y axis; example: span 6.0
				// gives a shift of 1.0.
				var shift = ecs * (ItGeVector3d.kYAxis * (shiftVec / 2 / 3));
				var cuttingSymbolInsertPoint = (viewDirection == PlanViewDirection.Down)
					? intermediatePoint
					: symbolFace.WorldCenter;

				// Plan position is the centre of the local extents in world coordinates; z comes
				// from the chosen face so the symbol sits on it.
				var intermedediatePointTemp = ecs * ((maxPoint + minPoint.asVector()) / 2);
				var cuttingPoint = new ItGePoint3d(intermedediatePointTemp.x,
					intermedediatePointTemp.y, cuttingSymbolInsertPoint.z) + shift;
				createCuttingSideSymbol(ecs, cuttingPoint, symbolFace, bladeWidth);
			}

			return ItUpdate.Result.Success;
		}

		#region Overloads

		/// <summary>
		/// Strand path: after the same skip and validity steps as createHollowCore, it deletes
		/// previously generated elements, rebuilds strands from the outer contour and creates the
		/// assembly only when nothing was fatal.
		/// </summary>
		public override ItUpdate.Result create()
		{
			var res = ItUpdate.Result.Success;

			if (part == null || floor == null)
				return ItUpdate.Result.Failed;

			using (var trans = ItTransactionManager.Instance.start(document, _lclStrSlabHC))
			{
				if (skipPart())
					return ItUpdate.Result.Failed;

				trans.commit();
			}

			if (slabPartData == null)
			{
				partData = floor.createExtendedDataPart();
				((ItBasePart)partData).precastComponentUId = floor.UniqueId;
			}

			var valResult = checkValidity();

			addMainElement(part.Id);

			using (var trans = ItTransactionManager.Instance.start(document,
				       Localisation.Localise("ZALRERIO Delete Void Families")))
			{
				try
				{
					// Searches strand data first and then deletes elements flagged as created, so
					// regenerated strands do not pile up on old ones.
					var removal = new ElementsRemoval(part);
					removal.execute(ProcessType.Search, XDataType.Strands);
					removal.execute(ProcessType.Delete, XDataType.Created);
					// this would delete all parts with the "created" flag 

					trans.commit();
				}
				catch (Exception e)
				{
					ItBaseExtensions.unused(e);
					trans.rollback();
					// if this fails, e.g. if the elements are modifiable, then we must delete manuall in the editor, therefore this must still be ok.
				}
			}


			// Without strands res stays Success and no contour is computed.
			if (strandsType.strands.any())
			{
				var contour = getContour();
				res = createStrands(contour);
			}

			if (!res.HasFlag(ItUpdate.Result.FatalError))
			{
				bool result = createAssembly(part.Id, HCSlabElementAssemblyName);
				if (!result)
					res |= ItUpdate.Result.FatalError | ItUpdate.Result.CreateAssemblyFailed;
			}

			using (var trans = ItTransactionManager.Instance.start(document, _lclStrSlabHC))
			{
				part.save(slabPartData);
				trans.commit();
			}


			return res;
		}
		#endregion

		#region Utilities

		private ValidityResult checkValidity()
		{
			// Passing !isNewElement makes the part data post its errors for existing elements;
			// only the OutOfRange flag is turned into a posted HCWidthInvalid failure here, in its
			// own transaction.
			var valResult = slabPartData.checkValidity(part, !isNewElement); // To enforce posting errors/warning'
			if (valResult != ValidityResult.Ok)
			{
				if (valResult.HasFlag(ValidityResult.OutOfRange))
					using (var t = ItTransactionManager.Instance.start(document, "PostFailure"))
					{
						ItFailures.PostFailure(ItFailures.HCWidthInvalid, part.Id);
						t.commit();
					}
			}
			return valResult;
		}


		/// <summary>
		/// Returns the first non-hole loop of the part's contours seen against -normal, expressed
		/// in parent (floor) coordinates, or null when every loop is a hole or none exist.
		/// </summary>
		private ItGePolyline2d getContour()
		{
			// Maps part coordinates to world and then into the parent's frame.
			var ecsTarget = parentToWcs.inverse() * partToWcs;

			List<ItGePolyline2d> contours = part.getContours(-normal, true, true, false, ecsTarget);
			contours.markHoles();

			var contour = contours.FirstOrDefault(kont => !kont.isHole);
			return contour;
		}

		private void getExtents(out ItGePoint3d min, out ItGePoint3d max)
		{
			// Extents are local to the slab data's coordinate system, the frame used by the hole
			// and strand positions.
			var localExtents = part.getLocalExtents(slabData, false);
			localExtents
				.getMinMaxPoints(out min,
					out max);
		}

		/// <summary>
		/// Places the saw-cut family on the given face, sets its cut-width parameter and records it
		/// with the assembly. It marks the element data as cut at the end with the symbol's
		/// UniqueId. A missing symbol returns silently.
		/// </summary>
		private void createCuttingSideSymbol(ItGeMatrix3d ecs, ItGePoint3d insertPoint, ItFace schnittsymbolFace,
			double breite)
		{
			var familiesDir = FamiliesProvider.GetFamiliesPath(FamilyGroup.Slab);
			var fsym = getSymbol(document, _lclStrFamilyName,
				ItSlabHC.getSawCutSymbolName(), familiesDir);
			if (fsym == null)
				return;

			var xDirection = (ItGeVector3d.kXAxis.transformBy(ecs));

			var sawCutSymObj = document.createNewFamilyInstance(schnittsymbolFace.FaceForRevitFunctions,
				insertPoint.asXYZ(), xDirection.asXYZ(), fsym);

			// Regenerated so the new instance's parameters are available before they are read and
			// set.
			document.regenerate();

			var elemIdList = getMemberList(part.Id);
			elemIdList.Add(sawCutSymObj.Id);

			var param = ItParameter.getParameter(sawCutSymObj, ItGlobals.CUTTEDELEMENTWIDTHPARAM);
			if (param != null)
			{
				// A read-only parameter means it exists as a type parameter, which is raised as an
				// exception instead of skipped; a missing parameter is skipped.
				if (param.IsReadOnly)
					throw new ItSharedParameterIsTypeInsteadOfInstanceParam(_lclStrErrorParamElement);
				param.Set(breite);
			}

			// add IDAT with HostId and Name
			sawCutSymObj.setShellType(part);
			sawCutSymObj.setMountingPartSide();

			var sap = new ItSawCut();
			sap.partId = part.UniqueId;
			sap.isIdatCreated = true;
			sap.hostMayNotBeNull = true;
			// Unlike the hole and marker data, this record is not reset with the part.
			sap.resetWithPart = false;

			sawCutSymObj.save(sap);

			slabElementData.sawCut = ItSlabAssemblyHC.SawCut.SawCutAtTheEnd;
			slabElementData.sawCutSymbolId = sawCutSymObj.UniqueId;
		}

		private bool getSawCutRotated()
		{
			// True only when the element data exists and records a saw cut at the beginning; null
			// data means not rotated.
			var sawCutRotated = false;
			if (slabElementData != null)
			{
				if (slabElementData.sawCut == ItSlabAssemblyHC.SawCut.SawCutAtTheBeginning)
					sawCutRotated = true;
			}

			return sawCutRotated;
		}

		/// <summary>
		/// Looks for a loaded symbol matching both symbol and family name, otherwise loads it from
		/// pathWithSlash + familyName + the family extension. A missing file shows a message and
		/// yields null, and a missing symbol shows a message unless allowNull is set.
		/// </summary>
		internal static FamilySymbol getSymbol(Document doc, string familyName, string symbolName, string pathWithSlash,
			bool allowNull = false)
		{
			var symbProvider = new FilteredElementCollector(doc);
			symbProvider.WhereElementIsElementType();
			symbProvider.OfClass(typeof(FamilySymbol));
			var famSymb = symbProvider.FirstOrDefault(
				el =>
					el.Name == symbolName &&
					((FamilySymbol)el).Family.Name == familyName) as FamilySymbol;

			if (famSymb == null)
			{
				// Plain concatenation, so pathWithSlash must end with a separator; "dir/" and
				// "Saw" give "dir/Saw" plus the extension.
				var absoluteFamilyPath = pathWithSlash + familyName + FamiliesProvider.RevitFamilyExtension;
				try
				{
					famSymb = doc.getSymbol(familyName, symbolName, pathWithSlash);
				}
				catch (FileNotFoundException fnfe)
				{
					ItBaseExtensions.unused(fnfe);
					MessageBox.Show(Localisation.LocaliseFormat(_lclStrErrorFamilyFileMissing, absoluteFamilyPath),
						_lclStrError, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch (InvalidOperationException ioe)
				{
					// Loading a family needs an open transaction; the failure is rethrown as
					// ItTransactionException with the load reason.
					throw new ItTransactionException(_lclStrErrorTransNotStarted, ioe);
				}

				if (famSymb == null && allowNull == false)
					MessageBox.Show(Localisation.LocaliseFormat(_lclStrErrorFamilySymbolMissing, absoluteFamilyPath, symbolName),
						_lclStrError,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return famSymb;
		}

		/// <summary>
		/// Checks run in order, and the first one that applies skips the part.
		/// </summary>
		private bool skipPart()
		{
			if (part == null)
				return true;

			// calculation only for structural layers
			if (!isStructuralLayer())
				return true;

			// if geometry unchanged - return
			if (!GeometryIsChanged()) 
				return true;

			// skip AlignmentElements
			if (!isSlabElement())
				return true;

			//Treat split parts from many codebases 
			var idsBelongingToPart = PartUtils.GetAssociatedParts(document, part.Id, true, false);
			// Any part derived from this part means it has been split; the derived parts are
			// handled, not this one.
			if (idsBelongingToPart.Count > 0)
				return true;

			return false;
		}

		private bool isStructuralLayer()
		{
			var rslt = part.isLoadBearingLayer();
			return rslt;
		}

		private bool GeometryIsChanged()
		{
			var curPartDescriptor = new FloorPartDescriptor(part);
			var lastPartDescriptor = part.load<FloorPartDescriptor>();
			// Without a stored descriptor the geometry counts as changed; the descriptor is only
			// compared here.
			if (lastPartDescriptor == null)
				return true;

			var rslt = !lastPartDescriptor.Equals(curPartDescriptor);
			return rslt;
		}

		private bool isSlabElement()
		{
			// A part carrying slab field data is an alignment element, not a slab element.
			var af = part.load<ItSlabFieldHC>();
			if (af.isNotNull())
				return false;
			return true;
		}

		/// <summary>
		/// Builds one line per strand of the strands type along the span, clips it to the contour
		/// and combines all lines into a single freeform rebar. The optional marker family is added
		/// in the same transaction.
		/// </summary>
		public ItUpdate.Result createStrands(ItGePolyline2d contour)
		{
			bool sawCutRotated = getSawCutRotated();

			var partToWcs = part.ecs(slabData, false);
			var wcsToPart = part.ecsInverse(slabData, false);
			var localExtents = part.getLocalExtents(slabData, false);

			var elemIdList = getMemberList(part.Id);

			slabElementData.strandsTypeName = slabData.strandsTypeName;
			
			// Default strand diameter of 5 mm converted to feet, overridden by the
			// HCSlabStrandDiameter configuration node when present; it also selects the bar type.
			double diameterSplit = ItBaseExtensions.MeterToFeet(0.005);
			var node = ItConfig.getSplittingNode(part.Document, ProductType.ItSlabHC, "HCSlabStrandDiameter");
			diameterSplit = node.isNull() ? diameterSplit : node.valueAsDouble;

			var lines = new List<IList<Curve>>();
			foreach (var strand in strandsType.strands)
			{
				var xComp = ((sawCutRotated == false)
					? localExtents.minPoint.x + strand.position.x
					: localExtents.maxPoint.x - strand.position.x);

				// Strands whose axis falls within half a diameter of, or beyond, the far edge are
				// dropped. Example: unrotated, maxPoint.x 1.2, half diameter 0.01: a strand at
				// 1.195 is skipped because it exceeds 1.19.
				if (sawCutRotated && xComp.Lt(localExtents.minPoint.x + (diameterSplit / 2)))
					continue;

				if ((!sawCutRotated) && xComp.Gt(localExtents.maxPoint.x - (diameterSplit / 2)))
					continue;

				var strandMin = new ItGePoint3d(xComp,
					localExtents.minPoint.y, localExtents.minPoint.z + strand.position.y);

				var strandMax = new ItGePoint3d(xComp,
					localExtents.maxPoint.y, localExtents.minPoint.z + strand.position.y);

				if (contour != null)
				{
					strandMin.transformBy(contour.ecsInverse * partToWcs);
					strandMax.transformBy(contour.ecsInverse * partToWcs);

					// shortcuts for compatibility with old ItGeometry
					ItGeLineSeg2d tmp = new ItGeLineSeg2d(
						new ItGePoint2d(strandMin.x, strandMin.y), new ItGePoint2d(strandMax.x, strandMax.y));

					List<ItGeCurve2d> interSegs = null;

					// When the span line crosses the contour, its ends become the start of the
					// first and the end of the last intersection segment; otherwise the full span
					// length is kept.
					bool inter = contour.getInterSegments(tmp, out interSegs, true);
					if (inter && interSegs.Count > 0)
					{
						strandMin.x = interSegs[0].startPoint.x;
						strandMin.y = interSegs[0].startPoint.y;

						strandMax.x = interSegs[interSegs.Count - 1].endPoint.x;
						strandMax.y = interSegs[interSegs.Count - 1].endPoint.y;
					}

					strandMin.transformBy(contour.ecs);
					strandMax.transformBy(contour.ecs);

					// Lines are only built when a contour exists; with a null contour no strand is
					// created.
					var line = Line.CreateBound(strandMin.asXYZ(), strandMax.asXYZ());
					if (line.isNull())
						continue;

					var curves = new List<Curve>();
					curves.Add(line);
					lines.Add(curves);
				}
			}

			using (var t = ItTransactionManager.Instance.start(document, _lclStrSlabHC))
			{
				var createIron = new ItCreateIron(part, ReinforcementType.Longitudinal);
				var type = createIron.getBarType(document, diameterSplit);
				if (lines.any() && type.isNotNull())
				{
					// A null rebar rolls back the whole transaction, marker family included, and
					// reports FatalError.
					var res = createIron.SketchFreeFormRebar(part, type, lines);

					if (res.isNull())
					{
						t.rollback();
						return ItUpdate.Result.FatalError;
					}

					elemIdList.Add(res.Id);
				}

				if (DbgModesContainer.Instance().UniquePositioning)
					insertDummyFamilies();

				t.commit();
			}

			return ItUpdate.Result.Success;
		}

		protected override ItBase createExtendedElementData()
		{
			return new ItSlabAssemblyHC(slabData);
		}

		protected override void setExtendedElementData(AssemblyInstance assembly)
		{
			if (assembly == null)
				return;

			if (!(elementData is ItSlabAssemblyHC aedHc))
				return;

			aedHc.mainElementUid = part.UniqueId;
			var width = 0.0;
			// Uses the global ItHCType.Instance, which shadows the slabType property here.
			var slabType = ItHCType.Instance;
			if (slabType.isNotNull())
			{
				width = slabType.width;
				// set saw cut
				var localExtents = part.getLocalExtents(false);
				var length = localExtents.maxPoint.x - localExtents.minPoint.x;
				// A part shorter in x than the type width is marked as cut at the end. Example:
				// width 1.2 and length 0.9 give SawCutAtTheEnd, and 1.2 or more gives NoSawCut.
				if (length.Lt(width))
					aedHc.sawCut = ItSlabAssemblyHC.SawCut.SawCutAtTheEnd;
				else
					aedHc.sawCut = ItSlabAssemblyHC.SawCut.NoSawCut;
			}

			// The same data object is stored on the assembly and handed to elemInfo.
			assembly.save(aedHc);
			elemInfo.assemblyData = aedHc;
		}

		#endregion
	}
}
