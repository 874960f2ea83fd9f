/*
 * A strategy that returns the Part hosting an element's rebar for a given shell type.
 */
using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO.Reinforcement.HostStrategy
{
    public interface IReinfHostStrategy
    {
        public Part GetRebarHostForElement(Element rebarOwner, ShellType shellType);
    }
}
