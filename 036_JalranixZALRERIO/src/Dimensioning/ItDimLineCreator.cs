/*
 * Builds Revit linear dimensions for one precast part, or for an assembly when no part is given,
 * in a single view. The constructor resolves the two spacing distances and the dimension type from
 * the options, falling back to the configuration file. Init projects the solids' profile polylines
 * into view coordinates and records the extreme referenced vertices and edges on all four sides.
 * Later calls read that shared state: addComponentDimensionLines, dimensionExtents and
 * addMountingPartDimensions fill dimensionLines, and createDimensions minimizes those lines,
 * stacks them outward from the part's box and creates tagged Dimension elements. minimize, the add
 * methods and createDimensions throw InvalidOperationException until Init has succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Config;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.UserInterface;

namespace Jalranix.ZALRERIO.Dimensioning
{

	public class ItDimLineCreator
	{
		/// <summary>
		/// The dimensioned part; when null, every extents and coordinate-system lookup uses
		/// assembly instead.
		/// </summary>
		private RevitElement<Autodesk.Revit.DB.Part> component { get;  set; }

		private Autodesk.Revit.DB.AssemblyInstance assembly { get;  set; }

		/// <summary>
		/// Local extents of the part or assembly, captured in initGeometry and reset to null when
		/// no profile polylines were found.
		/// </summary>
		private ItGeBoundBlock3d componentExtents { get;  set; }

		/// <summary>
		/// Center of the part or assembly in view coordinates; each left/right and below/above
		/// choice compares a point's x or y with this one.
		/// </summary>
		private ItGePoint3d midpoint { get;  set; }

		private Autodesk.Revit.DB.View view { get;  set; }

		/// <summary>
		/// The negated view direction, handed to the contour extraction; the opposite sign is used
		/// for the second contour set built when openings are dimensioned.
		/// </summary>
		private ItGeVector3d viewDirection { get;  set; }

		/// <summary>
		/// Unit vectors along the view's right and up directions in world space, used to offset and
		/// stack the dimension lines in createDimensions.
		/// </summary>
		private ItGeVector3d xVec { get;  set; }

		private ItGeVector3d yVec { get;  set; }

		/// <summary>
		/// Maps view coordinates to world coordinates; points stored on dimension lines are
		/// converted with it, so they are in world coordinates.
		/// </summary>
		private ItGeMatrix3d matEcsViewToWcs { get;  set; }

		/// <summary>
		/// Inverse of matEcsViewToWcs; moves world geometry into view coordinates, where x means
		/// left/right and y means below/above.
		/// </summary>
		private ItGeMatrix3d matWcsToEcsView { get;  set; }

		/// <summary>
		/// Every line collected so far; createDimensions turns each line with at least two
		/// references into one Revit dimension.
		/// </summary>
		private List<ItLineToDimension> dimensionLines { get;  set; }

		/// <summary>
		/// Profile polylines of the part solids visible in the view; each carries its own ecs that
		/// maps its 2D plane into world space.
		/// </summary>
		List<ItGePolyline2d> polyLst = null;

		/// <summary>
		/// References of the leftmost, rightmost, lowest and highest referenced contour vertices,
		/// found by setContourReference.
		/// </summary>
		private Reference refContourLeft;

		private Reference refContourRight;

		private Reference refContourBelow;

		private Reference refContourAbove;

		/// <summary>
		/// Edge references of axis-parallel profile curves lying on the extreme left, right, lower
		/// or upper coordinate; they stay null when no such curve has an edge reference.
		/// </summary>
		private Reference refEdgeLeft;

		private Reference refEdgeRight;

		private Reference refEdgeBelow;

		private Reference refEdgeAbove;

		/// <summary>
		/// World positions of the extreme contour vertices matching the refContour fields; all are
		/// null when initGeometry found no polylines.
		/// </summary>
		private ItGePoint3d posContourLeft;

		private ItGePoint3d posContourRight;

		private ItGePoint3d posContourBelow;

		private ItGePoint3d posContourAbove;

		/// <summary>
		/// Selects the product-specific base path used when reading the configuration file.
		/// </summary>
		private ProductType productType;

		/// <summary>
		/// The resolved dimension type; null when none was configured or none of that name exists
		/// in the document.
		/// </summary>
		public DimensionType DimType => dimType;

		#region constructors

		/// <summary>
		/// Only lines with equal descriptions may be merged, so a contained line with a different
		/// label survives minimizeNonExtents.
		/// </summary>
		private ItDimLineCreator()
		{
			_canMergeLines = delegate(ItLineToDimension left, ItLineToDimension right)
			{
				return left.description.Equals(right.description);
			};
		}

		/// <summary>
		/// Resolves both spacing distances and the dimension type once; the values are readonly, so
		/// a different view scale needs a new instance.
		/// </summary>
		public ItDimLineCreator(RevitElement<Autodesk.Revit.DB.Part> component, Autodesk.Revit.DB.AssemblyInstance assemblyDim, Autodesk.Revit.DB.View vw, ProductType productType, IDimensioningOptions options) : this()
		{
			// helper function to get values from cfg-file, in case they were not specified in extensible storage
			double getDistanceFromConfig(string keyName)
			{
				// Reads through this.view, so the helper may only run after the view is assigned
				// below; a missing ShopDrawing node for the product raises
				// InvalidOperationException.
				ItXmlConfig xc = new ItConfig(view.Document).GetOrCreate(false);
				ItCfgNode cfgNode = xc?.rootNode?[ItConfig.getBasePathForProduct(productType) + "ShopDrawing"];
				if (cfgNode.isNull())
				{
					throw new InvalidOperationException("Invalid Revit Precast configuration");
				}
				return cfgNode[keyName].valueAsDouble;
			}

			// Checked first because every fallback, the scale conversion and the annotator all go
			// through the view.
			if (vw == null)
				throw new ArgumentNullException("'view' may not be null in ItDimLineCreator constructor!");
			this.component = component;
			this.assembly = assemblyDim;
			this.view = vw;
			this.dimensionLines = new List<ItLineToDimension>();
			this.productType = productType;
			this._options = options;

			double dimElemDist = 0.0;
			if (options.isNotNull() && options.GetDimensionToElementDistance(out dimElemDist) == true)
			{
				// Distances are paper distances turned into model distances by the view scale,
				// e.g. 0.03 at scale 50 gives 1.5.
				this.dDistanceDimLineToPart = dimElemDist * (double) vw.Scale;
			}
			else
			{
				this.dDistanceDimLineToPart = getDistanceFromConfig("DistanceDimensioningElement") * (double) vw.Scale;
			}

			double dimDimDist = 0.0;
			// Falls back to the configuration whenever there are no options or they supply no
			// value, then scales the same way as the distance to the part.
			if (options.isNull() || options.GetDimensionToDimensionDistance(out dimDimDist) == false)
			{
				dimDimDist = getDistanceFromConfig("DistanceDimensioningDimensioning");
			}
			this.dDistanceDimLineToDimLine = dimDimDist * (double) vw.Scale;

			ElementId dimTypeId = null;
			// An options entry holding InvalidElementId selects no dimension type without posting
			// a failure; any other id that doesn't resolve to a DimensionType posts
			// DimensionTypeFamilyNotFound.
			if (options.isNotNull() && options.GetDimensionTypeId(out dimTypeId))
			{
				// Retrieve the DimensionType from the view's document using the element ID
				this.dimType = view.Document.GetElement(dimTypeId) as DimensionType;

				// Check if the retrieved element is null and post a failure if the dimension type family is not found.
				if(this.dimType.isNull() && dimTypeId != ElementId.InvalidElementId)
				{
					ItFailures.PostFailure(ItFailures.DimensionTypeFamilyNotFound, ElementId.InvalidElementId);
				}
			}
			else
			{
				ItXmlConfig xc = new ItConfig(view.Document).GetOrCreate(false);
				ItCfgNode cfgNode = xc?.rootNode?[ItConfig.getBasePathForProduct(productType) + "ShopDrawing"];
				ItCfgNode dimitenNode = cfgNode?["DimensionType"];
				string dimTypeName = dimitenNode?.value;
				// An empty configured name means no dimension type: the annotator is still created
				// before the early return, and dimType stays null so created dimensions keep their
				// default type.
				if (dimTypeName == string.Empty)
				{
					this.annotator = new DimLineAnnotater(this.view, this.dDistanceDimLineToDimLine);
					return;
				}
				// A missing node yields a null name, which finds no type and, because the name is
				// null, posts no failure.
				this.dimType = getDimensionType(dimTypeName, DimensionStyleType.Linear);

				// Check if the retrieved DimensionType is null and the dimTypeName is not null or empty
				if(this.dimType.isNull() && !string.IsNullOrEmpty(dimTypeName))
				{
					ItFailures.PostFailure(ItFailures.DimensionTypeFamilyNotFound, ElementId.InvalidElementId);
				}
			}

			// The annotator receives the scaled line-to-line spacing.
			this.annotator = new DimLineAnnotater(this.view, this.dDistanceDimLineToDimLine);
		} // ctor

		#endregion

		/// <summary>
		/// Must run before any dimensioning call; the extreme references are only searched when the
		/// geometry step found usable polylines, and false is returned when there are no solids or
		/// no polylines.
		/// </summary>
		public bool Init(IEnumerable<ItSolid> solids)
		{
			bool success = this.initGeometry(solids);
			if (success == true)
			{
				this.InitReferences();
			}			

			return success;
		} // Init

		/// <summary>
		/// The bounds start inverted so the first referenced point becomes the extreme on all four
		/// sides; the point pass must run before the edge pass, which matches curves against the
		/// bounds it found.
		/// </summary>
		private void InitReferences()
		{
			double dMinX = double.MaxValue;
			double dMaxX = double.MinValue;
			double dMinY = double.MaxValue;
			double dMaxY = double.MinValue;
			this.InitPointReferences(ref dMinX, ref dMaxX, ref dMinY, ref dMaxY);
			
			this.InitEdgeReferences(dMinY,dMaxY, dMinX,  dMaxX);
		} // InitReferences

		/// <summary>
		/// An edge reference is taken from a curve that runs along view X at the lowest or highest
		/// y, or along view Y at the leftmost or rightmost x; a later matching curve overwrites an
		/// earlier one.
		/// </summary>
		private void InitEdgeReferences(double dMinY, double dMaxY, double dMinX, double dMaxX)
		{
			foreach (ItGePolyline2d poly in this.polyLst)
			{
				ItGeMatrix3d matPolyToWcs = poly.ecs;
				ItGeMatrix3d matPolyToView = this.matWcsToEcsView * matPolyToWcs;
				for (int i = 0; i < poly.numCurves; i++)
				{
					ItGeCurve2d curveProfile = poly.curves[i];

					ItGePoint3d ptStart;
					ItGePoint3d ptEnd;
					this.Get3dPointsFrom2dCurve(curveProfile, matPolyToView, out ptStart, out ptEnd);

					// Direction of the curve in view coordinates; only its parallelism to the view
					// axes matters here.
					ItGeVector3d vecXaxis = (ptEnd - ptStart.asVector()).asVector().normalize();

					if (curveProfile.refEdge != null)
					{
						Reference refEdge = Reference.ParseFromStableRepresentation(this.view.Document, curveProfile.refEdge);
						if (refEdge != null)
						{
							if (vecXaxis.isParallelTo(ItGeVector3d.kXAxis))
							{
								// Only the start point is compared with the bounds, which is
								// enough because both ends of an axis-parallel curve share that
								// coordinate.
								if (((double) ptStart.y).Eq(dMinY))
								{
									this.refEdgeBelow = refEdge;
								}
								else if (((double) ptStart.y).Eq(dMaxY))
								{
									this.refEdgeAbove = refEdge;
								}
							}
							if (vecXaxis.isParallelTo(ItGeVector3d.kYAxis))
							{
								if (((double) ptStart.x).Eq(dMinX))
								{
									this.refEdgeLeft = refEdge;
								}
								else if (((double) ptStart.x).Eq(dMaxX))
								{
									this.refEdgeRight = refEdge;
								}
							}
						}						
					}
				}
			}
		}  // InitEdgeReferences

		/// <summary>
		/// Lifts both curve ends onto z = 0 of the polyline plane and maps them into view
		/// coordinates with the combined matrix.
		/// </summary>
		private void Get3dPointsFrom2dCurve(ItGeCurve2d curve, ItGeMatrix3d matPolyToView, out ItGePoint3d ptStart, out ItGePoint3d ptEnd)
		{
			ptStart = new ItGePoint3d(curve.startPoint.x, curve.startPoint.y, 0.0);
			ptStart.transformBy(matPolyToView);
			ptEnd = new ItGePoint3d(curve.endPoint.x, curve.endPoint.y, 0.0);
			ptEnd.transformBy(matPolyToView);
		}


		/// <summary>
		/// Scans both ends of every curve of every polyline; only ends carrying a stable reference
		/// string can become extremes, so unreferenced vertices never widen the bounds.
		/// </summary>
		private void InitPointReferences(ref double dMinX, ref double dMaxX, ref double dMinY, ref double dMaxY)
		{
			foreach (ItGePolyline2d poly in this.polyLst)
			{
				ItGeMatrix3d matPolyToWcs = poly.ecs;
				ItGeMatrix3d matPolyToView = this.matWcsToEcsView * matPolyToWcs;
				for (int i = 0; i < poly.numCurves; i++)
				{
					ItGeCurve2d curveProfile = poly.curves[i];

					ItGePoint3d ptStart;
					ItGePoint3d ptEnd;
					this.Get3dPointsFrom2dCurve(curveProfile, matPolyToView, out ptStart, out ptEnd);

					string refStringStart = curveProfile.refStartPoint;
					string refStringEnd = curveProfile.refEndPoint;
					this.SetContourReference(ptStart, refStringStart, ref dMinX, ref dMaxX, ref dMinY, ref dMaxY);
					this.SetContourReference(ptEnd, refStringEnd, ref dMinX, ref dMaxX, ref dMinY, ref dMaxY);
				}
			}
		} // InitPointReferences

		/// <summary>
		/// Sets up the view matrices, axis vectors, midpoint and profile polylines that all later
		/// steps depend on; returns false and leaves the instance unusable when nothing can be
		/// dimensioned.
		/// </summary>
		private bool initGeometry(IEnumerable<ItSolid> solids)
		{
			// Cleared first so a failed re-initialization also blocks the public methods.
			this._initSuccessfull = false;

			if (solids.none())
			{ 
				return this._initSuccessfull;
			}

			/// Reference zeros in all directions
			/// This reference variables are inherited by the nested
			/// hole dimensioning and must always be initialized here:
			this.refEdgeLeft = null;
			this.refEdgeRight = null;
			this.refEdgeBelow = null;
			this.refEdgeAbove = null;
			this.matEcsViewToWcs = this.view.getEcs();
			this.matWcsToEcsView = this.matEcsViewToWcs.inverse();
			if (null == component)
			{ 
				// Without a part, the assembly's local extents stand in, and the assembly's ecs is
				// used for the midpoint below.
				this.componentExtents = this.assembly.getLocalExtents();
			}			
			else
			{ 
				this.componentExtents = new ItGeBoundBlock3d(this.component.getLocalExtents());
			}			

			// Negated so the contours are extracted facing toward the viewer.
			this.viewDirection = -this.view.ViewDirection.asVector().normalize();
			this.xVec = this.view.RightDirection.asVector().normalize();
			this.yVec = this.view.UpDirection.asVector().normalize();
			// The center of the local extents is moved into view coordinates using the component's
			// or assembly's ecs. Every left/right and below/above decision compares against this point.
			this.midpoint = (this.componentExtents.minPoint + this.componentExtents.maxPoint.asVector()) / 2;
			if (null != component)
			{ 
				this.midpoint.transformBy(this.matWcsToEcsView * this.component.ecs());
			}			
			else
			{
				this.midpoint.transformBy(this.matWcsToEcsView * this.assembly.ecs());
			}

			this.polyLst = new List<ItGePolyline2d>();

			// Collecting with the view id limits the list to parts visible in this view.
			var solidIds = new FilteredElementCollector(this.view.Document, this.view.Id)
				   .OfCategory(BuiltInCategory.OST_Parts).ToElementIds().ToList();

			foreach (ItSolid solid in solids)
			{
				// A solid contributes only when its element is a visible Part whose shell type
				// isn't None.
				if (solidIds.Contains( solid.ElementId ))
				{
					if (this.view.Document.GetElement(solid.ElementId, out Autodesk.Revit.DB.Part part))
					{
						var prt = new RevitElement<Autodesk.Revit.DB.Part>(part);
						if (prt.shellType() != ShellType.None)
						{
							this.polyLst.AddRange(solid.asPolyList(this.view.Document));
						}
					}
				}
			}
			// With no polylines there are no referenced vertices, so the extreme positions and
			// references are cleared to a defined null state.
			if (this.polyLst.none())
			{
				// if we don't have a contour and therefore no valid reference the following variables are set to null to
				//  have a defined state 
				this.componentExtents = null;
				this.refContourLeft = null;
				this.refContourRight = null;
				this.refContourBelow = null;
				this.refContourAbove = null;
				this.posContourLeft = null;
				this.posContourRight = null;
				this.posContourBelow = null;
				this.posContourAbove = null;

				return this._initSuccessfull;
			}

			_initSuccessfull = true;

			return this._initSuccessfull;
		} // initGeometry

		/// <summary>
		/// Cleans the lines of one orientation: removes empty lines, drops non-extent lines that a
		/// PartExtents line already contains, then merges the remaining ones in minimizeNonExtents.
		/// </summary>
		public void minimize(bool bHorizontal)
		{
			if (!_initSuccessfull)
			{
				throw new InvalidOperationException();
			}

			// Predicate to remove empty dimension line
			Predicate<ItLineToDimension> isEmpty = delegate(ItLineToDimension line)
			{
				// A null line also counts as empty and is removed.
				return line?.pointsToDimension.none() ?? true;
			};

			Func<ItLineToDimension, bool> fnIsHorizontal = delegate(ItLineToDimension line)
			{
				return line.horizontal == bHorizontal;
			};

			Predicate<ItLineToDimension> isPartExtent = delegate(ItLineToDimension line)
			{
				return line.dimensionType == ItDimension.Type.PartExtents;
			};

			// Remove empty dimension lines
			dimensionLines.RemoveAll(isEmpty);

			// Only lines whose horizontal flag equals bHorizontal are examined; the other
			// orientation is left untouched.
			var relevantLines = dimensionLines.Where(fnIsHorizontal).ToList();

			List<ItLineToDimension> extents;
			List<ItLineToDimension> others;
			// split is used to separate the PartExtents lines from all others.
			relevantLines.split(isPartExtent, out extents, out others);

			// none contour lines that are totally included in a contour line will be removed
			Predicate<ItLineToDimension> toRemove = delegate(ItLineToDimension line)
			{
				return extents.Any(extent => extent.contains(line));
			};

			List<ItLineToDimension> linesToRemove;
			List<ItLineToDimension> nonExtentsToMinimize;
			others.split(toRemove, out linesToRemove, out nonExtentsToMinimize);

			// Removal is by reference, so only the listed instances leave dimensionLines.
			linesToRemove.ForEach(line => dimensionLines.Remove(line));

			minimizeNonExtents(nonExtentsToMinimize);
		}   // minimize


		private readonly Func<ItLineToDimension, ItLineToDimension, bool> _canMergeLines;
		private bool _initSuccessfull;


		/// <summary>
		/// Walks backwards so RemoveAt(ii) never shifts an index still to be visited; a line is
		/// dropped when another line with the same description contains it. For two identical lines
		/// at indices 0 and 1, index 1 is removed and index 0 kept, since index 0 only serves as a
		/// possible container.
		/// </summary>
		private void minimizeNonExtents(List<ItLineToDimension> nonExtentsToMinimize)
		{
			for (int ii = nonExtentsToMinimize.Count - 1; ii > 0; --ii)
			{
				var left = nonExtentsToMinimize[ii];
				for (int jj = 0; jj < nonExtentsToMinimize.Count; ++jj)
				{
					if (jj != ii)
					{
						var right = nonExtentsToMinimize[jj];
						if (_canMergeLines(left, right) && right.contains(left))
						{
							nonExtentsToMinimize.RemoveAt(ii);
							dimensionLines.Remove(left);
							break;
						}
					}
				} // for
			} // for
		}  // minimizeNonExtents

		/// <summary>
		/// Adds the extents lines, the outline lines and, on request, one set of lines per opening;
		/// returns false when no polylines or no contour could be built.
		/// </summary>
		public bool addComponentDimensionLines(IDimensioningOptions options, bool bDimensionOpenings, bool bDimensionOnBothSides, bool bDimensionToContour, bool bDimensionOnlyExtents, IEnumerable<ItMountingPartDimensionData> listMountingPartData = null)
		{
			if (!_initSuccessfull)
			{
				throw new InvalidOperationException();
			}

			if (this.polyLst == null || !this.polyLst.Any())
			{
				return false;
			}

			// Positive contours, built against the viewer-facing direction.
			List<ItGePolyline2d> contours = this.polyLst.getContour(viewDirection, true, !bDimensionOpenings, true);
			if (contours == null || !contours.Any())
			{ 
				return false;
			}


			List<ItGePolyline2d> contoursNegative = null;
			// With openings, holes are marked on the positive contours and a second contour set is
			// built from the opposite direction; when that set isn't empty, it is the one used for
			// the outline.
			if (bDimensionOpenings)
			{
				contours.markHoles(viewDirection);
				contoursNegative = this.polyLst.getContour(-viewDirection, true, !bDimensionOpenings, true);
				contoursNegative.markHoles();
			}

			// Extents go in first, with cumulative dimensions requested, so this call creates them
			// whenever the extreme references exist.
			dimensionExtents( true, bDimensionOnlyExtents );

			//
			// Create the 4 Dimension Lines (left, right, above, below)
			// 
			if (null != contoursNegative && contoursNegative.Any())
			{
				dimensionContour(contoursNegative, false, bDimensionOnBothSides, bDimensionToContour, true, bDimensionOnlyExtents, ItDimension.Type.PartOutline, listMountingPartData);
			}
			else
			{ 
				dimensionContour(contours     , false, bDimensionOnBothSides, bDimensionToContour, true, bDimensionOnlyExtents, ItDimension.Type.PartOutline, listMountingPartData);
			}			

			//
			// Create the 4 dimension lines for each hole
			//
			if (bDimensionOpenings)
			{
				// Openings come from the positive contours, one side each, without cumulative
				// dimensions.
				dimensionContour(contours, true, false, bDimensionToContour, false, bDimensionOnlyExtents, ItDimension.Type.Opening, listMountingPartData);
			}

			return true;
		} // addComponentDimensionLines

		/// <summary>
		/// Blank reference strings are skipped, so a vertex without a reference never becomes an
		/// extreme.
		/// </summary>
		private void SetContourReference(ItGePoint3d ptStart, string refStringStart, ref double dMinX, ref double dMaxX, ref double dMinY, ref double dMaxY)
		{
			if (!string.IsNullOrWhiteSpace(refStringStart))
			{
				Reference refPointStart = Reference.ParseFromStableRepresentation(this.view.Document, refStringStart);
				this.setContourReference(ptStart, refPointStart, ref dMinX, ref dMaxX, ref dMinY, ref dMaxY);
			}
		} // SetContourReference

		/// <summary>
		/// Each axis is tested on its own, so one point can become several extremes at once: with
		/// the inverted start bounds, the first point, e.g. (2, 3), is stored as left, right, below
		/// and above. The comparisons are strict, so on a tie the earlier point is kept; positions
		/// are stored as world-space copies.
		/// </summary>
		private void setContourReference(ItGePoint3d pt, Reference reference, ref double dMinX, ref double dMaxX, ref double dMinY, ref double dMaxY)
		{
			if (pt.x.Lt(dMinX))
			{
				dMinX = pt.x;
				this.posContourLeft = new ItGePoint3d(pt);
				this.posContourLeft.transformBy(this.matEcsViewToWcs);
				this.refContourLeft = reference;
			}
			if (pt.x.Gt(dMaxX))
			{
				dMaxX = pt.x;
				this.posContourRight = new ItGePoint3d(pt);
				this.posContourRight.transformBy(this.matEcsViewToWcs);
				this.refContourRight = reference;
			}
			if (pt.y.Lt(dMinY))
			{
				dMinY = pt.y;
				this.posContourBelow = new ItGePoint3d(pt);
				this.posContourBelow.transformBy(this.matEcsViewToWcs);
				this.refContourBelow = reference;
			}
			if (pt.y.Gt(dMaxY))
			{
				dMaxY = pt.y;
				this.posContourAbove = new ItGePoint3d(pt);
				this.posContourAbove.transformBy(this.matEcsViewToWcs);
				this.refContourAbove = reference;
			}
		} // setContourReference

		/// <summary>
		/// Collects referenced vertices of outline or hole polylines onto four side lines (left,
		/// right, below, above), optionally ties them to the contour extremes, and appends all four
		/// to dimensionLines.
		/// </summary>
		private void dimensionContour(List<ItGePolyline2d> contours, bool bDimensionOpenings, bool bDimensionOnBothSides, bool bDimensionToContour, bool bCreateCumulativeDimensions, bool bDimensionOnlyExtents, ItDimension.Type dimensionLineType, IEnumerable<ItMountingPartDimensionData> listMountingPartData = null)
		{
			// get the extents of all the hole polylines
			ItGeBoundBlock3d contourExtents = contours.getBoundBlock();
			contourExtents.transformBy(this.matWcsToEcsView);

			ItGePoint3d contourMidPoint = (contourExtents.minPoint + contourExtents.maxPoint.asVector()) / 2.0;
			bool bDimMinimumX = false;
			bool bDimMinimumY = false;
			// One-sided mode starts from the whole contour's side, e.g. part midpoint x = 5 and
			// contour midpoint x = 3 selects the left line; each polyline overrides this below.
			if (!bDimensionOnBothSides)
			{
				bDimMinimumX = contourMidPoint.x.Lt(midpoint.x);
				bDimMinimumY = contourMidPoint.y.Lt(midpoint.y);
			}

			// An assembly has no product path, so the configuration lookup falls back to the bare
			// ShopDrawing node.
			string basePathForProduct = (null != this.component) ? ItConfig.getBasePathForProduct(this.productType) : string.Empty;
			string contourDimensionDescription = GetOutlineDimensionDescription(basePathForProduct);

			// With only extents requested, no outline or opening lines are built at all.
			if( !bDimensionOnlyExtents )
			{ 
				ItLineToDimension leftHandLine = new ItLineToDimension(this.matEcsViewToWcs, ItLineToDimension.Position.left, dimensionLineType, contourDimensionDescription);
				ItLineToDimension rightHandLine = new ItLineToDimension(this.matEcsViewToWcs, ItLineToDimension.Position.right, dimensionLineType, contourDimensionDescription);
				ItLineToDimension lowerLine = new ItLineToDimension(this.matEcsViewToWcs, ItLineToDimension.Position.below, dimensionLineType, contourDimensionDescription);
				ItLineToDimension upperLine = new ItLineToDimension(this.matEcsViewToWcs, ItLineToDimension.Position.above, dimensionLineType, contourDimensionDescription);

				foreach (ItGePolyline2d polyCrv in contours)
				{
					if (polyCrv.isNull()) continue;

					// dimensioning opening of if openings should be dimensioned?
					if (bDimensionOpenings && !polyCrv.isHole)
						continue;
					if (!bDimensionOpenings && polyCrv.isHole)
						continue;

					ItGeBoundBlock3d polyBBox = polyCrv.getBoundBlock(true);
					polyBBox.transformBy(matWcsToEcsView);
					ItGePoint3d polyMidPoint = (polyBBox.minPoint + polyBBox.maxPoint.asVector()) / 2.0;
					// In one-sided mode each polyline is dimensioned on the side of its own
					// midpoint.
					if (!bDimensionOnBothSides)
					{
						bDimMinimumX = polyMidPoint.x.Lt(midpoint.x);
						bDimMinimumY = polyMidPoint.y.Lt(midpoint.y);
					}

					// Is it a mounting part or a recess or perhaps a window in an wall-component?
					// Then don't dimension it!
					if (bDimensionOpenings)
					{
						bool bWindowRecessBlockout = false;
						foreach (ItMountingPartDimensionData mpdata in listMountingPartData ?? Enumerable.Empty<ItMountingPartDimensionData>())
						{
							if (mpdata is null)
								continue;

							if (mpdata.dimensionLinesFromFamily || mpdata.dimensionLinesFromContour)
							{
								ItGePoint3d mpLocation = mpdata.getLocation(view);
								if (mpLocation.x.Ge(polyBBox.minPoint.x) && mpLocation.x.Le(polyBBox.maxPoint.x) && mpLocation.y.Ge(polyBBox.minPoint.y) && mpLocation.y.Le(polyBBox.maxPoint.y))
								{
									bWindowRecessBlockout = true;
									break;
								}
							}
						}
						if (bWindowRecessBlockout)
						{
							continue;
						}
					}

					ItGeMatrix3d matPolyToPSys = polyCrv.ecs;
					for (int i = 0; i < polyCrv.numCurves; i++)
					{
						if ((polyCrv.curves?[i]).isNull())
							continue;

						ItGePoint3d ptStart = new ItGePoint3d(polyCrv.curves[i].startPoint.x, polyCrv.curves[i].startPoint.y, 0.0);
						ptStart.transformBy(matWcsToEcsView * matPolyToPSys);
						ItGePoint3d ptEnd = new ItGePoint3d(polyCrv.curves[i].endPoint.x, polyCrv.curves[i].endPoint.y, 0.0);
						ptEnd.transformBy(matWcsToEcsView * matPolyToPSys);

						// A curve is slanted when it changes both x and y in view coordinates.
						bool bIsSlantedLine = false;
						if ( !ptStart.y.Eq(ptEnd.y) && !ptStart.x.Eq(ptEnd.x) )
						{
							bIsSlantedLine = true;
						}

						// Handles the start vertex; a vertex without a reference string adds
						// nothing.
						if (polyCrv.curves[i].refStartPoint != null)
						{ // vertex of vertical or horizotal line available

							Reference refStart = Reference.ParseFromStableRepresentation(view.Document, polyCrv.curves[i].refStartPoint);
							if (refStart != null)
							{
								// In two-sided mode the side is chosen per vertex, e.g. a start x
								// below the midpoint x sends it to the left line.
								if (bDimensionOnBothSides)
								{
									bDimMinimumX = ptStart.x.Lt(midpoint.x);
									bDimMinimumY = ptStart.y.Lt(midpoint.y);
								}

								ItGePoint3d ptVertexWcsStart = new ItGePoint3d(ptStart);
								ptVertexWcsStart.transformBy(matEcsViewToWcs);

								ItGeVector3d vecXAxis = (ptEnd - ptStart.asVector()).asVector().normalize();


								// A curve that isn't parallel to view Y gives its vertex to the
								// left or right line, and one not parallel to view X gives it to
								// the lower or upper line; a slanted curve such as (0,0)-(3,3)
								// feeds both. Only an axis-parallel curve supplies its edge
								// reference, e.g. (0,0)-(4,0) reaches the left or right line with
								// its edge.
								if (!vecXAxis.isParallelTo(ItGeVector3d.kYAxis))
								{ // vertical straight line !!! attention in case of 45deg the dim line ends up in both
										
									Reference refEdge = null;
									if (!bIsSlantedLine && vecXAxis.isPerpendicularTo(ItGeVector3d.kYAxis))
									{
										if (polyCrv.curves[i].refEdge != null)
										{
											refEdge = Reference.ParseFromStableRepresentation(view.Document, polyCrv.curves[i].refEdge);
										}
									}

									if (bDimMinimumX)
									{
										leftHandLine.addPoint(ptVertexWcsStart, refStart, refEdge, true);
										if (bIsSlantedLine)
										{ 
											leftHandLine.isSlantedLinie = true;
										}
									}
									else
									{
										rightHandLine.addPoint(ptVertexWcsStart, refStart, refEdge, true);
										if (bIsSlantedLine)
										{ 
											rightHandLine.isSlantedLinie = true;
										}
									}
								}

								if (!vecXAxis.isParallelTo(ItGeVector3d.kXAxis))
								{ // horizontal straight line

									Reference refEdge = null;
									if (!bIsSlantedLine && vecXAxis.isPerpendicularTo(ItGeVector3d.kXAxis))
									{
										if (polyCrv.curves[i].refEdge != null)
										{
											refEdge = Reference.ParseFromStableRepresentation(view.Document, polyCrv.curves[i].refEdge);
										}
									}

									if (bDimMinimumY)
									{
										lowerLine.addPoint(ptVertexWcsStart, refStart, refEdge, true);
										if (bIsSlantedLine)
										{ 
											lowerLine.isSlantedLinie = true;
										}
									}
									else
									{
										upperLine.addPoint(ptVertexWcsStart, refStart, refEdge, true);
										if (bIsSlantedLine)
										{ 
											upperLine.isSlantedLinie = true;
										}
									}
								}
							}
						}

						// Handles the end vertex with the same rules; the slanted flag is only set
						// in the start-vertex branch above.
						if (polyCrv.curves[i].refEndPoint != null)
						{ // vertex of vertical or horizotal line available

							Reference refEnd = Reference.ParseFromStableRepresentation(view.Document, polyCrv.curves[i].refEndPoint);
							if (refEnd != null)
							{
								if (bDimensionOnBothSides)
								{
									bDimMinimumX = ptEnd.x.Lt(midpoint.x);
									bDimMinimumY = ptEnd.y.Lt(midpoint.y);
								}

								ItGePoint3d ptVertexWcsEnd = new ItGePoint3d(ptEnd);
								ptVertexWcsEnd.transformBy(matEcsViewToWcs);

								ItGeVector3d vecXAxis = (ptEnd - ptStart.asVector()).asVector().normalize();
								if (!vecXAxis.isParallelTo(ItGeVector3d.kYAxis))
								{
										
									Reference refEdge = null;
									if (!bIsSlantedLine && vecXAxis.isPerpendicularTo(ItGeVector3d.kYAxis))
									{
										if (polyCrv.curves[i].refEdge != null)
										{
											refEdge = Reference.ParseFromStableRepresentation(view.Document, polyCrv.curves[i].refEdge);
										}
									}

									if (bDimMinimumX)
									{
										leftHandLine.addPoint(ptVertexWcsEnd, refEnd, refEdge, true);
									}
									else
									{
										rightHandLine.addPoint(ptVertexWcsEnd, refEnd, refEdge, true);
									}
								}

								if (!vecXAxis.isParallelTo(ItGeVector3d.kXAxis))
								{
									Reference refEdge = null;
									if (!bIsSlantedLine && vecXAxis.isPerpendicularTo(ItGeVector3d.kXAxis))
									{
										if (polyCrv.curves[i].refEdge != null)
										{
											refEdge = Reference.ParseFromStableRepresentation(view.Document, polyCrv.curves[i].refEdge);
										}
									}

									if (bDimMinimumY)
									{
										lowerLine.addPoint(ptVertexWcsEnd, refEnd, refEdge, true);
									}
									else
									{
										upperLine.addPoint(ptVertexWcsEnd, refEnd, refEdge, true);
									}
								}
							}
						}
					} // for all curves

				} // for all polylines

				// An outline line that collected more than two points is also flagged slanted.
				if (!bDimensionOpenings && leftHandLine.pointsToDimension.Count > 2)
					leftHandLine.isSlantedLinie = true;
				if (!bDimensionOpenings && rightHandLine.pointsToDimension.Count > 2)
					rightHandLine.isSlantedLinie = true;
				if (!bDimensionOpenings && lowerLine.pointsToDimension.Count > 2)
					lowerLine.isSlantedLinie = true;
				if (!bDimensionOpenings && upperLine.pointsToDimension.Count > 2)
					upperLine.isSlantedLinie = true;

				// Adds the contour extreme on the side given by the whole contour's midpoint to
				// each non-empty line; e.g. a contour centered below the part's midpoint makes the
				// left and right lines reach posContourBelow.
				if (bDimensionToContour)
				{
					bDimMinimumX = contourMidPoint.x.Lt(midpoint.x);
					bDimMinimumY = contourMidPoint.y.Lt(midpoint.y);

					if (leftHandLine.pointsToDimension.Count >= 1)
					{ // add a point ...
						if (bDimMinimumY && posContourBelow != null)
						{
							leftHandLine.addPoint(posContourBelow, refContourBelow, refEdgeBelow, false);
						}
						if (!bDimMinimumY && posContourAbove != null)
						{
							leftHandLine.addPoint(posContourAbove, refContourAbove, refEdgeAbove, false);
						}
					}

					if (rightHandLine.pointsToDimension.Count >= 1)
					{ // add a point ...
						if (bDimMinimumY && posContourBelow != null)
						{
							rightHandLine.addPoint(posContourBelow, refContourBelow, refEdgeBelow, false);
						}
						if (!bDimMinimumY && posContourAbove != null)
						{
							rightHandLine.addPoint(posContourAbove, refContourAbove, refEdgeAbove, false);
						}
					}

					if (lowerLine.pointsToDimension.Count >= 1)
					{ // add a point ...
						if (bDimMinimumX && posContourLeft != null)
						{
							lowerLine.addPoint(posContourLeft, refContourLeft, refEdgeLeft, false);
						}
						if (!bDimMinimumX && posContourRight != null)
						{
							lowerLine.addPoint(posContourRight, refContourRight, refEdgeRight, false);
						}
					}

					if (upperLine.pointsToDimension.Count >= 1)
					{ // add a point ...
						if (bDimMinimumX && posContourLeft != null)
						{
							upperLine.addPoint(posContourLeft, refContourLeft, refEdgeLeft, false);
						}
						if (!bDimMinimumX && posContourRight != null)
						{
							upperLine.addPoint(posContourRight, refContourRight, refEdgeRight, false);
						}
					}
				}

				//
				// attach the 4 "dimension lines" to the list of dimension lines
				//

				dimensionLines.Add(leftHandLine);
				dimensionLines.Add(rightHandLine);
				dimensionLines.Add(lowerLine);
				dimensionLines.Add(upperLine);
			}

		} // dimensionContour

		/// <summary>
		/// Label for outline and opening lines, taken from the options first and otherwise from
		/// DimensionLabelOutline in the configuration; the result is never null.
		/// </summary>
		private string GetOutlineDimensionDescription(string basePathForProduct)
		{
			if(_options.isNull() || _options.GetOutlineName(out string nameFromOptions) == false)
			{
				ItXmlConfig xc = new ItConfig(view.Document).GetOrCreate(false);
				ItCfgNode cfgNode = xc?.rootNode?[basePathForProduct + "ShopDrawing"];
				nameFromOptions = cfgNode?["DimensionLabelOutline"].value ?? string.Empty;
			}
			return nameFromOptions ?? string.Empty; // ensure we never return 'null'
		} // GetOutlineDimensionDescription

		/// <summary>
		/// Adds a left line running from the lowest to the highest extreme vertex and a lower line
		/// running from the leftmost to the rightmost one, each only when both positions and both
		/// references exist.
		/// </summary>
		public void dimensionExtents(bool bCreateCumulativeDimensions, bool bDimensionOnlyExtents)
		{
			if (!_initSuccessfull)
			{
				throw new InvalidOperationException();
			}

			// Either flag enables the extents lines; the non-short-circuit operator evaluates
			// both.
			if(bCreateCumulativeDimensions | bDimensionOnlyExtents)
			{
				// get the configuration for the desired dimension description
				string basePathForProduct = (null != this.component) ? ItConfig.getBasePathForProduct(this.productType) : string.Empty;
				string extentsDimensionDescription = GetExtentsDimensionDescription(basePathForProduct);

				if (null != this.posContourBelow && null != this.refContourBelow && null != this.posContourAbove && null != this.refContourAbove)
				{ 
					ItLineToDimension leftLine = new ItLineToDimension(this.matEcsViewToWcs, ItLineToDimension.Position.left, ItDimension.Type.PartExtents, extentsDimensionDescription);
					leftLine.addPoint(this.posContourBelow, this.refContourBelow, this.refEdgeBelow, true);
					leftLine.addPoint(this.posContourAbove, this.refContourAbove, this.refEdgeAbove, true);
					this.dimensionLines.Add(leftLine);
				}
				if (null != this.posContourLeft && null != this.refContourLeft && null != this.posContourRight && null != this.refContourRight)
				{ 
					ItLineToDimension lowerLine = new ItLineToDimension(this.matEcsViewToWcs, ItLineToDimension.Position.below, ItDimension.Type.PartExtents, extentsDimensionDescription);
					lowerLine.addPoint(this.posContourLeft, this.refContourLeft, this.refEdgeLeft, true);
					lowerLine.addPoint(this.posContourRight, this.refContourRight, this.refEdgeRight, true);
					this.dimensionLines.Add(lowerLine);
				}
			}
		} // dimensionExtents

		/// <summary>
		/// Label for extents lines, taken from the options first and otherwise from
		/// DimensionLabelExtents in the configuration; the result is never null.
		/// </summary>
		private string GetExtentsDimensionDescription(string basePathForProduct)
		{
			if(_options.isNull() || _options.GetExtentsName(out string nameFromOptions) == false)
			{
				ItXmlConfig xc = new ItConfig(view.Document).GetOrCreate(false);
				ItCfgNode cfgNode = xc?.rootNode?[basePathForProduct + "ShopDrawing"];
				nameFromOptions = cfgNode?["DimensionLabelExtents"]?.value;
			}
			return nameFromOptions ?? string.Empty; // ensure we never return 'null'
		} // GetExtentsDimensionDescription

		/// <summary>
		/// Dimensions mounting parts in groups: each configuration entry in list order takes the
		/// parts whose match quality equals its level of determination, and whatever is left over
		/// is dimensioned last as one group; returns false only when no list was given.
		/// </summary>
		public bool addMountingPartDimensions(IDimensioningOptions options, IEnumerable<ItMountingPartDimensionData> listMountingPartData, ItDimension.Type dimLineType)
		{
			if (!_initSuccessfull)
			{
				throw new InvalidOperationException();
			}

			// Null entries are dropped and the list is materialized, so the Except calls below
			// work on a stable list.
			listMountingPartData = listMountingPartData?.Where(data => data.isNotNull()).ToList();
			if (listMountingPartData == null)
			{
				return false;
			}

			Document doc = this.view.Document;
			ItXmlConfig dimConfig = doc.getConfig();
			ItCfgNode dimensioningCfg = dimConfig?.rootNode?[ItConfig.formatConfigNodePath("BuiltInParts", "Dimensioning")];
			string cfgNodeName = ItCategoryComboBoxData.entryDimensionNode;
			List<ItCategoryComboBoxData> descCfgList = GetDescriptionConfigList(options, doc, dimensioningCfg, cfgNodeName);

			// First find all entries with 'Down To Family Symbol'
			foreach (ItCategoryComboBoxData descCfgData in descCfgList)
			{
				if (descCfgData.isNull() )
				{
					continue;
				}
				int levelOfDetermination = descCfgData.LevelOfDetermination();

				List<ItMountingPartDimensionData> mountingPartDatas = listMountingPartData.Where(data => (matchQuality(descCfgData, data) == levelOfDetermination)).ToList();
				listMountingPartData = listMountingPartData.Except(mountingPartDatas).ToList();
				
				addMountingPartDimensions(mountingPartDatas, dimLineType, descCfgList);
			}

			addMountingPartDimensions(listMountingPartData, dimLineType, descCfgList);

			return true;
		} // addMountingPartDimensions

		/// <summary>
		/// Builds the matching entries either from the options' name options or from the
		/// configuration file; the configuration list is sorted with CompareToReverse, while the
		/// options list keeps the order it was given in.
		/// </summary>
		private static List<ItCategoryComboBoxData> GetDescriptionConfigList(IDimensioningOptions options, Autodesk.Revit.DB.Document doc, ItCfgNode nodeDimensioning, string cfgNodeName)
		{
			// helper function to retrieve element name for element id
			string GetElementName(ElementId elemId)
			{
				// An id that doesn't resolve gives an empty name, so that level of the match can
				// only succeed against an empty name.
				Autodesk.Revit.DB.Element elemCategory = doc.GetElement(elemId ?? ElementId.InvalidElementId);
				return elemCategory?.Name ?? string.Empty;
			}

			if (options.isNotNull() && options.GetDimLineNames(out IEnumerable<IDimLineNameOption> listNameOptions))
			{
				listNameOptions = listNameOptions?.ToList();

				List<ItCategoryComboBoxData> optionsConfigs = new List<ItCategoryComboBoxData>(listNameOptions?.Count() ?? 0);
				foreach (IDimLineNameOption option in listNameOptions ?? Enumerable.Empty<IDimLineNameOption>())
				{
					BuiltInCategory category = option.Category;
					ItCategoryComboBoxData optionConfig = new ItCategoryComboBoxData(category, doc)
					{
						familyName = GetElementName(option.FamilyId),
						familySymbolName = GetElementName(option.FamilySymbolId),
						annotationFamilyName = string.Empty,
						annotationFamilyTypeName = string.Empty,
						dimensionLineDescription = option.Annotation
					};
					optionsConfigs.Add(optionConfig);
				}

				return optionsConfigs;
			}
			else
			{
				List<ItCategoryComboBoxData> descCfgList = ItCategoryComboBoxData.getAnnotationConfiguration(nodeDimensioning, doc, cfgNodeName);
				if (descCfgList.isNull())
				{
					descCfgList  = new List<ItCategoryComboBoxData>();
				}
				descCfgList.Sort(ItCategoryComboBoxData.CompareToReverse);
				return descCfgList;
			}
		}

		/// <summary>
		/// For each part not covered by a main component dimensioned from its family, builds four
		/// lines holding the points of every part on the same dimension line and side, ties them to
		/// the contour extremes and appends them to dimensionLines.
		/// </summary>
		private void addMountingPartDimensions(IEnumerable<ItMountingPartDimensionData> mountingPartDatas, ItDimension.Type dimLineType, List<ItCategoryComboBoxData> descCfgList)
		{
			var listMountingPartData = mountingPartDatas?.Where(data => data.isNotNull()).ToList();
			if (listMountingPartData == null)
			{
				return;
			}

			for (int ii = 0; ii < listMountingPartData.Count; ii++)
			{
				ItMountingPartDimensionData mountingPartData = listMountingPartData[ii];
				// don't check this if we render component's dim-lines
				if (mountingPartData.dimensionLinesFromFamily || !this.componentHasDimLines(mountingPartData, listMountingPartData))
				{ 
					// The family symbol name is the default label, replaced by the description of
					// the best matching configuration entry.
					string dimLineDescription = mountingPartData.familySymbolName;
					ItCategoryComboBoxData cfgDataOfPart = GetCfgItemFromList(descCfgList, mountingPartData);
					if (cfgDataOfPart != null)
					{
						dimLineDescription = cfgDataOfPart.dimensionLineDescription;
					}

					ItLineToDimension leftHandLine = new ItLineToDimension(this.matEcsViewToWcs, ItLineToDimension.Position.left, dimLineType, dimLineDescription);
					ItLineToDimension rightHandLine = new ItLineToDimension(this.matEcsViewToWcs, ItLineToDimension.Position.right, dimLineType, dimLineDescription);
					ItLineToDimension lowerLine = new ItLineToDimension(this.matEcsViewToWcs, ItLineToDimension.Position.below, dimLineType, dimLineDescription);
					ItLineToDimension upperLine = new ItLineToDimension(this.matEcsViewToWcs, ItLineToDimension.Position.above, dimLineType, dimLineDescription);

					ItGePoint3d myLocation = mountingPartData.getLocation(this.view);
					// The side is chosen from the part's location in the view, e.g. location x = 2
					// with midpoint x = 5 puts its horizontal points on the left line.
					bool bDimMinimumX = myLocation.x.Lt(midpoint.x);
					bool bDimMinimumY = myLocation.y.Lt(midpoint.y);

					// Runs from the end down to ii itself, so the current part is included and
					// parts before it, already handled, are not revisited.
					for (int jj = listMountingPartData.Count - 1; jj >= ii; --jj)
					{
						ItMountingPartDimensionData compare = listMountingPartData[jj];
						if (!isOnSameDimLine(mountingPartData, cfgDataOfPart, compare))
						{
							continue;
						}

						ItGePoint3d otherLocation = compare.getLocation(view);
						bool bOtherMinimumX = otherLocation.x.Lt(midpoint.x);
						bool bOtherMinimumY = otherLocation.y.Lt(midpoint.y);

						if (bDimMinimumX == bOtherMinimumX)
						{
							List<ItPointToDimension> temp = compare.getPointsToDimension(view, false);
							// The created mark keeps a part's points from landing on more than one
							// line per direction; a part already marked by an earlier group leaves
							// its own lines empty, and minimize removes them.
							if (temp.any() && !compare.isAssociatedDimLineCreated(view, false))
							{
								compare.markAssociatedDimLineCreated(this.view, false);
								if (bDimMinimumX)
								{
									foreach (var ptToDim in temp)
									{
										leftHandLine.pointsToDimension.Add(ptToDim);
									}
								}
								else
								{
									foreach (var ptToDim in temp)
									{
										rightHandLine.pointsToDimension.Add(ptToDim);
									}
								}
							}
						}

						if (bDimMinimumY == bOtherMinimumY)
						{
							List<ItPointToDimension> temp = compare.getPointsToDimension(view, true);
							if (temp.any() && !compare.isAssociatedDimLineCreated(view, true))
							{
								compare.markAssociatedDimLineCreated(this.view, true);
								if (bDimMinimumY)
								{
									foreach (var ptToDim in temp)
									{
										lowerLine.pointsToDimension.Add(ptToDim);
									}
								}
								else
								{
									foreach (var ptToDim in temp)
									{
										upperLine.pointsToDimension.Add(ptToDim);
									}
								}
							}
						}
					}

					// The extremes are added only to lines that already hold points, so empty
					// lines stay empty for minimize.
					AddContourPoints(leftHandLine, posContourBelow, refContourBelow, refEdgeBelow, posContourAbove, refContourAbove, refEdgeAbove);
					AddContourPoints(rightHandLine, posContourBelow, refContourBelow, refEdgeBelow, posContourAbove, refContourAbove, refEdgeAbove);
					AddContourPoints(lowerLine, posContourLeft, refContourLeft, refEdgeLeft, posContourRight, refContourRight, refEdgeRight);
					AddContourPoints(upperLine, posContourLeft, refContourLeft, refEdgeLeft, posContourRight, refContourRight, refEdgeRight);

					// Now add the dimension lines to the list of dimension lines:
					dimensionLines.Add(leftHandLine);
					dimensionLines.Add(rightHandLine);
					dimensionLines.Add(lowerLine);
					dimensionLines.Add(upperLine);
				}
			}
		} // addMountingPartDimensions

		/// <summary>
		/// Adds both contour extremes to a non-empty line, so the measurement chain starts and ends
		/// at the outline.
		/// </summary>
		private void AddContourPoints(ItLineToDimension dimLine, ItGePoint3d posContour1, Reference refContour1, Reference refEdge1, ItGePoint3d posContour2, Reference refContour2, Reference refEdge2)
		{
			if (dimLine.pointsToDimension.Any())
			{
				if (null != posContour1)
				{
					dimLine.addPoint(posContour1, refContour1, refEdge1, false);
				}

				if (null != posContour2)
				{
					dimLine.addPoint(posContour2, refContour2, refEdge2, false);
				}
			}
		}

		/// <summary>
		/// Picks the entry with the highest nonzero match quality; OrderByDescending is stable, so
		/// on a tie the entry earliest in the list wins. When nothing scores, the first entry
		/// without a category is used as a catch-all, or null is returned.
		/// </summary>
		private ItCategoryComboBoxData GetCfgItemFromList(List<ItCategoryComboBoxData> descCfgList, ItMountingPartDimensionData mountingPartData)
		{
			var descCfgDataAndQuality = descCfgList?.Where(data => data.isNotNull()).Select(data => Tuple.Create(data, matchQuality(data, mountingPartData)));
			var descCfgForMatching = descCfgDataAndQuality?.Where(tuple => tuple.Item2 > 0);
			var sortedList = descCfgForMatching?.OrderByDescending(tuple => tuple.Item2).ToList();

			ItCategoryComboBoxData cfgDataOfPart = null;
			if (sortedList.any())
			{
				cfgDataOfPart = sortedList?.First().Item1;
			}
			if (cfgDataOfPart == null) // also test for everything except the category
			{
				var itemWithoutCategory = descCfgDataAndQuality?.FirstOrDefault( data => data.Item1.category == null);
				if(itemWithoutCategory != null)
				{
					cfgDataOfPart = itemWithoutCategory.Item1;
				}
			}

			return cfgDataOfPart;
		}

		/// <summary>
		/// Scores a part against an entry: 1 for the same category name, 2 for the same family too,
		/// 3 for the same symbol too. A score below the entry's level of determination becomes 0,
		/// e.g. a level-3 entry against a part matching category and family only returns 0; a null
		/// entry or one without a category also returns 0.
		/// </summary>
		private int matchQuality(ItCategoryComboBoxData data, ItMountingPartDimensionData mountingPartData)
		{
			if (data == null)
			{
				return 0;
			}
			int levelOfDetermination = data.LevelOfDetermination();

			int quality = 0;
			if (data.category != null && data.category.Name == mountingPartData.categoryName)
			{
				quality = 1;

				if (data.familyName == mountingPartData.familyName)
				{
					quality = 2;

					if (data.familySymbolName == mountingPartData.familySymbolName)
					{
						quality = 3;
					}
				}
			}
			if (quality >= levelOfDetermination)
			{
				return quality;
			}
			return 0;
		}

		/// <summary>
		/// With a configuration entry, two parts share a line when they score the same against it;
		/// without one, they must be instances of the same family symbol, and a missing family
		/// instance on either side gives false.
		/// </summary>
		private bool isOnSameDimLine(ItMountingPartDimensionData first, ItCategoryComboBoxData cfgDataFirst, ItMountingPartDimensionData second)
		{
			if (cfgDataFirst != null)
			{
				int qualityFirst = matchQuality(cfgDataFirst, first);
				int qualitySecond = matchQuality(cfgDataFirst, second);
				return qualityFirst == qualitySecond;
			}

			FamilyInstance famInstFirst = first.famInst;
			FamilyInstance famInstSecond = second.famInst;
			if (famInstFirst == null || famInstSecond == null)
			{
				return false;
			}
			return (famInstFirst.Symbol.Id == famInstSecond.Symbol.Id); 
		}

		/// <summary>
		/// True when a part in the list with family-driven dimension lines has the same main
		/// component as dimData, in which case dimData gets no lines of its own.
		/// </summary>
		private bool componentHasDimLines(ItMountingPartDimensionData dimData, List<ItMountingPartDimensionData> listMountingPartData)
		{
			FamilyInstance famInstAutoDetect = dimData.famInst.getMainComponent();

			foreach (var mpd in listMountingPartData)
			{
				if (!listMountingPartData.isNull() && mpd.dimensionLinesFromFamily)
				{
					FamilyInstance famInstAktMPData = mpd.famInst?.getMainComponent();
					if (famInstAktMPData != null && famInstAktMPData == famInstAutoDetect)
					{
						return true;
					}
				}
			}

			return false;
		} // componentHasDimLines

		/// <summary>
		/// Removes every dimension owned by this view that carries ItDimension data under
		/// ItBase.guid, which createDimensions stores on each dimension it makes; it doesn't need
		/// Init and, like any document change, must run inside a transaction.
		/// </summary>
		public void deleteDimensionLines()
		{
			ElementFilter dimensionFilter = new ElementClassFilter(typeof(Dimension));
			var dimensionCollector = new FilteredElementCollector(this.view.Document);
			IEnumerable<Dimension> dimensions = dimensionCollector.WherePasses( dimensionFilter ).ToElements().OfType<Dimension>();

			foreach (Dimension dim in dimensions)
			{ 
				if( dim.OwnerViewId == this.view.Id )
				{ 
					// check whether dimension line belongs to precast
					ItDimension data = dim.load<ItDimension>(ItBase.guid, false);
					if (null != data )
					{ 
						// delete precast dimension line
						this.view.Document.Delete(dim.Id);
					}
				}
			}
		} // deleteDimensionLines

		/// <param name="options">The <see cref="IDimensioningOptions"/> that contain all additional informations used in dimensioning.</param>
		public bool createDimensions(out List<ElementId> newDimensionIds, IDimensioningOptions options, double left = -1.0, double right = -1.0, double above = -1.0, double below = -1.0)
		{
			if (!_initSuccessfull)
			{
				throw new InvalidOperationException();
			}

			newDimensionIds = new List<ElementId>();

			// Both orientations are minimized before placement, so lines removed there never take
			// a slot.
			minimize(true);
			minimize(false);

			// The part's local extents are mapped into view coordinates through its ecs, or the
			// assembly's when there is no part.
			ItGeBoundBlock3d bBox = new ItGeBoundBlock3d(this.componentExtents);
			bBox.transformBy(matWcsToEcsView * (this.component.isNotNull() ? this.component.ecs() : this.assembly.ecs()));

			ItGeBoundBlock3d bBoxBeforeModification = new ItGeBoundBlock3d(bBox);

			// Now get the current size of the dimension text (text height ...)
			ItGeBoundBlock3d annotationExtentsBox = this.view.getAnnotationExtents();
			if ( annotationExtentsBox.isNotNull() )
			{
				annotationExtentsBox.setToBox();
				annotationExtentsBox.transformBy(matWcsToEcsView);
				bBox.extend(annotationExtentsBox.minPoint);
				bBox.extend(annotationExtentsBox.maxPoint);
			}

			// left,below corner
			ItGePoint3d leftBelow = new ItGePoint3d(bBox.minPoint);
			// right,above corner
			ItGeVector3d diagonal = bBox.maxPoint - bBox.minPoint;

			// the original left,below corner without the text height
			ItGePoint3d leftBelowElem = new ItGePoint3d(bBoxBeforeModification.minPoint);

			Element mainElement = this.component.isNotNull() ? this.component.getMainElement() : null;				
			// For a floor in a view looking along -Y with up along -X, the starting corner takes
			// the box's maximum z instead of its minimum.
			if (mainElement.isNotNull() && mainElement is Floor && this.view.UpDirection.IsAlmostEqualTo(-XYZ.BasisX) && this.view.ViewDirection.IsAlmostEqualTo(-XYZ.BasisY))
			{
				leftBelow.z = bBox.maxPoint.z;
			}

			// Calulate offsets here ...
			ItGeVector3d leftOffset = new ItGeVector3d(left, 0.0, 0.0);
			ItGeVector3d rightOffset = new ItGeVector3d(right, 0.0, 0.0);
			ItGeVector3d topOffset = new ItGeVector3d(0.0, above, 0.0);
			ItGeVector3d bottomOffset = new ItGeVector3d(0.0, below, 0.0);

			leftBelow.transformBy(matEcsViewToWcs);
			leftBelowElem.transformBy(matEcsViewToWcs);

			leftOffset.transformBy(matEcsViewToWcs);
			rightOffset.transformBy(matEcsViewToWcs);
			topOffset.transformBy(matEcsViewToWcs);
			bottomOffset.transformBy(matEcsViewToWcs);

			// The outmost dimension lines
			ItGePoint3d leftLeftStart = leftBelow - this.dDistanceDimLineToPart * this.xVec + leftOffset;
			ItGePoint3d leftLeftEnd = leftBelow + diagonal.y * this.yVec - this.dDistanceDimLineToPart * this.xVec + leftOffset;

			ItGePoint3d rightRightStart = leftBelow + (diagonal.x + 1.5 * this.dDistanceDimLineToPart) * this.xVec + rightOffset;
			ItGePoint3d rightRightEnd=  leftBelow + diagonal.y * this.yVec + (diagonal.x + 1.5 * this.dDistanceDimLineToPart) * this.xVec + rightOffset;

			ItGePoint3d lowerLowerStart = leftBelow - 1.5 * this.dDistanceDimLineToPart * this.yVec + bottomOffset;
			ItGePoint3d lowerLowerEnd = leftBelow + diagonal.x * this.xVec - 1.5 * this.dDistanceDimLineToPart * this.yVec + bottomOffset;

			ItGePoint3d upperUpperStart = leftBelow + (diagonal.y + this.dDistanceDimLineToPart) * this.yVec + topOffset;
			ItGePoint3d upperUpperEnd = leftBelow + diagonal.x * this.xVec + (diagonal.y + this.dDistanceDimLineToPart) * this.yVec + topOffset;

			bool bCreationSucceeded = true;
			// Nulls are dropped and lines are ordered by descending dimensionType; the stable sort
			// keeps their insertion order within a type, and the first line on a side sits closest
			// to the part.
			dimensionLines = this.dimensionLines
				.Where(line => line.isNotNull())
				.OrderByDescending(line => line.dimensionType)
				.ToList();

			foreach (ItLineToDimension line in dimensionLines)
			{
				ReferenceArray references = null;
				line.getReferences(ref references);
				// A dimension needs at least two references; lines with fewer are skipped and take
				// no slot.
				if (references.Size >= 2)
				{
					Autodesk.Revit.DB.Line dimensionLine = null;

					try
					{
						// Each created line moves the next slot on its side outward by the
						// line-to-line distance; the right and lower lines are created from their
						// end toward their start.
						switch (line.position)
						{
							case ItLineToDimension.Position.left:
								dimensionLine = Autodesk.Revit.DB.Line.CreateBound(leftLeftStart, leftLeftEnd);
								leftLeftStart -= this.dDistanceDimLineToDimLine * this.xVec;
								leftLeftEnd -= this.dDistanceDimLineToDimLine * this.xVec;
								break;

							case ItLineToDimension.Position.right:
								dimensionLine = Autodesk.Revit.DB.Line.CreateBound(rightRightEnd, rightRightStart);
								rightRightStart += this.dDistanceDimLineToDimLine * this.xVec;
								rightRightEnd += this.dDistanceDimLineToDimLine * this.xVec;
								break;

							case ItLineToDimension.Position.below:
								dimensionLine = Autodesk.Revit.DB.Line.CreateBound(lowerLowerEnd, lowerLowerStart);
								lowerLowerStart -= this.dDistanceDimLineToDimLine * this.yVec;
								lowerLowerEnd -= this.dDistanceDimLineToDimLine * this.yVec;
								break;

							case ItLineToDimension.Position.above:
								dimensionLine = Autodesk.Revit.DB.Line.CreateBound(upperUpperStart, upperUpperEnd);
								upperUpperStart += this.dDistanceDimLineToDimLine * this.yVec;
								upperUpperEnd += this.dDistanceDimLineToDimLine * this.yVec;
								break;
						}
					}
					catch (Autodesk.Revit.Exceptions.ArgumentsInconsistentException ex)
					{
						ItLogging.printException(ex);
						ItFailures.PostFailure(ItFailures.DimensionLineToShortWarning, this.component.isNotNull() ? this.component.Id : this.assembly.Id);
					}

					if (dimensionLine.isNotNull())
					{
						Autodesk.Revit.DB.Dimension dimension = this.view.Document.Create.NewDimension(this.view, dimensionLine, references);
						// A null result makes the method return false, but the remaining lines are
						// still processed.
						bCreationSucceeded &= (null != dimension);
						if (!dimension.isNull())
						{
							newDimensionIds.Add(dimension.Id);

							if (dimType.isNotNull())
							{
								try
								{
									// If the type can't be assigned, the dimension keeps its
									// default type and creation continues.
									dimension.DimensionType = dimType;									
								}
								catch (Autodesk.Revit.Exceptions.ArgumentException)
								{								
								}
							}

							// The saved ItDimension record (type, line origin, description) is
							// what deleteDimensionLines later looks for.
							annotator.Annotate(dimension, line, options);
							ItDimension dimData = new ItDimension(line.dimensionType, dimensionLine.Origin, line.description);
							dimension.save(dimData, ItBase.guid);
						}
					}
				}
			}

			return bCreationSucceeded;
		} // createDimensions

		/// <summary>
		/// Returns the first linear dimension type whose name matches exactly, or null when none
		/// does.
		/// </summary>
		private DimensionType getDimensionType(string dimTypeName, DimensionStyleType styleType)
		{
			DimensionType dimType = null;

			FilteredElementCollector dimTypeCollector = new FilteredElementCollector(this.view.Document);
			dimTypeCollector.OfClass(typeof(DimensionType));
			foreach (DimensionType aktDimType in dimTypeCollector)
			{
				if (aktDimType.StyleType == DimensionStyleType.Linear && dimTypeName == aktDimType.Name)
				{ 
					dimType = aktDimType;
					break;
				}
			}
			return dimType;
		} // getDimensionType

		/// <summary>
		/// Kept for the label lookups made after construction.
		/// </summary>
		private readonly IDimensioningOptions _options;
		/// <summary>
		/// Both distances are already in model units, i.e. scaled by the view scale in the
		/// constructor.
		/// </summary>
		private readonly double dDistanceDimLineToPart;
		private readonly double dDistanceDimLineToDimLine;
		private readonly DimensionType dimType;
		private readonly DimLineAnnotater annotator;
	} // ItDimLinCreator
} // Jalranix.ZALRERIO.Dimensioning
