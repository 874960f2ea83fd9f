/*
 * Maps a CAM file format value to a new exporter instance, so callers choose an exporter by enum
 * value.
 */
namespace Jalranix.ZALRERIO.MachineData {
    internal static class ExporterFactory {
        internal static ExporterBase Get(CamFileFormat format) {
            switch (format) {
                // Both Unitechnik formats share one exporter class, which is passed the format;
                // the other exporters take no arguments.
                case CamFileFormat.Unitechnik52:
                case CamFileFormat.Unitechnik60:
                    return new ExporterUnitechnik(format);
                case CamFileFormat.PXML13:
                    return new ExporterPxml();
                case CamFileFormat.UXML701:
                    return new ExporterUxml();
                default:
                    // Any value without a case, including an undefined integer cast to the enum,
                    // throws here instead of returning null.
                    throw new System.ArgumentOutOfRangeException(nameof(format), format, null);
            }
        }
    }
}
