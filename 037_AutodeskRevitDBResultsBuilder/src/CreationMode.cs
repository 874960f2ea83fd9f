/*
 * Creation modes, numbered implicitly: unknown 0, create 1, update 2.
 */
namespace Autodesk.Revit.DB.ResultsBuilder
{
    internal enum CreationMode
    {
        modeUnknown = 0,
        modeCreate,
        modeUpdate
    }
}
