/*
 * Tracks whether a user is signed in with one flag, which starts from the constructor argument and
 * is set by LoggedIn and cleared by LoggedOut; GetIsLoginValid reads it back, while the other
 * callbacks leave it unchanged.
 */
using System;
using Autodesk.Revit.SSONET;

namespace Autodesk.Revit.CloudWorksharing.UI
{
    class CollaborateLoginObserver : IAdWebServicesObserver
    {
        private Guid m_guid;
        private bool m_bIsLoggedIn;

        // Constructor.
        public CollaborateLoginObserver(bool bIsloggedIn)
        {
            // Each instance gets a new Guid, so GetId tells observers apart.
            m_guid = Guid.NewGuid();
            m_bIsLoggedIn = bIsloggedIn;
        }

        public Guid GetId()
        {
            return m_guid;
        }

        public void LoggedIn()
        {
            m_bIsLoggedIn = true;
        }

        public void LoggedOut()
        {
            m_bIsLoggedIn = false;
        }

        public bool GetIsLoginValid()
        {
            return m_bIsLoggedIn;
        }

        public void LoggingOut()
        {
        }

        public void ServerChanged()
        {
        }

        public void TokenRefreshed()
        {
        }

        public void AccountCreated()
        {
        }

        /// <summary>
        /// Always returns true, whatever the login state.
        /// </summary>
        public bool AboutToLogout()
        {
            return true;
        }
    }
}
