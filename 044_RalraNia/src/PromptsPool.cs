/*
 * Holds the process-wide table of translated strings loaded from the "RalraNia.Resources.lang"
 * resources for one culture, and applies it to strings and to control trees. Only one instance may
 * ever be built; its constructor stores itself in the static Instance, which Localisation reads.
 * Lookups return the translation, the id itself, or the id wrapped in exclamation marks, so a
 * missing entry shows on screen instead of failing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace RalraNia 
{
    internal class PromptsPool 
    {
        private static readonly Type _typeNumericUpDown = typeof(NumericUpDown);
        private static readonly Type _typeDateTimePicker = typeof(DateTimePicker);

        private static readonly string _errorReInstantiate = "You are trying to instantiate the PromptsPool again. This is not permitted!";   
        private static readonly string _errorNotInstantiated = "The localization pool is not initialized. The program should be closed as soon as possible.";

        // singleton pertinant member
        private static PromptsPool _instance = null;
        internal static PromptsPool Instance {
            get {
                return _instance;
            }
        }

        Dictionary<string, string> _mapId2String = new Dictionary<string, string>(); 

        /// <summary>
        /// A second construction throws; _instance is assigned only after Initialize returns, so a
        /// failure there leaves Instance null.
        /// </summary>
        internal PromptsPool(string langIso) {
            if (_instance != null) {
                throw new InvalidOperationException(_errorReInstantiate);
            }

            Initialize(langIso);
            _instance = this;
        }

        internal PromptsPool(int langCodeId) {
            if (_instance != null) {
                throw new InvalidOperationException(_errorReInstantiate);
            }

            Initialize(langCodeId);
            _instance = this;
        }

        private void Initialize(string language) {
            Initialize(CultureInfo.GetCultureInfo(language));
        }

        private void Initialize(int langCodeId) {
            Initialize(CultureInfo.GetCultureInfo(langCodeId));
        }

        private void Initialize(CultureInfo ci) {
            ResourceManager rm = new ResourceManager("RalraNia.Resources.lang", typeof(PromptsPool).Assembly);

            CultureInfo actualCulture = ci;
            if (actualCulture == null) {
                throw new CultureNotFoundException("Language unknown by local system");
            }

            try {
                // GetResourceSet with tryParents true falls back from a specific culture to its
                // neutral and invariant resources; a null set, or any exception while reading,
                // leaves the table empty so every strict lookup returns "!id!".
                IDictionaryEnumerator dico_enumerator = rm.GetResourceSet(actualCulture, true, true)?.GetEnumerator();

                if (dico_enumerator == null) {
                    return;
                }

                while (dico_enumerator.MoveNext()) {
                    var key = dico_enumerator.Key as string;
                    var value = dico_enumerator.Value as string;
                    // Entries whose key or value is not a string are skipped.
                    if (key != null && value != null) {
                        _mapId2String[key] = value;
                    }
                }
            }
            catch {
            }
        }

        private void ParseControl(Control ctrlParent,  string assemblyName)
        {
            Type tycon = ctrlParent.GetType();
            // Exact type comparison: these two control types, and everything nested inside them,
            // keep their text, while subclasses of them are still translated.
            if (tycon == _typeNumericUpDown || tycon == _typeDateTimePicker) {
                return;
            }

            string idString = ctrlParent.Name;
            // Controls named with the "dbg" prefix keep their text, but their children are still
            // visited. The lookup is ignorable, so a control with no entry shows its own Name.
            if(!idString.StartsWith("dbg"))
                ctrlParent.Text = Localise(idString, true);

            foreach (Control ctrlChild in ctrlParent.Controls)
                ParseControl(ctrlChild, assemblyName);
        }

        internal void Localise(Control ctrlParent)
        {
            Assembly currentAssembly = Assembly.GetCallingAssembly();
            string assemblyName = currentAssembly.GetName().Name;

            ParseControl(ctrlParent, assemblyName);
        }

        internal string Localise(string idString, bool ignorable = false) {
            if (_mapId2String == null) {
                throw new InvalidOperationException(_errorNotInstantiated);
            }

            if (string.IsNullOrEmpty(idString)) {
                return string.Empty;
            }

            // Identifiers starting with this prefix are returned unchanged, before any table
            // lookup.
            if (idString.StartsWith("ZALRERIO")) {
                return idString;
            }

            if (_mapId2String.ContainsKey(idString)) {
                return _mapId2String[idString];
            }

            if (ignorable) {
                return idString;
            }

            return '!' + idString + '!';
        }
    }
}
