#nullable enable

internal partial class NativeModule
{
}
