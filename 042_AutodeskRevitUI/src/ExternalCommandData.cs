using System.Collections.Generic;
using Autodesk.Revit;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Provides properties applicable to external command.
    /// </summary>
    public class ExternalCommandData : Autodesk.Revit.DB.APIObject
    {
        /// <summary>
        /// All three properties start null, and the setters accept any value, including null,
        /// without checks.
        /// </summary>
        UIApplication m_pApplication = null;
        Autodesk.Revit.DB.View m_pView = null;
        IDictionary<string, string> m_pJournalData = null;

        /// <summary>
        /// The UIApplication instance, providing information about the state 
        /// of the Revit binary.
        /// </summary>
        public UIApplication Application
        {
            get
            {
                return m_pApplication;
            }
            set
            {
                m_pApplication = value;
            }
        }
        /// <summary>
        /// The active view in the Revit UI.
        /// </summary>
        public Autodesk.Revit.DB.View View
        {
            get
            {
                return m_pView;
            }
            set
            {
                m_pView = value;
            }
        }

        /// <summary>
        /// A dictionary which can be used to interchange any data among add-in 
        /// external commands for the session of Revit.
        /// </summary>
        public IDictionary<string, string> JournalData
        {
            get
            {
                return m_pJournalData;
            }
            set
            {
                m_pJournalData = value;
            }
        }

        /// <summary>
        /// Internal, so add-ins receive instances rather than create them. The properties are
        /// filled in after construction.
        /// </summary>
        internal ExternalCommandData()
            : base(1) { }
    }
}
