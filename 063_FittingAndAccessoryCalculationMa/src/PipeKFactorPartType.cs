/*
 * Pipe part kinds as enum values; undefined is -1, elbow through valve are 0 to 4.
 */
namespace FittingAndAccessoryCalculationManaged
{
    public enum PipeKFactorPartType
    {
        kUndefinedPipePartType = -1,
        kPipeElbow,
        kPipeTransition,
        kPipeJunction,
        kPipeEquipment,
        kPipeValve
    }
}
