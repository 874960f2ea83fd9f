/*
 * Lets internal event handlers adjust the maximum allowed weight for a part between a start point
 * and an end point. Both weight properties start at the value the caller passes in. Handlers write
 * MaxAllowedWeight, while the internal CurrentMaxAllowedWeight keeps the starting value.
 */
using System;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Events
{
    class MaxAllowedWeightIntEventArgs : EventArgs, IInternalEventArgs
    {
        #region Properties

        public bool IsCancelable { get; }

        public Document Document { get; }

        public ElementId PartId { get; }

        public XYZ Startpoint { get; }

        public XYZ Endpoint { get; }

        internal double CurrentMaxAllowedWeight { get; }

        /// <summary>
        /// The only value handlers can change. For example, if the caller passes 500, this starts
        /// at 500 and a handler may lower it to 400, while CurrentMaxAllowedWeight still reads 500.
        /// </summary>
        public double MaxAllowedWeight { get; set; }

        /// <summary>
        /// Not Implemented;
        /// </summary>
        /// <exception cref="InvalidOperationException"></exception>
        public bool Cancel
        {
            get
            {
                return false;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        #endregion

        #region Constructors

        public MaxAllowedWeightIntEventArgs(Document document, ElementId partId, XYZ startpoint, XYZ endpoint,
                                            double currentMaxAllowedWeight)
        {
            Document = document;
            PartId = partId;
            Startpoint = startpoint;
            Endpoint = endpoint;
            CurrentMaxAllowedWeight = currentMaxAllowedWeight;
            MaxAllowedWeight = currentMaxAllowedWeight;
        }

        #endregion
    }
}
