/*
 * Base for the steel dropdown nodes that repopulates the list whenever the host reports that an
 * opened document is active. Each constructor subscribes to IAppInteraction.DocumentOpened, and
 * Dispose unsubscribes before the base disposal, so a disposed node stops reacting to document
 * events.
 */
using AdvanceSteel.ConnectionAutomation.Nodes;
using AdvanceSteel.ConnectionAutomation.Nodes.Properties;

using System.Collections.Generic;
using Dynamo.Applications.AdvanceSteel.Services;
using Dynamo.Graph.Nodes;
using Dynamo.Wpf;
using CoreNodeModels;

namespace AdvanceSteel.ConnectionAutomation
{
    public abstract class SteelDropDownBase : DSDropDownBase
    {
        protected SteelDropDownBase(string value) : base(value)
        {
            AppResolver.Resolve<IAppInteraction>().DocumentOpened += Controller_DocumentChanged;
        }

        public SteelDropDownBase(string value, IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts) :
            base(value, inPorts, outPorts)
        {
            AppResolver.Resolve<IAppInteraction>().DocumentOpened += Controller_DocumentChanged;
        }

        void Controller_DocumentChanged(object sender, IAppInteraction.DocumentOpenedEventArgs e)
        {
            // Documents opened without becoming active do not trigger a refresh.
            if (e.IsOpenedDocumentActive)
            {
                PopulateItems();
            }
        }
        public override void Dispose()
        {
            AppResolver.Resolve<IAppInteraction>().DocumentOpened -= Controller_DocumentChanged;
            
            base.Dispose();
        }
    }
}
