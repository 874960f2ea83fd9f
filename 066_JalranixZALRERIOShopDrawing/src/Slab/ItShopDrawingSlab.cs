using Jalranix.ZALRERIO.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Runtime.Serialization;

namespace Jalranix.ZALRERIO.ShopDrawing.Slab
{
    /// <summary>
    /// Class holding data for shop drawing objects stored on view sheets.
    /// </summary>
    [DataContract]
    public class ItShopDrawingSlab : ItShopDrawing
    {
        /// <summary>
        /// Copy constructor
        /// </summary>
        protected ItShopDrawingSlab(ItShopDrawingSlab src) : base(src)
        {
        }

        /// <summary>
        /// Full-slab constructor.
        /// </summary>
        public ItShopDrawingSlab()
        {
        }



    }

    /// <summary>
    /// Class holding data for shop drawing objects stored on view sheets.
    /// </summary>
    [DataContract]
    internal class ItShopDrawingSlabSD : ItShopDrawingSlab
    {
        /// <summary>
        /// Copy constructor
        /// </summary>
        protected ItShopDrawingSlabSD(ItShopDrawingSlabSD src) : base(src)
        {
        }

        /// <summary>
        /// Full-slab constructor.
        /// </summary>
        public ItShopDrawingSlabSD()
        {
        }

    }

    /// <summary>
    /// Class holding data for shop drawing objects stored on view sheets.
    /// </summary>
    [DataContract]
    internal class ItShopDrawingSlabGD : ItShopDrawingSlab
    {
        /// <summary>
        /// Copy constructor
        /// </summary>
        protected ItShopDrawingSlabGD(ItShopDrawingSlabSD src) : base(src)
        {
        }

        /// <summary>
        /// Full-slab constructor.
        /// </summary>
        public ItShopDrawingSlabGD()
        {
        }
    }

    /// <summary>
    /// Class holding data for shop drawing objects stored on view sheets.
    /// </summary>
    [DataContract]
    public class ItShopDrawingSlabHC : ItShopDrawingSlab
    {
        /// <summary>
        /// Copy constructor
        /// </summary>
        protected ItShopDrawingSlabHC(ItShopDrawingSlabHC src) : base(src)
        {
        }

        /// <summary>
        /// Full-slab constructor.
        /// </summary>
        public ItShopDrawingSlabHC()
        {
        }

    }
}
