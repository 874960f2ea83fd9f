using System;
using System.IO;
using System.Linq;
using Autodesk.Http.LocalServices;
using Autodesk.Revit;
using CommonAdditionalUI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 012: at start-up (once the host is initialized) the add-in asks the profile service (its local
    /// replacement) for the signed-in user's profile dates and decides whether to show the profile
    /// dialog. Fresh dates are kept in the profile file; stale dates ask for the dialog (a WPF window,
    /// which does not open under Mono) and keep nothing.
    /// </summary>
    public class ProfileCheckTests : IDisposable
    {
        private readonly string m_dataFile = Path.GetTempFileName();
        private readonly string m_identityIni = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Identity.ini");
        private readonly LocalProfileService m_service;

        public ProfileCheckTests()
        {
            // UTC timestamps relative to now, so the saved ages are checked within a tenth of a
            // day.
            string Date(int daysAgo) => DateTime.UtcNow.AddDays(-daysAgo).ToString("yyyy-MM-ddTHH:mm:ssZ");
            // fresh.user's role date is 30 days old and stale.user's is 400; stale.user's industry
            // date is the newer one, so its role date alone marks it stale.
            var data = new JObject
            {
                ["users"] = new JObject
                {
                    ["fresh.user"] = new JObject { ["roleId"] = "7", ["roleLastModified"] = Date(30), ["industryLastModified"] = Date(200) },
                    ["stale.user"] = new JObject { ["roleId"] = "7", ["roleLastModified"] = Date(400), ["industryLastModified"] = Date(10) },
                }
            };
            File.WriteAllText(m_dataFile, data.ToString());
            // Written beside the binaries with only its section header, and removed in Dispose.
            File.WriteAllText(m_identityIni, "[Identity]\n");
            // Each test starts without kept profile dates; File.Delete does not throw on a missing
            // file.
            File.Delete(ProfileMFEHelper.GetProfileFilePath());
            m_service = LocalProfileService.Start(m_dataFile);
        }

        public void Dispose()
        {
            // The service stops before its data file is removed.
            m_service.Dispose();
            File.Delete(m_dataFile);
            File.Delete(m_identityIni);
            File.Delete(ProfileMFEHelper.GetProfileFilePath());
        }

        private static ExampleHost.Session StartSignedIn(string user)
        {
            // The check runs during start-up, so the user must be signed in before Start.
            AdWebServicesBase.GetInstance().Login(user, TimeSpan.FromHours(1));
            var output = new StringWriter();
            ExampleHost.Session session = ExampleHost.Program.Start(output);
            // The profile check is part of the add-in's start-up, so that start-up must have
            // succeeded.
            Assert.Contains("CommonAdditionalUI.App: Succeeded", output.ToString());
            return session;
        }

        [Fact]
        public void FreshProfileDatesAreKeptAndNoDialogIsAskedFor()
        {
            ExampleHost.Session session = StartSignedIn("fresh.user");

            string file = ProfileMFEHelper.GetProfileFilePath();
            Assert.True(File.Exists(file));
            // The profile file is the XML form of UserProfileMFE.
            var saved = (UserProfileMFE)new System.Xml.Serialization.XmlSerializer(typeof(UserProfileMFE)).Deserialize(new StringReader(File.ReadAllText(file)));
            Assert.InRange((DateTime.UtcNow - saved.RoleLastModifiedDate).TotalDays, 29.9, 30.1);
            Assert.InRange((DateTime.UtcNow - saved.IndustryLastModifiedDate).TotalDays, 199.9, 200.1);
            Assert.DoesNotContain(session.Application.JournalLines, l => l.StartsWith("Exception in RunProfileFetch"));
        }

        [Fact]
        public void StaleRoleDateAsksForTheDialogAndKeepsNothing()
        {
            ExampleHost.Session session = StartSignedIn("stale.user");

            Assert.False(File.Exists(ProfileMFEHelper.GetProfileFilePath()));
            // This journal line marks that the dialog was asked for.
            Assert.Contains(session.Application.JournalLines, l => l.StartsWith("roleLastModified: "));
            // The dialog is a WPF window: under Mono asking for it fails to load the window type.
            if (Type.GetType("Mono.Runtime") != null)
                Assert.Contains(session.Application.JournalLines, l => l.StartsWith("Exception in RunProfileFetch"));
        }

        [Fact]
        public void AnUnknownUserIsNoAnswerAndLeavesTheProfileAlone()
        {
            ExampleHost.Session session = StartSignedIn("nobody");

            Assert.False(File.Exists(ProfileMFEHelper.GetProfileFilePath()));
            // An unknown user is journaled as NotFound, not as an exception.
            Assert.Contains(session.Application.JournalLines, l => l == "Error: NotFound");
            Assert.DoesNotContain(session.Application.JournalLines, l => l.StartsWith("Exception in RunProfileFetch"));
        }
    
        /// <summary>A dismissed dialog stays away for its 60 days: after them the server's dates decide again.</summary>
        [Theory]
        [InlineData(59, false)]
        [InlineData(61, true)]
        public void ADismissalHoldsTheServerCheckBackForItsPeriod(int daysSinceDismissed, bool asked)
        {
            UserProfileMFE cached = ProfileMFEHelper.Instance.Profile;
            // Zeroed dates let the assertion below see whether the server's dates were fetched
            // into this same cached profile.
            cached.IndustryLastModifiedDate = cached.RoleLastModifiedDate = DateTime.MinValue;
            cached.DismissDuration = TimeSpan.FromDays(ProfileMFEHelper.dismissDuration60Days);
            // 59 days is inside the 60-day dismissal, so the server is not asked; 61 days is past
            // it.
            cached.LastDismissedDate = DateTime.UtcNow.AddDays(-daysSinceDismissed);
            // Saved before start-up, which reads it.
            ProfileMFEHelper.Instance.SaveProfile();

            ExampleHost.Session session = StartSignedIn("fresh.user");

            Assert.Equal(asked, session.Application.JournalLines.Any(l => l.StartsWith("roleLastModified: ")));
            Assert.Equal(asked, cached.RoleLastModifiedDate != DateTime.MinValue);
            Assert.DoesNotContain(session.Application.JournalLines, l => l.StartsWith("Exception in RunProfileFetch"));
        }
    }
}
