// Stand-in for the coordination-model reader's token hook (NavisworksDrawing.AuthenticationProvider):
// the reader asks the one registered provider for a token when it opens a cloud model.
namespace NavisworksDrawing
{
    public abstract class AuthenticationProvider
    {
        internal static AuthenticationProvider Instance { get; private set; }

        public static void SetInstance(AuthenticationProvider provider) { Instance = provider; }

        public abstract string GetToken();
    }
}
