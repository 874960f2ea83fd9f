using Autodesk.Revit.ApplicationServices;
using System;
#if !WINDOWS
#else
using System.Windows.Interop;
#endif

namespace Autodesk.CoordinationModelDB
{
#if ENABLE_AUTODESK_CONNECT
    public class AuthenticationProviderImpl : NavisworksDrawing.AuthenticationProvider
    {
        public static void Initialize()
        {
            NavisworksDrawing.AuthenticationProvider.SetInstance(new AuthenticationProviderImpl());
        }

        public override string GetToken()
        {
            if (Authenticator.IsLoginValid())
            {
                return Authenticator.GetToken();
            }

            Application.PostInHouseDbgInfo("Failed to obtain a valid token for Navisworks", "Alex Example", "2023/06/21");
            return String.Empty;
        }
    }
#endif
}
