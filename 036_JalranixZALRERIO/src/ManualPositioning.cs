/*
 * Lets the user assign position numbers to assemblies one pick at a time. start opens a
 * transaction group and a transaction, then shows the positioning dialog and runs the picking loop
 * when the answer is Yes. Cancel or an exception rolls back both; any other result commits and
 * assimilates the group. The loop reads occupied numbers and locked levels through ItPosNrCreator.
 * Each picked assembly's type gets the current number, either shifting occupied numbers up or
 * jumping past an occupied range. Affected assemblies are then renamed and the document
 * regenerated. A selection filter limits picks to assemblies of the chosen element type and
 * product group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RalraNia;
using MivoVel;
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO;

public class ManualPositioning
{
    private Document doc { get; set; }

    public ManualPositioning(Document doc) => this.doc = doc;

    public void start()
    {
        DialogResult dialogResult = DialogResult.None;
        using (TransactionGroup transactionGroup = new TransactionGroup(this.doc, Localisation.Localise("transactionNameZALRERIOPositioning")))
        {
            transactionGroup.Start();
            using (ItTransaction itTransaction = ItTransactionManager.Instance.start(this.doc, Localisation.Localise("transactionNameZALRERIOPositioning"), null))
            {
                try
                {
                    ItDlgPositioning dlgPositioning = new ItDlgPositioning(this.doc);
                    dialogResult = dlgPositioning.ShowDialog();
                    if (dialogResult == DialogResult.Yes)
                        this.doManuellePositionierung(dlgPositioning);
                    // Any result other than Cancel commits, including ones where no positioning
                    // ran because the answer was not Yes.
                    if (dialogResult != DialogResult.Cancel)
                        itTransaction.commit();
                    else
                        itTransaction.rollback();
                }
                catch (Exception ex)
                {
                    ex.unused();
                    // On an error the transaction is rolled back, the whole group is rolled back
                    // and the error is shown to the user.
                    itTransaction.rollback();
                    dialogResult = DialogResult.Cancel;
                    MessageBox.Show(ex.Message);
                }
            }
            // Assimilate merges the inner transaction into one undo step under the group's name.
            if (dialogResult == DialogResult.Cancel)
                transactionGroup.RollBack();
            else
                transactionGroup.Assimilate();
        }
    }

    private void doManuellePositionierung(ItDlgPositioning dlg)
    {
        ElementType elementType = dlg.getElementType();
        ProductType produktgruppe = dlg.getProductType();
        var newPosNr = dlg.getStartPosNo();
        bool move = dlg.move;
        // int.MaxValue from the dialog means no start number, so no picking starts.
        if (newPosNr == int.MaxValue)
            return;
        IFilterSelection selectionFilter = new ManualPositioning.ItPositionierungsFilter(elementType, produktgruppe);
        ItPosNrCreator itPosNrCreator = new ItPosNrCreator(this.doc, elementType);
        List<Tuple<int, int>> startEndPosNrsOut;
        List<Tuple<int, int>> posNumbersGrey;
        // Belegte Positionsnummern ermitteln
        Dictionary<int, AssemblyType> occupiedPosNumbers = itPosNrCreator.getOccupiedPosNumbers(out startEndPosNrsOut, out posNumbersGrey);
        Dictionary<ElementType, List<Tuple<string, double, int, bool>>> dicETypeBezVonNrBisNrFortlaufend = new Dictionary<ElementType, List<Tuple<string, double, int, bool>>>();
        // Projektdaten einlesen
        ItPosNrCreator.readProjectData(this.doc, dicETypeBezVonNrBisNrFortlaufend);
        // Die Ebenen ermitteln die für die Vergabe der PosNr gesperrt sind
        Dictionary<ElementType, List<ElementId>> lockedLevels = ItPosNrCreator.getLockedLevels(this.doc, dicETypeBezVonNrBisNrFortlaufend);
        // Die Ebenen ermitteln die für die Elementart gesperrt sind
        List<ElementId> elementIdList = lockedLevels[elementType];
        // Solange Assemblies setzen bis die Auswahl abgebrochen wird oder die max Anzahl erreicht ist
        int pickCount = 0;
        // Ends when the pick returns null (cancelled, failed or not an assembly) or after 1000
        // picks.
        do
        {
            ++pickCount;
            // der Anwender wählt Assemblies aus die gesetzt werden sollen
            AssemblyInstance userSelection = this.getUserSelection(selectionFilter, newPosNr);
            if ((object)userSelection == null)
                break;
            AssemblyType assemblyType = userSelection.assemblyType();
            List<AssemblyType> assemblyTypeList = new List<AssemblyType>();
            Dictionary<ElementId, int> modifiedOne2NewPos = new Dictionary<ElementId, int>();
            int posNo = assemblyType.posNo();
            // Picking an assembly that already holds the expected number changes nothing and moves
            // on, e.g. expecting 5 and picking a type at 5 makes the next expected number 6.
            if (posNo == newPosNr)
            {
                newPosNr++;
            }
            else
            {
                // Wenn die PosNr besetzt ist, dann müssen alle Teile die PosNr bekommen, die höher sind ggf. neue Nr erzeugen
                if (startEndPosNrsOut.contains(newPosNr))
                {
                    if (move)
                    {
                        // The picked type's old number is cut out of the occupied ranges first, so
                        // it no longer counts as occupied when the others are shifted.
                        this.fixPosNrs(startEndPosNrsOut, posNo);
                        // The lists passed here are renamed below together with the picked
                        // assembly.
                        ItPosNrCreator.shiftPosNumbers(startEndPosNrsOut, newPosNr, 1, newPosNr, occupiedPosNumbers, modifiedOne2NewPos, assemblyTypeList, elementIdList, true);
                    }
                    else
                    {
                        // Without moving, the number jumps past the whole occupied range, e.g.
                        // with occupied range 3-8 a requested 4 becomes 9.
                        startEndPosNrsOut.mergeRanges();
                        Tuple<int, int> tuple = startEndPosNrsOut.Find(t => t.Item1 <= newPosNr && t.Item2 >= newPosNr);
                        newPosNr = tuple.Item2 + 1;
                    }
                }
                // Fall PosNr ist nicht besetzt, bzw. es wurden ggf. besetzte PosNr's im vorherigen Schritt vom Bereich enfernt
                assemblyType.setPosNo(newPosNr);
                // Recorded as occupied so later picks in this session treat it as taken.
                occupiedPosNumbers[newPosNr] = assemblyType;
                modifiedOne2NewPos[assemblyType.Id] = newPosNr;
                List<AssemblyInstance> assemblies = new List<AssemblyInstance>()
                {
                  userSelection
                };
                assemblies.AddRange(assemblyTypeList.Select<AssemblyType, AssemblyInstance>(type => type.anInstance()));
                // The picked assembly comes first, followed by one instance of each type touched
                // by the shift.
                ItPosNrCreator.RenameAssembliesWithPositioning(assemblies, modifiedOne2NewPos);
                // Regenerating applies the renamed numbers before the next pick starts.
                this.doc.Regenerate();
                newPosNr++;
            }
        }
        while (pickCount < 1000);
    }

    /// <summary>
    /// Cuts oldPosNr out of the range holding it: range 3-7 with old number 5 becomes 3-4 and 6-7,
    /// and a single-number range 5-5 disappears. The list is then sorted by start and merged;
    /// nothing changes when no range holds the number.
    /// </summary>
    private void fixPosNrs(List<Tuple<int, int>> posnrs, int oldPosNr)
    {
        Tuple<int, int> range = posnrs.FirstOrDefault<Tuple<int, int>>(range => range.Item1 <= oldPosNr && range.Item2 >= oldPosNr);
        if (range == null)
            return;
        Tuple<int, int> firstPiece = null;
        Tuple<int, int> secondPiece = null;
        if (range.Item1 == oldPosNr && range.Item2 > oldPosNr)
            firstPiece = Tuple.Create<int, int>(oldPosNr + 1, range.Item2);
        else if (range.Item1 < oldPosNr && range.Item2 == oldPosNr)
        {
            firstPiece = Tuple.Create<int, int>(range.Item1, oldPosNr - 1);
        }
        else if (range.Item1 < oldPosNr && range.Item2 > oldPosNr)
        {
            firstPiece = Tuple.Create<int, int>(range.Item1, oldPosNr - 1);
            secondPiece = Tuple.Create<int, int>(oldPosNr + 1, range.Item2);
        }
        posnrs.Remove(range);
        if (firstPiece != null)
            posnrs.Add(firstPiece);
        if (secondPiece != null)
            posnrs.Add(secondPiece);
        posnrs.Sort((tuple1, tuple2) => tuple1.Item1.CompareTo(tuple2.Item1));
        posnrs.mergeRanges();
    }

    private AssemblyInstance getUserSelection(IFilterSelection selectionFilter, int posNr)
    {
        try
        {
            CanvasDocument instance = CanvasDocument.GetInstance(this.doc);
            // The status text shows the number the next picked assembly will receive.
            Reference reference = instance?.RequestElementPick(selectionFilter, Localisation.LocaliseFormat("statusPositionNumber", posNr.ToString()));
            if (reference.isNull())
                return null;
            Element element = this.doc.GetElement(reference);
            return element as AssemblyInstance;
        }
        catch (Exception ex)
        {
            // Any exception gives null, which ends the picking loop.
            ex.unused();
        }
        return null;
    }

    /// <summary>
    /// Accepts only assembly instances whose product type maps to the chosen element type. The
    /// product group must match too unless ProductType.None was chosen; an assembly whose own
    /// product type is None never matches a specific group.
    /// </summary>
    private class ItPositionierungsFilter : IFilterSelection
    {
        private ElementType elementType { get; set; }

        private ProductType produktgruppe { get; set; }

        public ItPositionierungsFilter(ElementType art, ProductType produktgruppe)
        {
            this.elementType = art;
            this.produktgruppe = produktgruppe;
        }

        public bool AllowElement(Element elem)
        {
            if (!(elem is AssemblyInstance assemblyInstance))
                return false;
            ProductType productType = assemblyInstance.productType();
            bool isChosenElementType = EnumExtensions.elementType(productType) == this.elementType;
            bool isChosenProductGroup = this.produktgruppe == ProductType.None || this.produktgruppe == productType && productType != ProductType.None;
            return isChosenElementType && isChosenProductGroup;
        }

        /// <summary>
        /// Rejects every reference, so only AllowElement decides what can be picked.
        /// </summary>
        public bool AllowReference(Reference reference, XYZ position) => false;
    }
}
