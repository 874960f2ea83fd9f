/*
 * Makes an immutable copy of a public tag family symbol option after checking it, so it can be
 * handed on as the internal ITagSymbolOption. Copy is the only way to create one. It rejects a
 * null option, then checks the family id, family symbol id, tag family symbol id and category in
 * that order, so the first failing check decides which exception is thrown. Only after all checks
 * pass does the private constructor read the four values into get-only properties.
 */
using System.ComponentModel;

using Autodesk.Revit.DB;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.ShopDrawing;
using Jalranix.ZALRERIO.Dimensioning;
using Autodesk.RevitPrecast.ShopDrawing;

namespace Autodesk.RevitPrecast.Implementations
{
    /// <summary>
    /// Simple implementation of ITagSymbolOption interface.
    /// </summary>
    internal sealed class TagSymbolOptionImpl : ITagSymbolOption, IFamilyInstanceFilter
    {
        #region Constructors.

        /// <summary>
        /// Copying ctor.
        /// </summary>
        /// <param name="tagSymbolOption">Option for copy.</param>
        /// <param name="document">Source document.</param>
        /// <returns>TagSymbolOptionImpl instance.</returns>
        public static ITagSymbolOption Copy(ITagFamilySymbolOption tagSymbolOption, Document document)
        {
            if (tagSymbolOption.isNull())
            {
                throw new System.ArgumentNullException(nameof(tagSymbolOption));
            }
            ValidateFamilyId(tagSymbolOption.FamilyId);
            ValidateFamilySymbolId(tagSymbolOption.FamilySymbolId);
            // This check alone needs the document, because the tag family symbol id is looked up
            // as an element there. The other checks only look at the values themselves.
            ValidateTagFamilySymbolId(tagSymbolOption.TagFamilySymbolId, document);
            ValidateCategory(tagSymbolOption.Category);

            return new TagSymbolOptionImpl(tagSymbolOption);
        }

        /// <summary>
        /// Private constructor
        /// </summary>
        /// <param name="ts"></param>
        private TagSymbolOptionImpl(ITagFamilySymbolOption ts)
        {
            // Each value is read once here, so later changes in what the source option returns do
            // not reach this copy.
            Category = ts.Category;
            FamilyId = ts.FamilyId;
            FamilySymbolId = ts.FamilySymbolId;
            TagFamilySymbolId = ts.TagFamilySymbolId;
        }

        #endregion


        #region ITagSymbolOption Members.

        public BuiltInCategory Category { get; }

        public ElementId FamilyId { get; }

        public ElementId FamilySymbolId { get; }

        public ElementId TagFamilySymbolId { get; }

        #endregion

        #region Validation methods

        /// <summary>
        /// Check familyId.
        /// </summary>
        /// <param name="familyId"></param>
        private static void ValidateFamilyId(ElementId familyId)
        {
            // Only null is rejected here; any non-null id, including InvalidElementId, passes
            // without a lookup in the document.
            if (familyId.isNull())
            {
                throw new System.ArgumentNullException(nameof(familyId));
            }
        }

        /// <summary>
        /// Check familySymbolId.
        /// </summary>
        /// <param name="familySymbolId"></param>
        /// <exception cref="System.ArgumentNullException"></exception>
        private static void ValidateFamilySymbolId(ElementId familySymbolId)
        {
            if (familySymbolId.isNull())
            {
                throw new System.ArgumentNullException(nameof(familySymbolId));
            }
        }

        /// <summary>
        /// Check tagFamilySymbolId.
        /// </summary>
        /// <param name="tagFamilySymbolId"></param>
        /// <param name="document"></param>
        /// <exception cref="System.ArgumentNullException()"></exception>
        /// <exception cref="System.ArgumentException()"></exception>
        private static void ValidateTagFamilySymbolId(ElementId tagFamilySymbolId, Document document)
        {
            if (tagFamilySymbolId.isNull())
            {
                throw new System.ArgumentNullException(nameof(tagFamilySymbolId));
            }
            var f = document.GetElement(tagFamilySymbolId) as FamilySymbol;
            // InvalidElementId is accepted here. Any other id must resolve to a FamilySymbol in
            // the document. For example, the id of a wall gives null from the as cast and leads to
            // an ArgumentException.
            if ((tagFamilySymbolId != ElementId.InvalidElementId))
            {
                if (f.isNull())
                {
                    throw new System.ArgumentException(
                        $"{nameof(tagFamilySymbolId)} must be ElementId of a valid FamilySymbol, or ElementId.InvalidElementId",
                        nameof(tagFamilySymbolId));
                }
            }
        }

        /// <summary>
        /// Check category.
        /// </summary>
        /// <param name="category"></param>
        private static void ValidateCategory(BuiltInCategory category)
        {
            // This rejects values cast from integers that have no matching BuiltInCategory member,
            // which the enum type itself would otherwise let through.
            if (!System.Enum.IsDefined(typeof(BuiltInCategory), category))
            {
                throw new InvalidEnumArgumentException(nameof(category), (int)category, typeof(BuiltInCategory));
            }
        }

        #endregion
    }

}
