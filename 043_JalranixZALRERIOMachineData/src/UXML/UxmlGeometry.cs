/*
 * Abstract base for segment shapes that report their integer bounding box.
 */
namespace Jalranix.ZALRERIO.MachineData.UXML;

[UxmlVerification()]
public abstract class UxmlGeometry
{
	internal abstract void GetDimensions(out int minX, out int maxX, out int minY, out int maxY);
}
