/*
 * Collects usage events from the precast commands and sends them to Autodesk's desktop analytics
 * through Revit. Each Add method builds an ADPEvent whose attribute dictionary maps
 * ADPAtributeKeys to strings, starting with EventType, and appends it to the shared ADPEventStore
 * singleton. SendADPData later walks every stored event and hands each dictionary to SendToSplunk,
 * which wraps it in an ADP core facet and posts it with Application.SendAdpData. The store is
 * shared across calls, so Clear must be called before a new run; otherwise events from earlier
 * runs stay in the store and are sent again.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Jalranix.ZALRERIO;

namespace MivoVel.ADP
{
    /// <summary>
    /// Attribute names sent with each event; the enum member name itself becomes part of the
    /// reported key, so renaming a member changes the key.
    /// </summary>
    public enum ADPAtributeKeys
    {
        EventType,
        ElementType,
        LayerCount,
        AssemblyCount,
        ExportType,
        ExportFormat,
        MultipleAssemblies,
        ReinforcementOnly,
        AreaReinforcementTypeBar,
        AreaReinforcementTypeMesh,
        AreaReinforcementTypeTruss,
        EdgeReinforcementType,
        AreaToCFS,
        TurnOnOffValue
    }

    //this is static class
    public static class ADPUtils
    {
        public const string ExportTypePrecast = "PrecastAssembly";
        public const string ExportTypeManual = "ManualAssembly";
        #region Private Constants
        //component key headers
        //adp doesn't allow numbers in the component/event names

        private const string _PrecastComponent = "Jalranix.ZALRERIO";
        //Splunk header we're using
        private const string _PrecastKeyHeader = "Rvt.Precast.";
        // split event
        private const string _Split = "Split";
        // CAM Export Event
        private const string _CAMExport = "CAMExport";
        //CFS Create Event
        private const string _CFSCreate = "CFSCreate";
        //Rebar
        private const string _Rebar = "Rebar";
        //Family
        private const string _Family = "Family";
        //Add Mounting Parts Event
        private const string _AddMountingParts = "AddMountingParts";
        //Reinforcement Event
        private const string _Reinforcement = "Reinforcement";
        //Solid Slab
        private const string _SolidSlab = "SolidSlab";
        //Girder Slab
        private const string _GirderSlab = "GirderSlab";
        //Hollow Slab
        private const string _HollowCoreSlab = "HollowCoreSlab";
        //Solid Wall
        private const string _SolidWall = "SolidWall";
        //Multi layered wall
        private const string _MultiLayeredWall = "MultiLayeredWall";
        //On
        private const string _On = "Turn On";
        //Off
        private const string _Off = "Turn Off";
        //TurnOn/Off event
        private const string _TurnOnOff = "Turn On/Off";
        #endregion Private Constants

        /// <summary>
        /// Posts one event by building an information-type core facet and attaching a component
        /// facet named by _PrecastComponent. It then copies every attribute onto that component and
        /// sends the core through the Revit application.
        /// </summary>
        private static void SendToSplunk(Autodesk.Revit.ApplicationServices.Application application,
            Dictionary<ADPAtributeKeys, string> attributes)
        {
            // Without an application or an active add-in id there is nothing to send through, so
            // the event is dropped silently.
            if (application.isNull() ||
                application.ActiveAddInId.isNull())
            {
                return;
            }
            try
            {
                var core = new Autodesk.ADPDesktopSDK.Facets.Core();
                core.Scope = Autodesk.ADPDesktopSDK.Facets.Core.ScopeEnum.NONE |
                    Autodesk.ADPDesktopSDK.Facets.Core.ScopeEnum.ADP |
                    Autodesk.ADPDesktopSDK.Facets.Core.ScopeEnum.ADS |
                    Autodesk.ADPDesktopSDK.Facets.Core.ScopeEnum.ADN;

                core.Type = Autodesk.ADPDesktopSDK.Facets.Core.TypeEnum.INFORMATION;
                var component = core.Facet<Autodesk.ADPDesktopSDK.Facets.Component>();
                component.ComponentName = _PrecastComponent;
                component.ComponentType = "waypoint"; // Splunk action
                //Fill the component model with all data inside the attribute dictionary
                foreach (var attribute in attributes)
                {
                    // Each key is the header plus the enum name, so EventType with value Split
                    // becomes the attribute Rvt.Precast.EventType = Split.
                    component.SetComponentAttribute(_PrecastKeyHeader+attribute.Key.ToString(), attribute.Value);
                }
                application.SendAdpData(core);
            }
            catch(Exception e)
            {
                // A failure is reported and logged but not rethrown, so one bad event does not
                // stop SendADPData from sending the rest.
                ItDebug.assert(false, e.Message);
                ItLogging.printException(e);
            }
        }
        /// <summary>
        /// Sends every stored event in insertion order. It does not empty the store, so calling it
        /// twice without Clear sends the same events twice.
        /// </summary>
        public static void SendADPData(Autodesk.Revit.ApplicationServices.Application application)
        {
            if (application.isNull() ||
                application.ActiveAddInId.isNull())
            {
                return;
            }
            //grab singleton
            var store = ADPEventStore.Instance;
            //if there are no events when send, just return
            if (store.ADPEvents.isNull())
            {
                // The store is null after Clear until the next event is added, so a send straight
                // after Clear does nothing.
                return;
            }
            //list events
            foreach (var adpEvent in store.ADPEvents)
            {
                SendToSplunk(application, adpEvent.Attributes);
            }
        }

        #region Add Event
        /// <summary>
        /// Records a split with the element kind from GetElementType and the counts as decimal
        /// strings. For example, a multi-layered wall with 3 layers split into 2 assemblies gives
        /// ElementType MultiLayeredWall, LayerCount 3 and AssemblyCount 2.
        /// </summary>
        public static void AddSplitEvent(ProductType productType, int layerCount, int assemblyCount)
        {
            //adp event
            var adpEvent = new ADPEvent();
            // Dictionary.Add throws on a repeated key, so each key may be added only once per
            // event.
            adpEvent.Attributes.Add(ADPAtributeKeys.EventType, _Split);
            adpEvent.Attributes.Add(ADPAtributeKeys.ElementType, GetElementType(productType));
            adpEvent.Attributes.Add(ADPAtributeKeys.LayerCount, layerCount.ToString());
            adpEvent.Attributes.Add(ADPAtributeKeys.AssemblyCount, assemblyCount.ToString());

            ADPEventStore.Instance.AddEventToStore(adpEvent);
        }
        /// <summary>
        /// Records a CAM export. The string arguments are stored as given, and assemblyCount is
        /// converted to its decimal text.
        /// </summary>
        public static void AddCAMExportEvent(string exportType, string format,
            int assemblyCount, string multipleAssemblies, string reinforcementOnly)
        {
            //create adp event
            var adpEvent = new ADPEvent();
            adpEvent.Attributes.Add(ADPAtributeKeys.EventType, _CAMExport);
            adpEvent.Attributes.Add(ADPAtributeKeys.ExportType, exportType);
            adpEvent.Attributes.Add(ADPAtributeKeys.ExportFormat, format);
            adpEvent.Attributes.Add(ADPAtributeKeys.AssemblyCount, assemblyCount.ToString());
            adpEvent.Attributes.Add(ADPAtributeKeys.MultipleAssemblies, multipleAssemblies);
            adpEvent.Attributes.Add(ADPAtributeKeys.ReinforcementOnly, reinforcementOnly);
            ADPEventStore.Instance.AddEventToStore(adpEvent);
        }

        /// <summary>
        /// Records only the event type, with no further attributes.
        /// </summary>
        public static void AddCFSEvent()
        {
            //create event
            var adpEvent = new ADPEvent();
            adpEvent.Attributes.Add(ADPAtributeKeys.EventType, _CFSCreate);
            ADPEventStore.Instance.AddEventToStore(adpEvent);
        }

        /// <summary>
        /// isRebar true reports ElementType Rebar; false reports Family.
        /// </summary>
        public static void AddMountingPartEvent(bool isRebar)
        {
            //is rebar?
            var strIsRebar = isRebar ? _Rebar : _Family;
            //create adp event
            var adpEvent = new ADPEvent();
            adpEvent.Attributes.Add(ADPAtributeKeys.EventType, _AddMountingParts);
            adpEvent.Attributes.Add(ADPAtributeKeys.ElementType, strIsRebar);
            ADPEventStore.Instance.AddEventToStore(adpEvent);

        }
        /// <summary>
        /// turnOff true reports Turn Off and false reports Turn On, under the TurnOnOffValue key.
        /// </summary>
        public static void AddTurnOnOffEvent(bool turnOff)
        {
            //on or off?
            var strOnOff = turnOff ? _Off : _On;
            //create event
            var adpEvent = new ADPEvent();
            adpEvent.Attributes.Add(ADPAtributeKeys.EventType, _TurnOnOff);
            adpEvent.Attributes.Add(ADPAtributeKeys.TurnOnOffValue, strOnOff);
            ADPEventStore.Instance.AddEventToStore(adpEvent);
        }

        /// <summary>
        /// Records a reinforcement run. The three area reinforcement flags and areaToCFS are stored
        /// as bool text, True or False, and the edge type string is stored as given.
        /// </summary>
        public static void AddReinforcementEvent(ProductType productType,
            bool hasRebarAreaReinf,bool hasMeshAreaReinf,bool hasTrussAreaReinf,
            bool areaToCFS,
            string edgeReinfType)
        {
            //create event
            var adpEvent = new ADPEvent();
            adpEvent.Attributes.Add(ADPAtributeKeys.EventType, _Reinforcement);
            adpEvent.Attributes.Add(ADPAtributeKeys.ElementType, GetElementType(productType));
            adpEvent.Attributes.Add(ADPAtributeKeys.AreaReinforcementTypeBar, hasRebarAreaReinf.ToString());
            adpEvent.Attributes.Add(ADPAtributeKeys.AreaReinforcementTypeMesh, hasMeshAreaReinf.ToString());
            adpEvent.Attributes.Add(ADPAtributeKeys.AreaReinforcementTypeTruss, hasTrussAreaReinf.ToString());
            adpEvent.Attributes.Add(ADPAtributeKeys.AreaToCFS, areaToCFS.ToString());
            adpEvent.Attributes.Add(ADPAtributeKeys.EdgeReinforcementType, edgeReinfType);
            ADPEventStore.Instance.AddEventToStore(adpEvent);
        }
        #endregion Add Event
        
        //Clear the event store for a new run
        public static void Clear()
        {
            // Sets the store's list to null rather than emptying it; the next AddEventToStore
            // creates a fresh list.
            ADPEventStore.Instance.Clear();
        }

        //get element type for data collection
        private static string GetElementType(ProductType productType)
        {
            //cases
            switch (productType)
            {
                case ProductType.ProductType_Slab:
                    return _SolidSlab;
                case ProductType.ProductType_Girder:
                    return _GirderSlab;
                case ProductType.ProductType_HowCoSlab:
                    return _HollowCoreSlab;
                case ProductType.ProductType_Wall:
                    return _SolidWall;
                // Both multi-layered wall kinds, whole wall and slice, report the same value.
                case ProductType.ProductType_WallML:
                case ProductType.ProductType_WallMLSlice:
                    return _MultiLayeredWall;
            }
            // Any other product type reports an empty element type rather than failing.
            return "";
        }
    }
}
