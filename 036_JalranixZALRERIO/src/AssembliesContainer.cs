using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Autodesk.Revit.DB;

namespace Jalranix.ZALRERIO {
    /// <summary>
    /// Collects ids of assemblies whose type names need refreshing; the set keeps each assembly
    /// once however often it is added.
    /// </summary>
    public class AssembliesContainer {
        public HashSet<ElementId> AssembliesToUpdate { get; set; }
        public Document m_doc;

        public AssembliesContainer(Document doc) {
            m_doc = doc;
            this.AssembliesToUpdate = new HashSet<ElementId>();
        }

        // checks if assembly exists already and if not adds to assembly collection
        public void addAssembly(AssemblyInstance instance, bool onlyWithProdNr = false) {
            if (instance == null) return;
            // In assembly-numbering debug mode every assembly is queued, even one that already has
            // a production number.
            if (DbgModesContainer.Instance().AssemblyNumbering) {
                onlyWithProdNr = false;
            }

            // skip if production number exists
            if (onlyWithProdNr && !String.IsNullOrWhiteSpace(instance.prodNo())) return;

            AssembliesToUpdate.Add(instance.Id);
        }

        // for part position it helps to identify parts containing assemblies with empty pos numbers
        public void checkPositionNumber(ElementId elementId) {
            var element = m_doc.GetElement(elementId);
            if (element == null) return;

            // A part is resolved to the assembly that owns it; an element that is itself an
            // assembly is checked directly.
            Element assemblyInstance = element as AssemblyInstance;
            if (assemblyInstance == null) {
                ElementId elementIdAss = element.AssemblyInstanceId;
                // we check positionNumber only if part belongs to assembly
                if (!elementIdAss.isValid()) return;
                assemblyInstance = m_doc.GetElement(elementIdAss);
            }

            if (assemblyInstance == null) return;
            // The position number is the assembly type's (as the numbering writes it).
            Parameter positionParam = assemblyInstance.getParameter(ItGlobals.POSNUMBERPARAM, false, false);

            if (positionParam == null) return;

            // A missing value and a blank string both count as an empty position number.
            if ((!positionParam.HasValue || String.IsNullOrWhiteSpace(positionParam.AsString()))) {
                // Only assemblies without a production number are queued from here.
                addAssembly((assemblyInstance as AssemblyInstance), true);
            }
        }


        public void renameAssemblies(ISet<ElementId> creatorNewElements) {
            // Several instances can share one type, so each type is renamed at most once per call.
            var renamedAssemblyTypes = new HashSet<ElementId>(RvtComparer.ElementIdEqualityComparer);
            foreach (var item in AssembliesToUpdate) {
                AssemblyInstance assembly = m_doc.GetElement(item) as AssemblyInstance;
                if (assembly.isNull()) continue;
                ElementId type = assembly.GetTypeId();

                if (!renamedAssemblyTypes.Add(type)) continue;
                if (assemblyTypeExists(assembly, creatorNewElements)) continue;

                var itAssembly = assembly.load<ItAssembly>(ItBase.guid, false);
                // A missing assembly object ends the whole loop, leaving later queued assemblies
                // unrenamed.
                if (itAssembly.isNull()) return;
                string name = itAssembly.getAssemblyName();

                AssemblyType assemblyType = assembly.assemblyType();
                string oldAssemblyTypeName = assemblyType.Name;
                // A name that already starts with the assembly name is left as is, so repeated
                // runs do not stack the prefix.
                if (name.isNull() || name.Length <= 0 || oldAssemblyTypeName.StartsWith(name)) continue;

                //Getting the part production number
                string docPartProdNumber = Regex.Match(oldAssemblyTypeName, @"\d+").Value;
                //If the part production number was not found we use the assembly production number
                if (String.IsNullOrEmpty(docPartProdNumber)) {
                    docPartProdNumber = assembly.prodNo();
                }
                //Getting the complete assembly number
                string newAssemblyName = name + docPartProdNumber;
                assemblyType.renameAssemblyType(newAssemblyName);
            }
        }

        // we rename assemblyType only if there are no types like it
        private bool assemblyTypeExists(AssemblyInstance assembly, ISet<ElementId> creatorElements) {
            List<AssemblyInstance> instancesOfType = assembly.assemblyType().instances();
            // first checking if there are assemblies with this type other than 'assembly'
            instancesOfType.Remove(assembly);
            foreach (AssemblyInstance ass in instancesOfType) {
                Part prt = (Part)ass.getPart();
                // may be deleted
                if (prt.isNull()) continue;
                if (!creatorElements.Contains(prt.Id)) return true;
            }
            return false;
        }

        public void RefreshMassWidthLengthParams() {
            foreach (var item in AssembliesToUpdate) {
                AssemblyInstance assembly = m_doc.GetElement(item) as AssemblyInstance;
                if (assembly.isNull()) continue;
                assembly.setMassWidthLengthParameters();
            }
        }
    }
}
