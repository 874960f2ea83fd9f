namespace Autodesk.AdvanceSteel.ASSettings
{
}
