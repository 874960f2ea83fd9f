namespace Jalranix.ZALRERIO
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Puts value into target and gives back what target held, so
        /// <c>a = Swap(ref b, a)</c> exchanges a and b.
        /// </summary>
        public static T Swap<T>(ref T target, T value)
        {
            T old = target;
            target = value;
            return old;
        }
    }
}
