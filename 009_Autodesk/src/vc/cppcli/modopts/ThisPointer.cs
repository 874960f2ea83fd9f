/*
 * Empty internal class with only a parameterless constructor; it holds no state.
 */
namespace vc.cppcli.modopts
{
    internal class ThisPointer
    {
        public ThisPointer()
        {
        }
    }
}
