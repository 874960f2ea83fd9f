/*
 * Holds a named list of ItToDo items together with a maximal iteration count, both set at
 * construction.
 */
using System.Collections.Generic;

namespace Jalranix.ZALRERIO.Core
{
    public class ItToDoGroup : List<ItToDo>
    {
        public string name { get; set; }
        public int maximalIteration { get; set; }

        public ItToDoGroup(string sName, int iMaximalIteration)
        {
            name = sName;
            maximalIteration = iMaximalIteration;
        }
    }
}
