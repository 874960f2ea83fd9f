namespace Dynamo.Translation.Models.Properties {
    // Typed access to Resources.resx (in the form ResGen writes).
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Dynamo.Translation.Models.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Obc_Description {
            get {
                return ResourceManager.GetString("Obc_Description", resourceCulture);
            }
        }

        internal static string Obc_In_Tooltip {
            get {
                return ResourceManager.GetString("Obc_In_Tooltip", resourceCulture);
            }
        }

        internal static string Obc_Out_Tooltip {
            get {
                return ResourceManager.GetString("Obc_Out_Tooltip", resourceCulture);
            }
        }

        internal static string Obe_Description {
            get {
                return ResourceManager.GetString("Obe_Description", resourceCulture);
            }
        }

        internal static string Obe_In_1_Tooltip {
            get {
                return ResourceManager.GetString("Obe_In_1_Tooltip", resourceCulture);
            }
        }

        internal static string Obe_In_2_Tooltip {
            get {
                return ResourceManager.GetString("Obe_In_2_Tooltip", resourceCulture);
            }
        }

        internal static string Obe_Out_Tooltip {
            get {
                return ResourceManager.GetString("Obe_Out_Tooltip", resourceCulture);
            }
        }

        internal static string Obf_Description {
            get {
                return ResourceManager.GetString("Obf_Description", resourceCulture);
            }
        }

        internal static string Obf_In_Tooltip {
            get {
                return ResourceManager.GetString("Obf_In_Tooltip", resourceCulture);
            }
        }

        internal static string Obf_Out_Tooltip {
            get {
                return ResourceManager.GetString("Obf_Out_Tooltip", resourceCulture);
            }
        }

        internal static string Obi_Description {
            get {
                return ResourceManager.GetString("Obi_Description", resourceCulture);
            }
        }

        internal static string Obi_In_Tooltip {
            get {
                return ResourceManager.GetString("Obi_In_Tooltip", resourceCulture);
            }
        }

        internal static string Obi_Out_Tooltip {
            get {
                return ResourceManager.GetString("Obi_Out_Tooltip", resourceCulture);
            }
        }

        internal static string Obs_Description {
            get {
                return ResourceManager.GetString("Obs_Description", resourceCulture);
            }
        }

        internal static string Obs_In_Tooltip {
            get {
                return ResourceManager.GetString("Obs_In_Tooltip", resourceCulture);
            }
        }

        internal static string Obs_Out_Tooltip {
            get {
                return ResourceManager.GetString("Obs_Out_Tooltip", resourceCulture);
            }
        }
    }
}
