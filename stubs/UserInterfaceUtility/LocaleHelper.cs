// Stand-in for the host UI library's locale helper (UserInterfaceUtility.Framework.Locale
// .LocaleHelper): turns the host's language name (LanguageType as text) into the language code the
// web pages and services take.
namespace UserInterfaceUtility.Framework.Locale
{
    public static class LocaleHelper
    {
        public static string convertLanguage(string language)
        {
            switch (language)
            {
                case "German": return "de";
                case "Spanish": return "es";
                case "French": return "fr";
                case "Italian": return "it";
                case "Dutch": return "nl";
                case "Chinese_Simplified": return "zh-hans";
                case "Chinese_Traditional": return "zh-hant";
                case "Japanese": return "ja";
                case "Korean": return "ko";
                case "Russian": return "ru";
                case "Czech": return "cs";
                case "Polish": return "pl";
                case "Hungarian": return "hu";
                case "Brazilian_Portuguese": return "pt-br";
                case "English_GB": return "en-gb";
                default: return "en";
            }
        }
    }
}
