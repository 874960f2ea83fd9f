/*
 * Routes assertions reported through the IAssertHnd interface into Revit's in-house debug info
 * channel, tagged with the current short time and a running counter.
 */
using Autodesk.AdvanceSteel.DevUtilities;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.SteelConnectionsDB
{
    class AssertHandler : IAssertHnd
    {
        static private int DummyCounter = 0;

        public void Assert(string strMessage, string strFile, uint nLine)
        {
            // Nothing is posted when error messages are disabled in the steel settings, and the
            // counter is not advanced.
            if (!SteelDwgSettingsManager.Instance.EnableErrorMessages)
                return;

            try
            {
                Application.PostInHouseDbgInfo(
                    "SteelConnectionsCore: " + strMessage + " on Actual line: " + nLine.ToString(),
                    "SteelCore",
                    System.DateTime.Now.ToShortTimeString(),
                    DummyCounter++,
                    strFile);
            }
            catch(System.Exception e)
            {
                SCAssert.Assert(false, e);
            }            
        }
    }
}
