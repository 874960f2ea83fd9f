/*
 * Reads the members currently selected in the host application and turns their ids into
 * StructureData descriptors. GetStructureData asks the IAppInteraction service for the selection
 * and passes the ids to StructureDataByIds, which builds descriptors through IDescBuilder while a
 * DocContext is open. Both steps throw when they come back with nothing.
 */
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using Dynamo.Applications.AdvanceSteel.Services;
using System.Collections.Generic;
using System;
using AdvanceSteel.Nodes;

namespace AdvanceSteel.ConnectionAutomation.Nodes
{
    [IsVisibleInDynamoLibrary(true)]
    public class Model : SteelDynObject
    {
        [IsVisibleInDynamoLibrary(false)]
        private Model() { }

        /// <summary>
        /// Model holds no geometry of its own, so disposal has nothing to release.
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public override void Dispose() { }

        public static IEnumerable<StructureData> GetStructureData()
        {
            var selectedBeams = AppResolver.Resolve<IAppInteraction>().GetCurrentSelection();
            // Calling MoveNext on a fresh enumerator tests for at least one item without walking
            // the whole sequence.
            if (!selectedBeams.GetEnumerator().MoveNext())
            {
                throw new Exception(Properties.Resources.NoInputObjects_Exception);
            }

            var beamsBySelection = StructureDataByIds(selectedBeams);
            if (!beamsBySelection.GetEnumerator().MoveNext())
            {
                throw new Exception(Properties.Resources.NoInputObjects_Exception);
            }

            return beamsBySelection;
        }

        [IsVisibleInDynamoLibrary(false)]
        public static IEnumerable<StructureData> StructureDataByIds(IEnumerable<string> ids)
        {
            // The DocContext stays open for the BuildDescriptors call and is disposed when the
            // method returns.
            using (var ctx = new DocContext(false))
            {
                return AppResolver.Resolve<IDescBuilder>().BuildDescriptors(ids);
            }
        }
    }
}
