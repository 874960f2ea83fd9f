// Stand-in for the host's sign-in service (Autodesk.Revit.AdWebServicesBase): a local user with a
// token, no network. The user signs in with Login (or the stand-in starts signed in when the
// setting HOST_SIGNIN_USER names a user); the token is made locally and expires after its lifetime.
using System;

namespace Autodesk.Revit
{
    public class AdWebServicesBase
    {
        private static AdWebServicesBase s_instance;

        private string m_userName;
        private string m_token;
        private DateTime m_expires;

        public static AdWebServicesBase GetInstance()
        {
            if (s_instance == null)
            {
                s_instance = new AdWebServicesBase();
                string user = System.Environment.GetEnvironmentVariable("HOST_SIGNIN_USER");
                if (!string.IsNullOrEmpty(user))
                    s_instance.Login(user, TimeSpan.FromHours(1));
            }
            return s_instance;
        }

        /// <summary>How long a token stays valid after it was issued or refreshed.</summary>
        internal TimeSpan TokenLifetime { get; private set; } = TimeSpan.FromHours(1);

        /// <summary>Signs the local user in and issues a new token.</summary>
        internal void Login(string userName, TimeSpan lifetime)
        {
            m_userName = userName;
            TokenLifetime = lifetime;
            IssueToken();
            foreach (var observer in m_observers.ToArray())
                observer.LoggedIn();
        }

        internal void Logout()
        {
            foreach (var observer in m_observers.ToArray())
                if (!observer.AboutToLogout())
                    return;
            foreach (var observer in m_observers.ToArray())
                observer.LoggingOut();
            m_userName = null;
            m_token = null;
            foreach (var observer in m_observers.ToArray())
                observer.LoggedOut();
        }

        private readonly System.Collections.Generic.List<SSONET.IAdWebServicesObserver> m_observers = new System.Collections.Generic.List<SSONET.IAdWebServicesObserver>();

        /// <summary>Observers are told when the user signs in and out.</summary>
        public void AddObserver(SSONET.IAdWebServicesObserver observer)
        {
            if (observer != null && !m_observers.Contains(observer))
                m_observers.Add(observer);
        }

        public void RemoveObserver(SSONET.IAdWebServicesObserver observer) => m_observers.Remove(observer);

        private void IssueToken()
        {
            m_token = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            m_expires = DateTime.UtcNow + TokenLifetime;
        }

        public bool IsLoggedIn() => m_userName != null;
        public bool IsLoginExpired() => IsLoggedIn() && DateTime.UtcNow >= m_expires;
        public string GetLoginUserName() => m_userName ?? string.Empty;
        public string GetOAuth2AccessToken() => IsLoggedIn() ? m_token : string.Empty;
        public bool IsUsingStagingServer() => false;
        public Autodesk.Private.InfoCenter.AdWebServicesEnvironment Environment => Autodesk.Private.InfoCenter.AdWebServicesEnvironment.Production;
        /// <summary>The local user's id: the user name.</summary>
        public string GetUserId() => m_userName ?? string.Empty;

        public void RefreshOAuth2Token(bool force)
        {
            if (IsLoggedIn() && (force || IsLoginExpired()))
                IssueToken();
        }
    }
}
