// Stand-in for the native function of the fitting-and-accessory calculation module that
// AppServices.onShutdown calls: it releases the module's calculation data, of which the stand-in
// keeps none.
internal partial class Module1
{
    internal static void apa() { }
}
