/*
 * Describes one layer by name, thickness, Revit material function and wrapping offsets, with no
 * XML mapping of its own. The two filled constructors differ only in how the function is given.
 */
using Autodesk.Revit.DB;

namespace CNCExport.Entity;

public class CNCLayer
{
    public string name { get; set; }
    public double thickness { get; set; }
    public bool isWrapped { get; set; }
    public MaterialFunctionAssignment function { get; set; }
    public double offset { get; set; }
    public double zOffset { get; set; }

    public CNCLayer()
    {
    }

    public CNCLayer(string layername, double height, MaterialFunctionAssignment func, bool wrapped = false, double wrappedxyoffset =0, double wrappedzoffset=0)
    {
        name = layername;
        thickness = height;
        isWrapped = wrapped;
        function = func;
        offset=wrappedxyoffset;
        zOffset = wrappedzoffset;
}

    /// <summary>
    /// Maps the insulation flag to Insulation when true and to Structure otherwise, so this
    /// overload cannot set any other function.
    /// </summary>
    public CNCLayer(string layername, double height, bool insulation, bool wrapped = false, double wrappedxyoffset = 0, double wrappedzoffset = 0)
    {
        name = layername;
        thickness = height;
        isWrapped = wrapped;
        function = insulation
            ? MaterialFunctionAssignment.Insulation
            : MaterialFunctionAssignment.Structure;
        offset = wrappedxyoffset;
        zOffset = wrappedzoffset;
    }
}
