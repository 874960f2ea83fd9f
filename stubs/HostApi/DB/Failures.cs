// Stand-in for the host API's failure framework: failure definitions and their registry, posted
// failure messages, the accessor a failures preprocessor works on, and the handling options of a
// transaction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum FailureSeverity { None, Warning, Error, DocumentCorruption }
    public enum FailureResolutionType { Invalid, Default, CreateElements, DeleteElements, SkipElements, MoveElements, FixElements, DetachElements, QuitEditMode, UnlockConstraints, SetValue, SaveDocument, ShowElements, Others }
    public enum FailureProcessingResult { Continue, ProceedWithCommit, ProceedWithRollBack, WaitForUserInput }

    public class FailureDefinitionId : GuidEnum
    {
        public FailureDefinitionId(Guid guid) : base(guid) { }
    }

    public class FailureDefinition
    {
        internal static readonly Dictionary<Guid, FailureDefinition> Registry = new Dictionary<Guid, FailureDefinition>();

        private FailureDefinition(FailureDefinitionId id, FailureSeverity severity, string description)
        {
            Id = id; Severity = severity; Description = description;
        }

        public FailureDefinitionId Id { get; }
        public FailureSeverity Severity { get; }
        public string Description { get; }

        public static FailureDefinition CreateFailureDefinition(FailureDefinitionId id, FailureSeverity severity, string messageString)
        {
            if (Registry.ContainsKey(id.Guid))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The failure definition id is already registered.", "id");
            return Registry[id.Guid] = new FailureDefinition(id, severity, messageString);
        }
    }
}
