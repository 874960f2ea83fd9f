using System;
using Autodesk.CoordinationModelDB;
using Autodesk.Revit;
using FittingAndAccessoryCalculationManaged;
using Xunit;

namespace Tests
{
    public class HostServicesTests
    {
        [Fact]
        public void FittingAppServicesStartWithTheApplicationAndStopAtShutdown()
        {
            AppServices.onShutdown(null); // a session of an earlier test may still hold it
            var session = new ExampleHost.Session();
            Assert.Contains(session.Application.JournalLines, l => l.EndsWith(" FittingAndAccessoryCalculation: started"));
            // An empty comment adds no journal line.
            AppServices.writeJournalComment("");
            Assert.Single(session.Application.JournalLines);

            session.ControlledApplication.Shutdown();
            // After shutdown the service writes nothing.
            AppServices.writeJournalComment("after shutdown");
            Assert.Single(session.Application.JournalLines);
        }

        /// <summary>
        /// Counts how often it is shown, and signs in for one hour only when Accept is set.
        /// </summary>
        private class LoginUI : IAuthUIProxy
        {
            public bool Accept;
            public int Shown;
            public bool Login()
            {
                Shown++;
                if (Accept)
                    AdWebServicesBase.GetInstance().Login("local.user", TimeSpan.FromHours(1));
                return Accept;
            }
        }

        [Fact]
        public void CoordinationModelTokenNeedsAValidLocalSignIn()
        {
            // Creating a session sets up the authentication provider checked below.
            new ExampleHost.Session();
            NavisworksDrawing.AuthenticationProvider provider = NavisworksDrawing.AuthenticationProvider.Instance;
            Assert.IsType<AuthenticationProviderImpl>(provider);
            AdWebServicesBase services = AdWebServicesBase.GetInstance();
            var ui = new LoginUI();
            Authenticator.AuthUIProxy = ui;
            try
            {
                services.Logout();
                // While signed out, the token is empty and the failure is logged.
                Assert.Equal(string.Empty, provider.GetToken());
                Assert.Contains(Autodesk.Revit.ApplicationServices.Application.InHouseDbgInfo, m => m.StartsWith("Failed to obtain a valid token"));

                // The UI is shown and declines. With ShowLoginUI off it is not shown at all, so
                // after the accepted attempt it has been shown twice.
                Assert.False(Authenticator.EnsureValidToken());
                ui.Accept = true;
                Authenticator.ShowLoginUI = false;
                Assert.False(Authenticator.EnsureValidToken());
                Authenticator.ShowLoginUI = true;
                Assert.True(Authenticator.EnsureValidToken());
                Assert.Equal(2, ui.Shown);
                Assert.Equal("local.user", Authenticator.GetUserId());
                Assert.Equal(services.GetOAuth2AccessToken(), provider.GetToken());
                Assert.NotEmpty(provider.GetToken());

                // A sign-in with zero lifetime is already expired, so the token is empty again.
                services.Login("local.user", TimeSpan.Zero);
                Assert.False(Authenticator.IsLoginValid());
                Assert.Equal(string.Empty, provider.GetToken());
            }
            finally
            {
                // The static UI proxy and sign-in are reset so that later tests do not inherit
                // them.
                Authenticator.AuthUIProxy = null;
                services.Logout();
            }
        }
    }
}
