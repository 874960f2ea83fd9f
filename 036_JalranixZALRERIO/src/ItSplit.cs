/*
 * Base for splitting a Revit part. splitElement checks the element and lets initSplitting record
 * it in elementToDivide and Parent. It then asks the derived dividePart for the parent, runs the
 * derived split and returns its Result. Derived classes choose the geometry and call the protected
 * dividePart overload, which divides parts along reference planes or curves on a temporary sketch
 * plane. GetMaxDimensionByWeight shortens a portion, measured from a start offset, until its
 * computed weight fits the limit returned by the SplitIntEvents handler. setGapAndProfile adjusts
 * the gap and edge profile on the part maker of a part that is already divided.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.Geometry;
using Jalranix.ZALRERIO.Exceptions;
using Jalranix.ZALRERIO.Events;

namespace Jalranix.ZALRERIO
{
	using static ItDebug;

    /// <summary>
    /// Split utility class
    /// </summary>
    public abstract class ItSplit
	{
		#region Properties
		//===========================================================================
		protected double				m_dMaxWeight		;
		public    double				MaxWeight			{ get => m_dMaxWeight;
															  set => m_dMaxWeight = value;  }
		/// <summary>
		/// Relative margin for the weight search: with the default 0.03, a portion whose weight is
		/// below the allowed weight by less than 3% is accepted without growing further.
		/// </summary>
		public    double				MinWeightTolerance	{ get; set; }

		public    List<ItPartGrid>		grid                { get; set; }

		//===========================================================================
		protected abstract double		MinDimension		{ get; set; }
		/// <summary>
		/// Upper bound that GetMaxDimensionByWeight uses as the first portion length and as the cap
		/// on the value it returns.
		/// </summary>
		protected abstract double		MaxDimension		{ get; set; }

		RevitElement<Part>				m_elementToDivide	;
		public RevitElement<Part>		elementToDivide
		{ get { return m_elementToDivide; }
		  set { m_elementToDivide = value; } }

		//===========================================================================
		Element							m_parent			;
		public Element					Parent
		{ get { return m_parent; }
		  set { m_parent = value; } }
        #endregion




        #region Construction
		//===========================================================================
		public ItSplit()
		{
			m_elementToDivide	= null ;
			m_parent			= null ;
			grid            = null ; 
			MinWeightTolerance  = 0.03 ;
		}
		#endregion




		#region splitElement
		//===========================================================================
		public virtual ItSplit.Result splitElement    (Element elem, List<ElementId> refPlanes, ref List<ElementId> newParts		)
		{
			// This is still null when passed to initSplitting, so the base initSplitting sets
			// Parent to elem itself; dividePart later overwrites this local through its out
			// parameter.
			Element	parent = null;
			RevitElement<Part>	part = elem as Part;
			// An excluded part is refused: a failure is posted against its id and the call returns
			// before initSplitting runs.
			if (part.isNotNull() && part.IsValid() && part.Element.Excluded)
			{
				ItFailures.PostFailure(ItFailures.InvalidElementForSplit, part.Id);
				return Result.InvalidElement;
			}

			// initSplitting may post a failure and throw ItFailurePostedException; that exception
			// is turned into InvalidElement instead of being passed on.
			try
			{
				initSplitting(elem, parent);
			}
			catch (Exceptions.ItFailurePostedException)
			{
				return Result.InvalidElement;
			}
			RevitElement<Part>	ePart = elementToDivide;
			// elementToDivide is null when elem was not a Part, because initSplitting uses an as
			// cast.
			if (ePart.isNull())
				return Result.InvalidElement;

			// The derived dividePart must return true before split runs; a false return gives
			// InvalidElement and split is never called.
			if (dividePart(ePart, out parent))
				return split();
			return Result.InvalidElement;
		}
		#endregion


		public abstract Result	split();

		protected abstract bool	dividePart(RevitElement<Part> part, out Element parent);






		#region dividePart
		//===========================================================================
		protected void dividePart(
				  ItGePoint3d				origin,
				  ItGeVector3d				normal,
				  List <Curve>				arrayDividerCurves,
				  List <Part>				partsToDivide,
				  List<ElementId>			refPlanes = null				)
		{
			// With nothing to divide, the method returns before a sketch plane is created.
			if (partsToDivide.none())
				return;

			// The first part's document is used for every id in the list.
			Document doc = partsToDivide[0].Document;
			if (doc.isNull())
				return;

			// The plane built from origin and normal becomes a sketch plane for DivideParts; it is
			// deleted after the regenerate.
			Plane ePlane = Plane.CreateByNormalAndOrigin(normal.asXYZ(), origin.asXYZ());
			SketchPlane eSketchPlane = SketchPlane.Create(doc, ePlane);
			List<ElementId> eltIds = partsToDivide.Select(element => element.Id).ToList();

			// When reference planes are given they drive the division and arrayDividerCurves is
			// ignored; otherwise the curves are used with no planes.
			if (!refPlanes.none())
			{
				PartUtils.DivideParts(doc, eltIds, refPlanes, new List<Curve>(), eSketchPlane.Id);
			}
			else
			{
				PartUtils.DivideParts(doc, eltIds, new List<ElementId>(), arrayDividerCurves, eSketchPlane.Id);
			}
			doc.Regenerate();
			doc.Delete(eSketchPlane.Id);
		}
		#endregion



		//===========================================================================
		protected virtual void		initSplitting(Element elem, Element elemParent)
		{
			elementToDivide	= elem as Part;
			// Without a separate parent, the element is its own parent.
			if (elemParent.isNotNull())
				Parent = elemParent;
			else
				Parent = elem;
		}




		//*****************************************************************************
		
		protected virtual void		setGapAndProfile(Part part, double dGap, String sFamilyName = null, string sSymbolName = null,
													 PartEdgeConditionOrientation condOrient = default  	)
		{
			// Only a part with an associated part maker and a volume-division method gets changes;
			// for any other part the method does nothing.
			PartMaker eMaker = PartUtils.GetAssociatedPartMaker(part.Document, part.Id);
			if (eMaker.isNotNull())
			{
				PartMakerMethodToDivideVolumes	divisionMethod=PartUtils.GetPartMakerMethodToDivideVolumeFW(eMaker);
				if (divisionMethod.isNotNull())
				{
					// The gap is written only when it differs under the Eq comparison, so no
					// change is made when the value is already set.
					if (!divisionMethod.DivisionGap.Eq(dGap))
						divisionMethod.DivisionGap = dGap;

					// A profile is applied only when both the family and symbol names are
					// non-empty; otherwise only the gap is touched.
					if ( !string.IsNullOrEmpty(sFamilyName) && !string.IsNullOrEmpty(sSymbolName) )
					{
						string FamiliesPath = FamiliesProvider.GetFamiliesPath(FamilyGroup.Profils) ;
						Category cat = CategoryExtensions.getCategory((BuiltInCategory)(-2008165), part.Document); 

						// The symbol is found or loaded through elementToDivide's document, so
						// elementToDivide must be set, as initSplitting does, before this call.
						FamilySymbol symb = elementToDivide.Document.getSymbol(sFamilyName, sSymbolName, FamiliesPath, LoadBehaviour.OverwriteWithParam, cat);
						divisionMethod.ProfileType = symb.Id;
						divisionMethod.ProfileMatch = condOrient;
					}
				}
			}
		}




		/// <summary>
		/// Default for derived classes that do not report a product type.
		/// </summary>
		protected virtual ProductType productType()
		{
			return ProductType.UnknownType;
		}
        

        //*****************************************************************************
        protected double GetMaxDimensionByWeight(RevitElement<Part> partToDivide, double dStart)
        {
            var doc = partToDivide.Document;
            var dEnd = dStart + MaxDimension;

            var (pointBegin, pointEnd) = GetDivisionPoints(partToDivide, dStart, dEnd);
            // The handler fills dMaxAllowedWeight for the span between the two model points,
            // receiving the configured MaxWeight as input.
            SplitIntEvents.OnGetMaxAllowedWeight(doc
                                                 , partToDivide.Id
                                                 , pointBegin
                                                 , pointEnd
                                                 , MaxWeight
                                                 , out var dMaxAllowedWeight);


            // An allowed weight of zero or less means no weight limit applies, so the full
            // MaxDimension is returned.
            if (dMaxAllowedWeight.Le(0.0))
                return MaxDimension;

            var dOldPortion = 0.0;
            // Shortest overweight length seen so far; it starts large so that the first overweight
            // round takes the current portion.
            var dMinPortion = ItBaseExtensions.MeterToFeet(10000);

			var dWeightOfMaxPortion = partToDivide.calculateWeightPortionByProductType(dStart, dEnd,null);
            // If the full-length portion already fits, no search is needed.
            if (dWeightOfMaxPortion.Le(dMaxAllowedWeight))
                return MaxDimension;


            var dMaxTheoreticalPortion = MaxDimension;
            // At most 20 rounds, each scaling the portion by allowed weight over current weight
            // and recomputing both. Example: MaxDimension 10, weight 1000 and allowed 500 give 10
            // * 500 / 1000 = 5. If that portion weighs 480, the ratio 500 / 480 ≈ 1.042 is above
            // 1.03, so the portion grows to about 5.21 and is checked again.
            for (int i = 0; i < 20; i++)
            {
                if (dWeightOfMaxPortion.Le(dMaxAllowedWeight))
                {
                    // Under the limit by less than the tolerance: the current portion is accepted.
                    if ((dMaxAllowedWeight / dWeightOfMaxPortion).Lt(1 + MinWeightTolerance))
                        break;

                    // When the portion is longer than the last fitting length, that length is
                    // remembered and the portion is scaled up. Otherwise the remembered length is
                    // scaled instead, and the search stops when the two are equal.
                    if (dMaxTheoreticalPortion.Gt(dOldPortion))
                    {
                        dOldPortion = dMaxTheoreticalPortion;
                        dMaxTheoreticalPortion = dMaxTheoreticalPortion * dMaxAllowedWeight / dWeightOfMaxPortion;
                    }
                    else
                    {
                        if (dMaxTheoreticalPortion.Eq(dOldPortion))
                            break;
                        dMaxTheoreticalPortion = dOldPortion * dMaxAllowedWeight / dWeightOfMaxPortion;
                    }
                }
                else
                {
                    // Being overweight by less than 0.1 weight units counts as a fit.
                    if ((dWeightOfMaxPortion - dMaxAllowedWeight).Lt(0.1))
                        break;

                    if (dMaxTheoreticalPortion < dMinPortion)
                        dMinPortion = dMaxTheoreticalPortion;

                    // The factor is below 1 here, so the new length is shorter than every
                    // overweight length seen.
                    dMaxTheoreticalPortion = dMinPortion * dMaxAllowedWeight / dWeightOfMaxPortion;
                    // A length below MinDimension is returned at once, without the MaxDimension
                    // cap.
                    if (dMaxTheoreticalPortion.Lt(MinDimension))
                        return dMaxTheoreticalPortion;
                }

                dEnd = dStart + dMaxTheoreticalPortion;

                dWeightOfMaxPortion = partToDivide.calculateWeightPortionByProductType(dStart, dEnd, null);

                (pointBegin, pointEnd) = GetDivisionPoints(partToDivide, dStart, dEnd);
                // The allowed weight is requested again for the new span.
                SplitIntEvents.OnGetMaxAllowedWeight(doc, partToDivide.Id, pointBegin, pointEnd, MaxWeight,
                                    out dMaxAllowedWeight);
            }
            // Caps the result at MaxDimension; the loop also reaches this point after 20 rounds
            // without meeting the tolerance.
            return Math.Min(MaxDimension, dMaxTheoreticalPortion);
        }



        /// <summary>
        /// Maps the start and end offsets along the part's local x axis into model coordinates
        /// through the ecs matrix, giving the span passed to the weight handler.
        /// </summary>
        private static (XYZ PointBegin, XYZ PointEnd) GetDivisionPoints(RevitElement<Part> part, double dStart,
                                                                        double dEnd)
        {
            var matrix = part.ecs();
            var ptWallStart = new ItGePoint3d(dStart, 0, 0);
            var ptWallEnd = new ItGePoint3d(dEnd, 0, 0);

            XYZ PtStart = matrix * ptWallStart;
            XYZ PtEnd = matrix * ptWallEnd;
            return (PtStart, PtEnd);
        }


        /// <summary>
        /// Several names below share one value. Comparisons match either name, a switch may list
        /// only one of them, and ToString on such a value may return any of its names.
        /// </summary>
        public enum Result
        {
	        Ok = 0,
	        Error,
	        Cancel,
	        InvalidElement,
	        SplittingInOpening,
	        WeightIsTooBig,
	        HeightIsTooBig,
	        ElementTooSmall,
	        ElementTooSmallHC,
	        InvalidConfig,
	        /// <summary>The element stays unsplit (too small or nothing to split) and the command goes on.</summary>
	        NOTVALIDSPLIT,
	        NO_INSERTAION_POINT,
	        primaryElementIsTooSmall,
	        SplitOpeningsCollision,
	        GeometryError,

	        // Names the wall and slab engines and their callers use for the values above.
	        OK = Ok,
	        Success = Ok,
	        Succeeded = Ok,
	        success = Ok,
	        ERROR = Error,
	        Failed = Error,
	        CANCEL = Cancel,
	        HCTOOTHICK = HeightIsTooBig,
	        HCTOOSHORT = ElementTooSmallHC,
	        ReinforcementNotNeeded = NOTVALIDSPLIT,
	        NotApplicable = NOTVALIDSPLIT,
	        Skip = NOTVALIDSPLIT,
	        InvalidArgs = InvalidElement,
	        wrongElementType = InvalidElement,
	        invalidSplitConfig = InvalidConfig
        }

        /// <summary>
        /// The default allows every element; derived classes can refuse some.
        /// </summary>
        public virtual CanSplitResult canSplit(Element element)
        {
	        return CanSplitResult.Yes;
        }
	}
}
