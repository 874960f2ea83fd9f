/*
 * Places mounting parts along the model lines in the current selection. The first line's start and
 * direction are used to cast a ray that finds the nearest Part, and that part is resolved to its
 * main element. The main element's product type picks a placer, and the placer receives all the
 * lines. Inside one transaction group the user picks a face-hosted mounting-part family type and
 * the placer creates the parts. On success the lines are deleted and the group is assimilated; any
 * other outcome rolls the group back. The placer's result is mapped to Succeeded, Cancelled or
 * Failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Precast.UI.General;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Jalranix.ZALRERIO;
using Jalranix.ZALRERIO.PrecastSlab.GirderSlab;
using Jalranix.ZALRERIO.PrecastSlab.HollowcoreSlab;
using Jalranix.ZALRERIO.PrecastSlab.SolidSlab;
using Jalranix.ZALRERIO.PrecastWall.SandwichWall;
using Jalranix.ZALRERIO.PrecastWall.SolidWall;
using MivoVel;
using Category = Autodesk.Revit.DB.Category;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;
using Line = Autodesk.Revit.DB.Line;

namespace Jalranix.ZALRERIO.Commands
{
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class CmdPlaceOnLine : IItExternalCommand
    {
        /// <summary>
        /// Shown when the ray from the first line hits no Part, or the hit part yields no main
        /// element.
        /// </summary>
        private static readonly string _lclMessageLineCutsNothingValid
            = RalraNia.Localisation.Localise("errorMessageLineCutsNothingValid");
        private static readonly string _lclErrorString = RalraNia.Localisation.Localise("error");

        /// <summary>
        /// Name of the inner transaction that deletes the consumed lines after the parts were
        /// created.
        /// </summary>
        private const string strTransactionName = "Delete used lines";
        /// <summary>
        /// Name of the transaction in getFirstElementOnLine that exists only so the view visibility
        /// changes can be rolled back.
        /// </summary>
        private const string strTempTransaction = "temporary Transaction";

        public override ExecutingCommand ExecutingCmd => ExecutingCommand.PlaceOnLine;

        /// <summary>
        /// Also used as the transaction group name, so the created parts and the deleted lines end
        /// up as one undo step after Assimilate.
        /// </summary>
        private static readonly string _lclAlongLineTransactionGr
            = RalraNia.Localisation.Localise("transactionNameCreateMountingParts");

        public override string TransactionName => _lclAlongLineTransactionGr;

        /// <summary>
        /// Opens the family type dialog, filtered by product type, the mounting-part family group
        /// and face-hosted families, and keyed by this class's full name. Without OK it returns
        /// false with a null symbol; otherwise it returns true only if a symbol was selected.
        /// </summary>
        protected bool getFamilySymbol(ProductType productType, out FamilySymbol symbol)
        {
            var dlg = new ItDlgSelectFamilyType(
                Document,
                productType,
                FamilyGroup.IfcMountingPart,
                GetType().FullName,
                null,
                new[] { FamilyHostingBehavior.Face }
            );

            var res = dlg.ShowDialog();
            if (res != DialogResult.OK)
            {
                symbol = null;
                return false;
            }
            symbol = dlg.getSelectedFamilySymbol();
            return symbol != null;
        }

        /// <summary>
        /// Only the first line decides which element and product type are used; every selected line
        /// is passed on to the placer.
        /// </summary>
        public override CmdResult execute(CommandData commandData, ref string message, ElementSet elements)
        {
            var lines = getLines().ToList();
            var line = lines.FirstOrDefault();
            if (line == null)
                return CmdResult.Cancelled;

            var mainElement = getFirstElementOnLine(line);
            // The ray only hits Parts, so a hit part is replaced by its main element, whose
            // product type selects the placer.
            RevitElement<Part> elePart = mainElement as Part;
            if (elePart != null)
            {
                mainElement = elePart.getMainElement();
            }

            if (mainElement == null)
            {
                ModalDialog.Show(_lclErrorString, _lclMessageLineCutsNothingValid);
                return CmdResult.Failed;
            }

            var productType = mainElement.productType();

            ItMontingPartOnLine.Result res = ItMontingPartOnLine.Result.Ok;

            using (var transactionGroup = new TransactionGroup(base.Document, _lclAlongLineTransactionGr))
            {
                try
                {
                    transactionGroup.Start();

                    // Product types without a placer return Cancelled with a localised message,
                    // and the started group is left without being assimilated.
                    var mp = getInstance(productType);

                    if (mp == null)
                    {
                        message = RalraNia.Localisation.Localise("noValidElementFound");
                        return CmdResult.Cancelled;
                    }

                    mp.init(base.Document, lines);

                    res = ItMontingPartOnLine.Result.Ok;
                    FamilySymbol symbol = null;
                    try
                    {
                        getFamilySymbol(productType, out symbol);
                    }
                    catch (FileNotFoundException)
                    {
                        res = ItMontingPartOnLine.Result.MountingPartNotFound;
                    }
                    // A dialog that was not confirmed, or that had no selection, leaves symbol
                    // null and turns the result into NoPartsSelected.
                    if (ItBaseExtensions.isNull(symbol))
                    {
                        res = ItMontingPartOnLine.Result.NoPartsSelected;
                    }

                    // Create runs only when a symbol was obtained, and its result decides whether
                    // the group is kept or rolled back.
                    if (res == ItMontingPartOnLine.Result.Ok)
                    {
                        res = mp.Create(symbol);
                    }
                    if (res == ItMontingPartOnLine.Result.Ok)
                    {
                        // The lines are deleted in their own transaction inside the group, so
                        // Assimilate merges this deletion with the created parts.
                        using (var transaction = base.TransactionManager.start(base.Document, strTransactionName))
                        {
                            base.Document.Delete(lines.Select(_line => _line.Id).ToList());
                            transaction.commit();
                        }
                        transactionGroup.Assimilate();
                    }
                    else
                    {
                        if (res != ItMontingPartOnLine.Result.Cancelled)
                        {
                            // The key is built from the enum name; for example, NoPartsSelected
                            // gives "errorMessageNoPartsSelected". Cancelled sets no message, so
                            // nothing is reported.
                            message = RalraNia.Localisation.Localise("errorMessage" + res);
                        }
                        transactionGroup.RollBack();
                    }
                }
                catch (Exception ex)
                {
                    // The group is rolled back before the exception is rethrown, so no parts from
                    // this run remain.
                    ItBaseExtensions.unused(ex);
                    transactionGroup.RollBack();
                    throw;
                }
            }

            if (res == ItMontingPartOnLine.Result.Cancelled)
            {
                return CmdResult.Cancelled;
            }
            // Every result other than Ok and Cancelled rolled the group back and set a message,
            // so it returns Failed.
            if (res != ItMontingPartOnLine.Result.Ok)
            {
                return CmdResult.Failed;
            }
            return CmdResult.Succeeded;
        }

        /// <summary>
        /// Maps each supported product type to its placer; DoubleTee uses the WallDB placer, and
        /// any other type returns null.
        /// </summary>
        private ItMontingPartOnLine getInstance(ProductType productType)
        {
            switch (productType)
            {
                case ProductType.HollowcoreSlab:
                    return new ItMountingPartOnLineSlabHC();
                case ProductType.GirderSlab:
                    return new ItMountingPartOnLineSlabGD();
                case ProductType.SolidSlab:
                    return new ItMountingPartOnLineSlabSD();
                case ProductType.SolidWall:
                    return new ItMountingPartOnLineWallSD();
                case ProductType.SandwichWall:
                    return new ItMountingPartOnLineWallSW();
                case ProductType.DoubleTee:
                    return new ItMountingPartOnLineWallDB();
            }

            return null;
        }

        /// <summary>
        /// Casts a ray from the line's start point in the start-to-end direction and returns the
        /// nearest Part it hits, or null if it hits nothing.
        /// </summary>
        private Element getFirstElementOnLine(ModelLine line)
        {
            using (var transaction = base.TransactionManager.start(base.Document, strTempTransaction))
            {
                var curve = line.GeometryCurve;
                var start = curve.GetEndPoint(0);
                var end = curve.GetEndPoint(1);

                var dir = end - start;

                // The intersector only sees elements that are visible in the view, so parts and
                // lines are made visible first; the rollback later undoes these changes.
                var view = base.Document.find3DView(true);
                view.setPartsVisible(BuiltInCategory.OST_Parts.getCategory(base.Document), true);
                view.SetCategoryHidden(BuiltInCategory.OST_Lines.getCategory(base.Document).Id, false);
                var filter = new ElementClassFilter(typeof(Part));
                var intersector = new ReferenceIntersector(filter, FindReferenceTarget.Element, view);
                var reference = intersector.findNearest(start, dir);
                if (!reference.isValid())
                    return null;
                var refer = reference.GetReference();
                var ele = base.Document.GetElement(refer);
                transaction.rollback();
                return ele;
            }
        }

        /// <summary>
        /// Reads only the implicit selection and drops every element that is not a ModelLine; if no
        /// lines remain, it throws instead of prompting the user.
        /// </summary>
        private IEnumerable<ModelLine> getLines()
        {
            var selIds = base.CmdData.InputElements;
            var lines = selIds.Select(_id => Document.GetElement(_id))
                .Where(element => element is ModelLine)
                .Cast<ModelLine>()
                .ToList();
            if (!lines.Any())
            {
                throw new NotImplementedException("Element selection besides implicit selection is not implemented");
            }

            return lines;
        }
    }
}
