/*
 * Translates identifiers and WinForms control texts through the single PromptsPool, creating that
 * pool lazily from the language in Local on the first call that needs it. Every public entry point
 * runs CheckPromptsPoolState first, so Local must be set before the first translation or Local
 * read; once the pool exists, changing Local does not reload the strings.
 */
using System;
using System.Resources;
using System.Globalization;
using System.Windows.Forms;

namespace RalraNia
{
    /// <summary>
    /// For the assembly and local data to used correponding to the language base.
    /// </summary>
    public static class Localisation
    {
        private static string _langDefault = "en-US";        
        
        private static readonly string _errorLanguageNotFound = "The language required is not found, or internal parsing was unsuccessful.";

        private static string _local = _langDefault;
        
        public static string Local {
            get {
                CheckPromptsPoolState();
                return _local;
            }
            
            set {
                _local = value;
            }
        }

        /// <summary>
        /// Check the status of the prompt pool
        /// Throw exception if mandatory conditions has not been met
        /// </summary>
        private static void CheckPromptsPoolState()
        {
            // the base condition has been met
            if (PromptsPool.Instance != null) {
                return;
            }

            // last chance to instantiate
            PromptsPool ppool = new PromptsPool(_local);
            if (PromptsPool.Instance == null) {
                throw new System.Globalization.CultureNotFoundException(_errorLanguageNotFound);
            }
        }

        public static string Localise(this string _this)
        {
            CheckPromptsPoolState();

            return PromptsPool.Instance.Localise(_this);
        }

        /// <summary>
        /// Translates the template, then replaces each "$i" marker with the translation of
        /// replacements[i]; for example a template rendered as "Open $0" with replacements {"File"}
        /// becomes "Open " plus File's translation, or "Open !File!" when File has no entry.
        /// </summary>
        public static string Localise(this string _this, params string[] replacements)
        {
            CheckPromptsPoolState();

            string message = Localise(_this);

            for (int i = 0; i < replacements.Length; ++i) {
                message = message.Replace("$" + i, Localise(replacements[i]));
            }

            return message;
        } 

        /// <summary>
        /// Same substitution, but the replacements are inserted exactly as given, without being
        /// translated.
        /// </summary>
        public static string LocaliseFormat(this string _this, params string[] replacements)
        {
            CheckPromptsPoolState();

            string message = Localise(_this);

            for (int i = 0; i < replacements.Length; ++i) {
                message = message.Replace("$" + i, replacements[i]);
            }
            return message;
        }
        
        public static void Localise(this Control _this) 
        {
            CheckPromptsPoolState();

            PromptsPool.Instance.Localise(_this);
        }

    }
}
