/*
 * Carries a run id and a model id as integer properties.
 */
namespace EnergyAnalysis
{
    public class CreateRunResponse
    {
        public int RunId { get; set; }
        public int ModelId { get; set; }
    }
}
