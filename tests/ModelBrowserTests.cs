using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Autodesk.UI.Windows.WebOnDesktop.Controls;
using UserInterfaceUtility.Framework.Processes;
using Xunit;

namespace Tests
{
    public class ModelBrowserTests
    {
        /// <summary>
        /// The navigation handler that WebView2Browser.CreateBrowser attaches to its browser control.
        /// The control is WPF, which does not load under Mono, so the handler is called as the
        /// control would call it.
        /// </summary>
        private static Action<NavigationStartingEventArgs> NavigationHandler()
        {
            // The handler is a lambda held in a non-public nested type. It is found by its
            // (sender, NavigationStartingEventArgs) signature, and the first match wins.
            foreach (Type nested in typeof(ModelBrowser.WebView2Browser).GetNestedTypes(BindingFlags.NonPublic))
                foreach (MethodInfo method in nested.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                {
                    ParameterInfo[] p = method.GetParameters();
                    if (p.Length == 2 && p[1].ParameterType == typeof(NavigationStartingEventArgs))
                    {
                        // A lambda that captures nothing runs on the shared instance in the static
                        // field "<>9". Otherwise a new instance of the nested type is made.
                        object closure = nested.GetField("<>9", BindingFlags.Static | BindingFlags.Public)?.GetValue(null) ?? Activator.CreateInstance(nested, true);
                        // The sender is passed as null.
                        return e => method.Invoke(closure, new object[] { null, e });
                    }
                }
            throw new InvalidOperationException("no navigation handler");
        }

        [Fact]
        public void PagesInsideTheBaseAddressStayAndOthersOpenInTheSystemBrowser()
        {
            var started = new List<ProcessStartInfo>();
            Func<ProcessStartInfo, Process> starter = ProcessUtils.Starter;
            // Starter is static. It is swapped to record instead of launching, and restored in
            // finally so other tests start real processes.
            ProcessUtils.Starter = info => { started.Add(info); return null; };
            try
            {
                Action<NavigationStartingEventArgs> navigate = NavigationHandler();
                string home = ModelBrowser.AddressHelper.GetHomePageUrl();

                // An upper-cased home address still counts as inside, so the base-address match
                // ignores case.
                var inside = new NavigationStartingEventArgs(home.ToUpperInvariant().Replace("HTTP://", "http://"));
                navigate(inside);
                var file = new NavigationStartingEventArgs("file:///tmp/help.html");
                // A local file stays in the browser too.
                navigate(file);
                Assert.False(inside.Cancel);
                Assert.False(file.Cancel);
                Assert.Empty(started);

                // An address of another scheme than the web's is neither shown nor handed to the system.
                var other = new NavigationStartingEventArgs("ftp://elsewhere.invalid/offer.zip");
                navigate(other);
                Assert.True(other.Cancel);
                Assert.Empty(started);

                var outside = new NavigationStartingEventArgs("https://elsewhere.invalid/offer");
                navigate(outside);
                Assert.True(outside.Cancel);
                Assert.Equal("https://elsewhere.invalid/offer", Assert.Single(started).FileName);
                // Shell execute lets the system's default handler open the address.
                Assert.True(started[0].UseShellExecute);

                ProcessUtils.Starter = info => throw new System.ComponentModel.Win32Exception("no browser");
                var failing = new NavigationStartingEventArgs("https://elsewhere.invalid/other");
                // A failing start lets no exception escape, and the navigation is still cancelled.
                navigate(failing);
                Assert.True(failing.Cancel);
            }
            finally
            {
                ProcessUtils.Starter = starter;
            }
        }
    }
}
