/*
 * Copies assembly data onto a Revit shop-drawing sheet, starting from the sheet id stored in
 * shopDwgId. writeParametersToShopDwg resolves the document, sheet and associated assembly into
 * fields, and the private helpers then read those fields. Position number, mass and level come
 * from the assembly. The count comes from all assembly instances of the same type. Production
 * numbers are packed into a compact string of ranges. Volume and thickness are summed over the
 * assembly's parts. The results are reported as Result flag values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO;
[DataContract]
public class ItShopDrawing : ItBase
{
    /// <summary>
    /// Several names share one value so different callers can use their own names. For example,
    /// Succeeded, Success and Ok are all 1, and EXCEPTION and ErrorSeriousError are both Error.
    /// </summary>
    [Flags]
    public enum Result
    {
        None = 0,
        Ok = 1,
        Error = 2,
        Cancel = 4,
        InvalidElement = 8,
        ErrorNoSheet = 16,
        ErrorParameter = 32,
        ErrorNoTemplate = 64,

        // Names the shop-drawing generators (066) use for the results above.
        Succeeded = Ok,
        Cancelled = Cancel,
        InvalidElements = InvalidElement,
        NoTemplate = ErrorNoTemplate,
        EXCEPTION = Error,

        // Names and flags the shop-drawing command (047) uses.
        Success = Ok,
        ErrorSeriousError = Error,
        UserErrorManuallyCreatedAssembly = 128,
        UserErrorNoWallsSelected = 256,
        ErrorCreateViews = 512,
        ErrorIncorrectView = 1024,
    };

    public enum SheetType { Unknown, Standard, Generic, Layout, Deep }

    /// <summary>
    /// Element id of the sheet as a string, resolved with Document.GetElement in
    /// writeParametersToShopDwg.
    /// </summary>
    private string m_shopDwgId;
    [DataMember]
    public string shopDwgId
    {
        get => m_shopDwgId;
        set => m_shopDwgId = value;
    }
    [DataMember]
    public SheetType sheetType { get; set; }

    /// <summary>
    /// These three fields are set by writeParametersToShopDwg and read by the private helpers, so
    /// the helpers depend on that method having run first.
    /// </summary>
    protected Document m_doc;
    protected ViewSheet m_sheet;
    protected AssemblyInstance m_assembly;

    /// <summary>
    /// Copy constructor: copies only the serialized sheet id and sheet type. The document, sheet
    /// and assembly references are rebuilt on the next write.
    /// </summary>
    protected ItShopDrawing(ItShopDrawing src) : base(src)
    {
        m_shopDwgId = src.m_shopDwgId;
        sheetType = src.sheetType;
    }

    public ItShopDrawing() : base() { }

    protected Part? getPart()
    {
        // Returns null when no assembly has been resolved yet, which happens before
        // writeParametersToShopDwg has got past its assembly lookup.
        return m_assembly is null ? null : (Part)m_assembly.getPart();
    }

    public virtual Result writeParametersToShopDwg(Document doc)
    {
        m_doc = doc;
        if (m_doc is null)
        {
            return Result.Error;
        }
        if (string.IsNullOrWhiteSpace(shopDwgId))
        {
            return Result.ErrorNoSheet;
        }

        // A missing sheet and an empty id both give ErrorNoSheet, so callers cannot tell them
        // apart.
        m_sheet = m_doc.GetElement(shopDwgId) as ViewSheet;
        if (m_sheet is null)
        {
            return Result.ErrorNoSheet;
        }

        var asmid = m_sheet.AssociatedAssemblyInstanceId;
        m_assembly = m_doc.GetElement(asmid) as AssemblyInstance;
        // A sheet without an associated assembly posts a warning for that id as well as returning
        // InvalidElement.
        if (m_assembly is null)
        {
            ItFailures.PostFailure(ItFailures.ShopDrawingInvalidElementsWarning, asmid);
            return Result.InvalidElement;
        }

        // get paramters from part (the assembly type's, as the numbering and setMassWidthLengthParameters write them)
        var posNrParameter = ItParameter.getParameter(m_assembly, ItGlobals.POSNUMBERPARAM, true, false);
        var elementMassParam = ItParameter.getParameter(m_assembly, ItGlobals.ELEMENTMASSPARAM, true, false);
        // The weight parameter is optional: it is left out of the null check and written only when
        // both it and the sheet's weight parameter exist and the sheet's one is writable.
        var elementWeightParam = ItParameter.getParameter(m_assembly, ItGlobals.ELEMENTWEIGHTPARAM, false, false);

        // get paramters from sheet
        var posNrSheetParam = ItParameter.getParameter(m_sheet, ItGlobals.POSNOSHEETPARAM, true);
        var countSheetParam = ItParameter.getParameter(m_sheet, ItGlobals.COUNTSHEETPARAM, true);
        var prodNrSheetParam = ItParameter.getParameter(m_sheet, ItGlobals.PRODNOSHEETPARAM, true);
        var levelOnSheetParam = ItParameter.getParameter(m_sheet, ItGlobals.LEVELONSHEETPARAM, true);
        var volumeSheetParam = ItParameter.getParameter(m_sheet, ItGlobals.VOLUMESHEETPARAM, true);
        var thicknessSheetParam = ItParameter.getParameter(m_sheet, ItGlobals.THICKNESSSHEETPARAM, true);
        var weightSheetParam = ItParameter.getParameter(m_sheet, ItGlobals.WEIGHTSHEETPARAM);
        var massSheetParam = ItParameter.getParameter(m_sheet, ItGlobals.MASSSHEETPARAM, true);

        if (CheckHelper.isNull(
            posNrParameter,
            posNrSheetParam,
            countSheetParam,
            prodNrSheetParam,
            levelOnSheetParam,
            volumeSheetParam,
            thicknessSheetParam,
            elementMassParam,
            massSheetParam
            ))
        {
            return Result.ErrorParameter;
        }

        // A read-only sheet parameter is treated as a type parameter and throws rather than
        // returning a Result.
        checkIsInstanceParam(posNrSheetParam!);
        checkIsInstanceParam(countSheetParam!);
        checkIsInstanceParam(prodNrSheetParam!);
        checkIsInstanceParam(levelOnSheetParam!);
        checkIsInstanceParam(volumeSheetParam!);
        checkIsInstanceParam(thicknessSheetParam!);
        checkIsInstanceParam(massSheetParam!);

        // write parameters to sheet
        levelOnSheetParam!.Set(m_assembly.getLevelName());
        posNrSheetParam!.Set(posNrParameter!.AsString());
        massSheetParam!.Set(elementMassParam!.AsDouble());
        if (elementWeightParam is not null && weightSheetParam is not null && !weightSheetParam.IsReadOnly)
        {
            weightSheetParam.Set(elementWeightParam.AsDouble());
        }

        // count instances and write count
        var instancelist = getInstanceList();
        int instanceCount = instancelist.Count;
        countSheetParam!.Set(instanceCount);

        // Instances without a production-number parameter are skipped here, so the list can be
        // shorter than the count just written.
        var prodNrList = getProdNrList(instancelist);

        // write product numbers and gaps in numbers as blocks
        string blocks = writeBlocks(prodNrList);
        prodNrSheetParam!.Set(blocks);

        getGeometryData(out double volume, out double thickness);
        volumeSheetParam!.Set(volume);
        thicknessSheetParam!.Set(thickness);

        return Result.Ok;
    }

    private void getGeometryData(out double volume, out double thickness)
    {
        thickness = 0.0d;
        volume = 0.0d;
        // Thickness is the sum over all parts, not a maximum. A part without either built-in
        // parameter adds 0 to that total.
        var parts = m_assembly.getParts();
        if (parts.none())
        {
            // When the assembly has no parts, both values stay 0.
            return;
        }

        foreach (var part in parts)
        {
            var revitpart = (Part)part;
            var thicknessParameter = revitpart.get_Parameter(BuiltInParameter.STRUCTURAL_LENGTH);
            var volumeParameter = revitpart.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED);
            thickness += (thicknessParameter.isNotNull() ? thicknessParameter!.AsDouble() : 0.00d);
            volume += (volumeParameter.isNotNull() ? volumeParameter!.AsDouble() : 0.00d);
        }
    }

    private static List<string> getProdNrList(List<Element> instancelist)
    {
        List<string> result = new List<string>();
        foreach (var instance in instancelist)
        {
            Parameter? prodNrParam = ItParameter.getParameter(instance, ItGlobals.PRODNUMBERPARAM, true);
            if (prodNrParam.isNull())
            {
                continue;
            }

            result.Add(prodNrParam!.AsString());
        }

        return result;
    }

    private List<Element> getInstanceList()
    {
        var fec = new FilteredElementCollector(m_doc);
        fec.OfClass(typeof(AssemblyInstance));
        var instancesInDoc = fec.WhereElementIsNotElementType().ToElements();
        var typeId = m_assembly.GetTypeId();
        // Compares type ids, so the list holds the assembly instances that share this assembly's
        // type.
        var instancelist = instancesInDoc.Where(element => element.GetTypeId() == typeId).ToList();
        return instancelist;
    }

    private static void checkIsInstanceParam(Parameter posNrSheetParam)
    {
        if (posNrSheetParam.IsReadOnly)
        {
            throw new Exceptions.ItSharedParameterIsTypeInsteadOfInstanceParam(
                RalraNia.Localisation.LocaliseFormat("errormessage_is_type_param", posNrSheetParam.Definition.Name));
        }
    }

    private string writeBlocks(List<string> nrlist)
    {
        if (nrlist.none())
        {
            return String.Empty;
        }

        // Entries that do not parse as int are kept as text and written after the numeric ranges.
        var others = nrlist.Where(prodNoString =>
        {
            int dummy = -1;
            return !int.TryParse(prodNoString, out dummy);
        }).ToList();
        List<int> numlist = new List<int>();
        IEnumerable<string> onlynumbers;
        if (!others.any())
        {
            onlynumbers = nrlist;
        }
        else
        {
            onlynumbers = nrlist.Except(others);
        }

        numlist = onlynumbers.Select(prodNoInt =>
        {
            int no = -1;
            int.TryParse(prodNoInt, out no); return no;
        }).ToList();
        StringBuilder result = new StringBuilder();

        if (numlist.any())
        {
            // Sorting lets consecutive numbers be merged into ranges in one pass.
            numlist.Sort();
            var last = -1;
            var startblock = -1;
            // Example: the input 3,1,2,5,7,8,A sorts to 1,2,3,5,7,8. The gap before 5 closes block
            // 1–3, the gap before 7 closes 5, and the loop end closes 7–8. The numeric part gives
            // "1-3;5;7;8;". The text entry A follows, and the trailing semicolon is trimmed, so
            // the result is "1-3;5;7;8;A".
            foreach (var num in numlist)
            {
                if (num == -1)
                {
                    continue;
                }

                // if block ended, write
                if (last != (num - 1))
                {
                    if (startblock > -1)
                    {
                        writeBlock(result, startblock, last);
                    }

                    startblock = num;
                }

                last = num;
            }

            writeBlock(result, startblock, last);
        }

        if (others.any())
        {
            others.Sort();
            foreach (var one in others)
            {
                writeBlock(result, one);
            }
        }

        // Every block ends with ';', so dropping the last character removes only the final
        // separator.
        result.Length = result.Length - 1;
        return result.ToString();
    }

    private void writeBlock(StringBuilder result, int startnr, int lastnr)
    {
        result.Append(startnr);
        var difference = lastnr - startnr;
        if (difference > 0)
        {
            // A pair of consecutive numbers is written as two entries separated by ';', and longer
            // runs are written as "start-end". For example, 7..8 gives "7;8", while 1..3 gives
            // "1-3".
            result.Append(difference == 1 ? ';' : '-').Append(lastnr);
        }

        result.Append(';');
    }

    private void writeBlock(StringBuilder result, string prodNo)
    {
        result.Append(prodNo);
        result.Append(';');
    }
}
