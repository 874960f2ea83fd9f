/*
 * Registers a provider that hands Navisworks drawing code an access token through SetInstance;
 * GetToken returns Authenticator's token only while the login is valid.
 */
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.CoordinationModelDB;

public class AuthenticationProviderImpl : NavisworksDrawing.AuthenticationProvider
{
    public static void Initialize()
    {
        NavisworksDrawing.AuthenticationProvider.SetInstance(new AuthenticationProviderImpl());
    }

    public override string GetToken()
    {
        if (Authenticator.IsLoginValid())
            return Authenticator.GetToken();

        Application.PostInHouseDbgInfo("Failed to obtain a valid token for Navisworks",
            "Alex Morgan", "2023/06/21", 98);

        // On a missing or expired login, callers get an empty string, not null.
        return string.Empty;
    }
}
