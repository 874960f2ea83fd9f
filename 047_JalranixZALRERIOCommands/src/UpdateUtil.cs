namespace Jalranix.ZALRERIO.Commands
{
    using RalraNia;
    using MivoVel;
    using Autodesk.Revit.DB;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Shared logic that sets the updater frozen status on assemblies. executeCommon takes
    /// assemblies from the command's input elements or from an interactive pick, mapping walls,
    /// floors and parts to their assemblies and removing repeated entries. It drops assemblies that
    /// have no part members. It then sets the status on each assembly whose modeling property
    /// exists and is writable. All of this runs in one transaction, which an exception rolls back
    /// before Failed is returned.
    /// </summary>
    public static class UpdateUtil
    {
        /// <summary>
        /// This name is not localised, unlike the message below; getTransaction returns this same
        /// string.
        /// </summary>
        private static readonly string _lclPrecastUpdaterTransaction = "transUpdaterToggle";
        /// <summary>
        /// Localised once, at type initialisation.
        /// </summary>
        private static readonly string _lclNoAssemblySelected = Localisation.Localise("noAssemblySelectedFreeze");

        public static string getTransaction() { return _lclPrecastUpdaterTransaction; }

        public static CmdResult executeCommon(CommandData commandData, ref string message, bool status)
        {
            // Null command data fails before any transaction is started.
            if(commandData.isNull())
            {
                return CmdResult.Failed;
            }
            Autodesk.Revit.DB.Document document = commandData.ActiveDocument;

            using(ItTransaction trans = ItTransactionManager.Instance.start(document, _lclPrecastUpdaterTransaction))
            {
                try
                {
                    List<AssemblyInstance> assemblies = getSelectedAssemblies(commandData).ToList();

                    // An empty selection reports the localised message but still returns
                    // Succeeded, leaving the using block before commit.
                    if(assemblies.none())
                    {
                        message = _lclNoAssemblySelected;
                        return CmdResult.Succeeded;
                    }

                    // This call removes assemblies without parts from the list in place; if none
                    // remain it returns false and the command fails.
                    if(!checkForAssembliesWithoutParts(assemblies))
                    {
                        return CmdResult.Failed;
                    }
                    
                    updateAssembliesFreezeStatus(assemblies, status);
                }
                catch(Exception e)
                {
                    message = e.Message;
                    ItLogging.print("CmdFreezePrecast");
                    ItLogging.printException(e);
                    // Rolled back explicitly so a partial status change does not survive the
                    // exception.
                    trans.rollback();
                    return CmdResult.Failed;
                }

                trans.commit();

                return CmdResult.Succeeded;
            }
        }

        private static IEnumerable<AssemblyInstance> getSelectedAssemblies(CommandData commandData)
        {
            if(commandData.isNull())
            {
                return new List<AssemblyInstance>();
            }

            List<AssemblyInstance> elements = null;

            Autodesk.Revit.DB.View activeView = commandData.ActiveDocument.getActiveView();

            ICollection<ElementId> ids = commandData.InputElements;

            ICollection<Element> selection = new List<Element>();

            // Preselected input elements take precedence; the user is asked to pick only when the
            // command received none.
            if(ids.none())
            {
                CanvasDocument cnvDocument = CanvasDocument.GetInstance(commandData);
                // The pick is limited to walls, floors, parts and assemblies.
                selection = cnvDocument?.RequestSelection(
                                        "select assemblies", 
                                        new List<Type>() 
                                        { 
                                            typeof(Wall), 
                                            typeof(Floor), 
                                            typeof(Part), 
                                            typeof(AssemblyInstance) 
                                        });
            }
            else
            {
                // An id that resolves to null still gives an element entry, and getAssemblies
                // turns it into an empty list.
                selection = ids.Select(id => commandData.ActiveDocument.GetElement(id)).ToList();
            }

            IEnumerable<AssemblyInstance> assemblies = selection.SelectMany(getAssemblies);

            // Distinct collapses entries that compare equal, so an assembly reached through
            // several selected elements appears once.
            elements = assemblies.Distinct().ToList<AssemblyInstance>();

            return elements;
        }

        private static bool assemblyWithoutPart(AssemblyInstance assembly)
        {
            if(assembly.isNull())
            {
                return false;
            }

            ICollection<ElementId> ids = assembly.GetMemberIds();
            IEnumerable<Part> parts = ids.Select(assembly.Document.GetElement).OfType<Autodesk.Revit.DB.Part>();

            // True means no member is a Part; for example, an assembly whose members are only a
            // wall and a beam returns true and is removed. A null assembly returns false and is
            // kept.
            bool allParts = parts.none();
            return allParts;
        }

        private static bool checkForAssembliesWithoutParts(List<AssemblyInstance> assemblies)
        {
            // An empty list returns false, which executeCommon treats as failure.
            if(assemblies.none())
            {
                return false;
            }

            // RemoveAll changes the caller's list, and executeCommon then passes that same trimmed
            // list on to updateAssembliesFreezeStatus.
            assemblies.RemoveAll(assemblyWithoutPart);

            return assemblies.any();
        }

        private static List<AssemblyInstance> getAssemblies(Element element)
        {
            List<AssemblyInstance> assemblies = new List<AssemblyInstance>();

            if(element.isNull())
            {
                return assemblies;
            }

            // Elements whose productType is None contribute no assemblies.
            if(element.productType() == ProductType.None)
            {
                return assemblies;
            }

            // An element that is itself an assembly, or that belongs to one through
            // AssemblyInstanceId, yields that single assembly; the second operand assigns the
            // pattern variable declared in the first.
            if(element is AssemblyInstance assembly ||
                (assembly = element.Document.GetElement(element.AssemblyInstanceId) as AssemblyInstance) is not null)
            {
                assemblies.Add(assembly);
            }
            else
            {
                // Otherwise the assemblies of the parts divided from the element are collected; a
                // part that is in no assembly resolves to no AssemblyInstance and OfType drops it.
                List<Part> parts = element.GetDividedParts();
                IEnumerable<ElementId> ids = parts.Select(part => part.AssemblyInstanceId);
                IEnumerable<AssemblyInstance> assem = ids.Select(element.Document.GetElement).OfType<AssemblyInstance>();
                assemblies.AddRange(assem);
            }

            return assemblies;
        }

        private static void updateAssembliesFreezeStatus(List<AssemblyInstance> assemblies, bool status)
        {
            if(assemblies.none())
            {
                return;
            }

            foreach(AssemblyInstance assembly in assemblies)
            {
                Parameter modelingProperty = assembly.get_Parameter(BuiltInParameter.ZALRERIO_ASSEMBLY_MODELING_PROPERTY);

                // Assemblies without this parameter, or with a read-only one, are skipped and keep
                // their current frozen status.
                if(modelingProperty.isNotNull() && !modelingProperty.IsReadOnly)
                {
                    assembly.setUpdaterFrozen(status);
                }
            }
        }
    }
}
