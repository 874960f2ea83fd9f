using Xunit;

namespace Tests
{
    public class UIFrameworkModuleTests
    {
        [Fact]
        public void AlmostEqualScalesItsToleranceWithTheMagnitudes()
        {
            // Values near zero pass on an absolute bound. 1e-6 and 2e-6 fail because they differ
            // by half their size.
            Assert.True(Module1.almostEqual(1e-10, -4e-10));
            Assert.True(Module1.almostEqual(1.0, 1.0000000005));
            Assert.False(Module1.almostEqual(1e-6, 2e-6));
        }
    }
}
