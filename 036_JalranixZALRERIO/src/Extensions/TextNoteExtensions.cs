/*
 * Locates a text note in model space from its anchor point, alignment, size and rotation.
 * GetCorners rotates the owner view's right and up directions onto the note's base direction. It
 * then steps out from the anchor by the note's width and height, scaled by the view scale.
 * GetBoundBlock and GetCenter both use its first and third corners, which lie diagonally opposite
 * each other.
 */
using Autodesk.Revit.DB;

using Jalranix.ZALRERIO.Geometry;

namespace Jalranix.ZALRERIO.Extensions
{
    public static class TextNoteExtensions
    {
        #region Private Static Methods

        static (XYZ Min, XYZ p2, XYZ Max, XYZ p3) GetCorners(this TextNote textNote)
        {
            if (textNote is null)
            {
                return (null, null, null, null);
            }

            Document document = textNote.Document;
            // The owner view supplies both the scale and the directions; without it, all four
            // corners come back null.
            if (document.GetElement(textNote.OwnerViewId) is not View view)
            {
                return (null, null, null, null);
            }

            double scale = view.Scale;
            (XYZ right, XYZ up) = GetTextNoteDirections(textNote, view);

            double width = textNote.Width;
            double height = textNote.Height;
            HorizontalTextAlignment hAlign = textNote.HorizontalAlignment;
            VerticalTextAlignment vAlign = textNote.VerticalAlignment;

            // Horizontal Factor
            XYZ min = right * (scale * width) * (hAlign == HorizontalTextAlignment.Center ? -0.5 : hAlign == HorizontalTextAlignment.Left ? 0.0 : -1.0);
            // Together with min, this sets the offsets along the rotated right direction. Left
            // gives 0 and 1 scaled widths, Center gives -0.5 and 0.5, and any other alignment
            // gives -1 and 0. For example, a width of 0.02 at scale 50 spans 1, so a centred note
            // runs from -0.5 to 0.5.
            XYZ p2 = right * (scale * width) * (hAlign == HorizontalTextAlignment.Center ? 0.5 : hAlign == HorizontalTextAlignment.Left ? 1.0 : 0.0);

            // Vertical Factor
            XYZ p3 = up * (scale * height) * (vAlign == VerticalTextAlignment.Middle ? -0.5 : vAlign == VerticalTextAlignment.Bottom ? 0.0 : -1.0);
            // The same scheme applies along up: Bottom gives 0 and 1 scaled heights, Middle gives
            // -0.5 and 0.5, and any other alignment gives -1 and 0.
            XYZ max = up * (scale * height) * (vAlign == VerticalTextAlignment.Middle ? 0.5 : vAlign == VerticalTextAlignment.Bottom ? 1.0 : 0.0);

            // Adjust corners: BaseDirection vs. Horizontal and Vertical factors
            XYZ min2 = textNote.Coord + min + p3;
            // min2 and max2 come out as diagonally opposite corners, and p22 and p32 are the other
            // two.
            XYZ p22 = textNote.Coord + p2 + p3;
            XYZ max2 = textNote.Coord + p2 + max;
            XYZ p32 = textNote.Coord + min + max;

            return (min2, p22, max2, p32);
        }

        #endregion

        #region Public Methods

        public static ItGeBoundBlock3d GetBoundBlock(this TextNote textNote, View view)
        {
            if (textNote is null)
            {
                return null;
            }

            (XYZ localMin, _, XYZ localMax, _) = textNote.GetCorners();

            // Pads both ends by span × 2/300 × the given view's scale. At scale 150, that adds the
            // full span on each side, which triples the diagonal.
            XYZ span = localMax - localMin;
            localMin -= span * 2.0 / 300.0 * view.Scale;
            localMax += span * 2.0 / 300.0 * view.Scale;

            ItGeBoundBlock3d box = new ItGeBoundBlock3d(localMin.asPoint(), localMax.asPoint());

            return box;
        }

        public static XYZ GetCenter(this TextNote textNote)
        {
            if (textNote is null)
            {
                return null;
            }

            (XYZ localMin, _, XYZ localMax, _) = textNote.GetCorners();

            // This is the midpoint of the diagonal, so it is the note's centre whatever its
            // alignment or rotation.
            XYZ center = (localMin + localMax) / 2.0;

            return center;
        }

        static (XYZ orientation, XYZ vertical) GetTextNoteDirections(TextNote textNote, View view)
        {
            XYZ viewRightDir = view.RightDirection;
            XYZ viewUpDir = view.UpDirection;

            Transform rotationTransform = GetRotation(textNote, viewRightDir, viewUpDir);
            viewRightDir = rotationTransform.OfVector(viewRightDir);
            viewUpDir = rotationTransform.OfVector(viewUpDir);

            return (viewRightDir, viewUpDir);
        }

        static Transform GetRotation(TextNote textNote, XYZ viewRightDir, XYZ viewUpDir)
        {
            // Get the BaseDirection and Rotation of TextNote
            XYZ baseDirection = textNote.BaseDirection;

            // Determine a rotation transform
            XYZ viewNormal = viewRightDir.CrossProduct(viewUpDir);
            // This is the angle from the view's right direction to BaseDirection, measured about
            // the view normal. A base pointing along the view's up gives a quarter turn, so right
            // becomes up and up becomes minus right.
            double angle = viewRightDir.AngleOnPlaneTo(baseDirection, viewNormal);
            Transform rotationTransform = Transform.CreateRotation(viewNormal, angle);

            return rotationTransform;
        }

        #endregion
    }
}
