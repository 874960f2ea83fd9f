// Stand-in for the host API's element ownership in a workshared model (WorksharingUtils,
// CheckoutStatus) and the revisions shown on sheets (Revision, ViewSheet's current revision). The
// stand-in has no central model and no other users: nobody else owns an element.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum CheckoutStatus { OwnedByCurrentUser, OwnedByOtherUser, NotOwned }

    public static class WorksharingUtils
    {
        public static CheckoutStatus GetCheckoutStatus(Document document, ElementId elementId)
        {
            if (document.GetElement(elementId) == null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The element is not in the document.", nameof(elementId));
            return CheckoutStatus.NotOwned;
        }
    }

    public class Revision : Element
    {
        public string RevisionDate { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string RevisionNumber { get; set; } = string.Empty;
        /// <summary>The order of the revision in the project (1 for the first).</summary>
        public int SequenceNumber { get; internal set; }
    }

    public partial class ViewSheet
    {
        /// <summary>The revisions shown on the sheet (ids of Revision elements, from the model file's "revisions").</summary>
        internal List<long> Revisions { get; set; } = new List<long>();

        /// <summary>The latest revision on the sheet by sequence; invalid when it has none.</summary>
        public ElementId GetCurrentRevision() =>
            Revisions.Select(id => Document.GetElement(new ElementId(id)) as Revision).Where(r => r != null).OrderBy(r => r.SequenceNumber).LastOrDefault()?.Id ?? ElementId.InvalidElementId;

        /// <summary>The revision's number on this sheet: its place among the sheet's revisions by sequence.</summary>
        public string GetRevisionNumberOnSheet(ElementId revisionId)
        {
            List<Revision> revisions = Revisions.Select(id => Document.GetElement(new ElementId(id)) as Revision).Where(r => r != null).OrderBy(r => r.SequenceNumber).ToList();
            int index = revisions.FindIndex(r => r.Id == revisionId);
            return index < 0 ? string.Empty : (index + 1).ToString();
        }
    }
}
