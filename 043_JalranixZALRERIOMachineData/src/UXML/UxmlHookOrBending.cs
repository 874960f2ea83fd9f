/*
 * Verification-marked type that declares no elements, so it serializes empty.
 */
namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification()]
public class UxmlHookOrBending
{
}
