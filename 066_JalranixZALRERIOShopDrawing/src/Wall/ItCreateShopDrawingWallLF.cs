/*
 * Lays out sheet viewports for wall shop drawings after the base translation step. The main view
 * is placed from its stored location, or failing that the first front or back view. Top and bottom
 * views then align with it in X, and left and right views in Y. A second front or back view aligns
 * on whichever edge it shares with it.
 */
using System.Collections.Generic;
using System.Linq;
using Jalranix.ZALRERIO.Extensions;
using Jalranix.ZALRERIO.Geometry;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.ShopDrawing.Wall
{
  internal abstract class ItCreateShopDrawingWallLF : ItCreateShopDrawingWall
  {
    protected ItCreateShopDrawingWallLF(AssemblyInstance instance, ProductType productType) : base(
      instance, productType)
    {
    }

    protected override void translateViewportsAndScheduleInstances()
    {
      base.translateViewportsAndScheduleInstances();

      List<ViewportData> candidateViewports = mapViewLinkedData.Values.Where(IsValidViewDataForTranslation).ToList();
      ViewportData mainView = candidateViewports.FirstOrDefault(d => d.mIsMainView);
      if (mainView.isNull())
      {
        mainView = candidateViewports.FirstOrDefault(IsFrontOrBackView);
      }

      // Without a main or front/back view there is nothing to align against.
      if (mainView.isNull())
      {
        return;
      }

      // Example: an mLocation of (0.5, 0.3) and a box minimum of (0.2, 0.1) move the main viewport
      // by (0.3, 0.2). The aligners get the box as measured before this move.
      var bb = mainView.mViewport.GetBoundingBox(mSheetData.Sheet);
      XYZ initPos = new XYZ(mainView.mLocation.X - bb.Min.X, mainView.mLocation.Y - bb.Min.Y, 0);
      mainView.mViewport.Location.Move(initPos);

      var topBottomViewports = candidateViewports.Where(d => !d.mIsMainView && IsTopOrBottomView(d));

      foreach (var drawingView in topBottomViewports)
      {
        AlignViewportInXDirection(drawingView, bb, mainView);
      }

      var leftRightViewports = candidateViewports.Where(d => !d.mIsMainView && IsLeftOrRightView(d));

      foreach (var drawingView in leftRightViewports)
      {
        AlignViewportInYDirection(drawingView, bb, mainView);
      }

      var secondShellViewport =
        candidateViewports.FirstOrDefault(d => !d.mIsMainView && IsFrontOrBackView(d));

      if (secondShellViewport.isNotNull())
      {
        if (secondShellViewport.mMaxPos.V.Eq(mainView.mMaxPos.V))
        {
          AlignViewportInYDirection(secondShellViewport, bb, mainView);
        }

        if (secondShellViewport.mMinPos.U.Eq(mainView.mMinPos.U))
        {
          AlignViewportInXDirection(secondShellViewport, bb, mainView);
        }
      }

      bb.Move(initPos);
    }
  }
}
