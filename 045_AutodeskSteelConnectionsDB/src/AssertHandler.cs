/*
 * Receives assertion reports through the IAssertHnd interface. When error messages are enabled in
 * the steel settings, it forwards each report to Revit's in-house debug log with a prefix and the
 * reported line, and any failure while posting is reported through SCAssert.
 */
namespace Autodesk.SteelConnectionsDB
{
    using System;
    using Autodesk.AdvanceSteel.DevUtilities;

    internal class AssertHandler : IAssertHnd
    {
        #region Private Fields

        /// <summary>
        /// Static, so all instances share it; it is incremented after each post, so later reports
        /// carry higher numbers.
        /// </summary>
        private static int DummyCounter;

        #endregion

        #region Public Methods

        public void Assert(string strMessage, string strFile, uint nLine)
        {
            if (SteelDwgSettingsManager.Instance.EnableErrorMessages == false)
            {
                return;
            }

            try
            {
                Autodesk.Revit.ApplicationServices.Application.PostInHouseDbgInfo("SteelConnectionsCore: " + strMessage + " on Actual line: " + nLine, "SteelCore", DateTime.Now.ToShortTimeString(), DummyCounter++, strFile);
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex);
            }
        }

        #endregion
    }
}
