/*
 * A contract for types that test equality against another DescriptorComparer instance.
 */
namespace Jalranix.ZALRERIO.Serializable
{
    public interface DescriptorComparer
    {
        public bool Equals(DescriptorComparer other);
    }
}
