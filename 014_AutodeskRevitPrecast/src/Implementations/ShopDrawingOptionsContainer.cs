/*
 * Adapts an internal shop drawing options object to the public IShopDrawingOptions interface
 * without copying it: every property getter calls into the wrapped _impl at the moment it is read.
 * Each optional setting comes back as an (isDefined, value) pair, where isDefined is the bool
 * returned by the matching Get method and value is its out argument. Collection settings are
 * rebuilt on each read into lists of nested read-through wrappers, and the overwrite mode is
 * converted through EnumUtils. Instances can only be made through Create, because the constructor
 * is private.
 */
using System.Collections.Generic;
using System.Linq;

using Jalranix.ZALRERIO;
using Autodesk.Revit.DB;
using Autodesk.RevitPrecast.ShopDrawing;

namespace Autodesk.RevitPrecast.Implementations
{
    /// <summary>
    /// Container provides default options for options that are not set explicitly -
    /// it encapsulates IShopDrawingAPIOptions object and retrieves data from that object, wrapping it into public API objects.
    /// </summary>
    internal sealed class ShopDrawingOptionsContainer : IShopDrawingOptions
    {
        /// <summary>
        /// Source object, all public API objects are created from its data.
        /// </summary>
        private readonly Jalranix.ZALRERIO.ShopDrawing.IShopDrawingAPIOptions _impl;

        /// <summary>
        /// Private ctor.
        /// </summary>
        /// <param name="impl">Source object.</param>
        private ShopDrawingOptionsContainer(Jalranix.ZALRERIO.ShopDrawing.IShopDrawingAPIOptions impl)
        {
            // The source is kept by reference and never replaced, so every getter below goes back
            // to this same object on each read.
            _impl = impl;
        }

        /// <summary>
        /// Creates container object from source object.
        /// </summary>
        /// <param name="impl">Source object.</param>
        /// <returns>Shop drawing options container object or null if impl is null.</returns>
        public static ShopDrawingOptionsContainer Create(Jalranix.ZALRERIO.ShopDrawing.IShopDrawingAPIOptions impl)
        {
            // Callers passing a null source get null back instead of an exception, so they must
            // check the result before using it.
            return (impl != null) ? new ShopDrawingOptionsContainer(impl) : null;
        }


        #region IShopDrawingOptions.

        public (bool isDefined, ElementId value) TemplateId
        {
            get
            {
                // The out value is passed on even when result is false, so callers should check
                // isDefined before trusting value. Every single-value tuple property in this class
                // follows the same pattern.
                var result = _impl.GetTemplateId(out var id);
                return (result, id);
            }
        }

        public (bool isDefined, ElementId value) CenterOfGravitySymbolId
        {
            get
            {
                var result = _impl.GetCenterOfGravitySymbolId(out var id);
                return (result, id);
            }
        }

        public (bool isDefined, IEnumerable<ITagFamilySymbolOption>  value) TagSymbols
        {
            get
            {
                // This stays null unless the source reports the setting as defined, so an
                // undefined setting yields (false, null) whatever the out argument held.
                IEnumerable<ITagFamilySymbolOption> option = null;

                var result = _impl.GetTagSymbols(out var tagSymbols);
                if (result)
                {
                    // ToList builds a new list on every read, so two reads give two different list
                    // objects. A null source entry becomes a null entry in the list, because
                    // TagFamilySymbolOptionImpl.Create returns null for it.
                    option = tagSymbols.Select(TagFamilySymbolOptionImpl.Create).ToList();
                }
                return (result, option);
            }
        }

        public (bool isDefined, string value) ShopDrawingName
        {
            get
            {
                string name;
                var result = _impl.GetShopDrawingName(out name);
                return (result, name);
            }
        }

        public (bool isDefined, Transform value) AssemblyEcs
        {
            get
            {
                var result = _impl.GetAssemblyEcs(out var ecs);
                return (result, ecs);
            }
        }

        /// <summary>
        /// Unlike the settings above, this one has no isDefined flag: the source value is always
        /// converted and returned.
        /// </summary>
        public ShopDrawingOverwriteMode OverwriteMode => EnumUtils.ShopDrawingOverwriteModeToApi(_impl.OverwriteMode);

        #endregion


        #region IDimensioningOptions

        public (bool isDefined, ElementId value) DimensionTypeId
        {
            get
            {
                var result = _impl.GetDimensionTypeId(out var id);
                return (result, id);
            }
        }

        public (bool isDefined, double value) DimensionToDimensionDistance
        {
            get
            {
                var result = _impl.GetDimensionToDimensionDistance(out var distance);
                return (result, distance);
            }
        }

        public (bool isDefined, double value) DimensionToElementDistance
        {
            get
            {
                var result = _impl.GetDimensionToElementDistance(out var distance);
                return (result, distance);
            }
        }

        public (bool isDefined, string value) OutlineName
        {
            get
            {
                var result = _impl.GetOutlineName(out var name);
                return (result, name);
            }
        }

        public (bool isDefined, string value) ExtentsName
        {
            get
            {
                var result = _impl.GetExtentsName(out var name);
                return (result, name);
            }
        }

        public (bool isDefined, ElementId value) TextNoteTypeId
        {
            get
            {
                var result = _impl.GetTextNoteTypeId(out var id);
                return (result, id);
            }
        }

        /// <summary>
        /// This is built the same way as TagSymbols: (false, null) when the setting is undefined,
        /// otherwise a fresh list of wrappers on each read.
        /// </summary>
        public (bool isDefined, IEnumerable<IDimensionLineNameOption> value) DimLineNames
        {
            get
            {
                IEnumerable<IDimensionLineNameOption> option = null;

                var result = _impl.GetDimLineNames(out var dimLineNames);
                if (result)
                {
                    // Null source entries turn into null entries, because
                    // DimensionLineNameOptionImpl.Create returns null for them.
                    option = dimLineNames.Select(DimensionLineNameOptionImpl.Create).ToList();
                }
                return (result, option);
            }
        }

        #endregion


        #region Family Symbol Option Implementation.

        /// <summary>
        /// This is a read-through adapter: each property forwards to the wrapped internal tag
        /// option, so values are taken from the source when read, not when the wrapper is made.
        /// </summary>
        private class TagFamilySymbolOptionImpl : ITagFamilySymbolOption
        {
            private readonly Jalranix.ZALRERIO.ShopDrawing.ITagSymbolOption _impl;

            private TagFamilySymbolOptionImpl(Jalranix.ZALRERIO.ShopDrawing.ITagSymbolOption impl)
            {
                _impl = impl;
            }

            public BuiltInCategory Category => _impl.Category;

            public ElementId FamilyId => _impl.FamilyId;

            public ElementId FamilySymbolId => _impl.FamilySymbolId;

            public ElementId TagFamilySymbolId => _impl.TagFamilySymbolId;


            public static TagFamilySymbolOptionImpl Create(Jalranix.ZALRERIO.ShopDrawing.ITagSymbolOption option)
            {
                // A null option maps to null rather than to a wrapper around null, which keeps the
                // getters from ever running against a null _impl.
                return option.isNotNull() ? new TagFamilySymbolOptionImpl(option) : null;
            }
        }
        #endregion


        #region Dimension Line Name Option Implementation.

        /// <summary>
        /// It has the same read-through shape as TagFamilySymbolOptionImpl, but wraps dimension
        /// line name options, with Annotation in place of the tag family symbol id.
        /// </summary>
        private class DimensionLineNameOptionImpl : IDimensionLineNameOption
        {
            private readonly Jalranix.ZALRERIO.Dimensioning.IDimLineNameOption _impl;

            private DimensionLineNameOptionImpl(Jalranix.ZALRERIO.Dimensioning.IDimLineNameOption impl)
            {
                _impl = impl;
            }

            public BuiltInCategory Category => _impl.Category;

            public ElementId FamilyId => _impl.FamilyId;

            public ElementId FamilySymbolId => _impl.FamilySymbolId;

            public string Annotation => _impl.Annotation;


            public static DimensionLineNameOptionImpl Create(Jalranix.ZALRERIO.Dimensioning.IDimLineNameOption option)
            {
                return option.isNotNull() ? new DimensionLineNameOptionImpl(option) : null;
            }
        }
        #endregion
    }
}
