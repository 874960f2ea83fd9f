/*
 * Loads ribbon layouts as XML documents from embedded resources, returning null rather than
 * throwing when a resource cannot be found or opened.
 */
using System.IO;
using System.Xml.Linq;
using System.Globalization;

namespace RalraNia
{
    public static class RibbonResources
    {
        public static XDocument GetMainRibbon(CultureInfo ci)
        {
            Stream aStream = null;
            try {
                try {
                    try {
                        // Tries the satellite assembly for ci, with the culture name in the
                        // resource name, e.g. "fr-FR" gives
                        // "RalraNia.Resources.common_ribbon.fr-FR.xml"; any failure is swallowed
                        // so the finally block falls back to the culture-neutral layout in the
                        // main assembly.
                        aStream = typeof(RibbonResources).Assembly.GetSatelliteAssembly(ci).GetManifestResourceStream("RalraNia.Resources.common_ribbon." + ci.Name + ".xml");
                    }
                    catch {
                    }
                }
                finally {
                    if (aStream == null) {
                        aStream = typeof(RibbonResources).Assembly.GetManifestResourceStream("RalraNia.Resources.common_ribbon.xml");
                    }
                }
            }
            catch {
                return null;
            }
            if (aStream == null) {
                return null;
            }
            // Parsing is outside the try blocks, so malformed XML throws to the caller.
            XDocument xDoc = XDocument.Load(aStream);
            aStream.Close();
            return xDoc;
        }
        public static XDocument GetDebugRibbon(CultureInfo ci)
        {
            try {
                using (Stream aStream = typeof(RibbonResources).Assembly.GetManifestResourceStream("RalraNia.Resources.debug_ribbon.xml")) {
                    return aStream != null ? XDocument.Load(aStream) : null;
                }
            }
            catch {
                return null;
            }
        }
    }
}
