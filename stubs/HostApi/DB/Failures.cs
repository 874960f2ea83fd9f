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

namespace Autodesk.Revit.DB
{
    public class FailureMessage
    {
        public FailureMessage(FailureDefinitionId id) { FailureDefinitionId = id; }
        public FailureDefinitionId FailureDefinitionId { get; }
        public ICollection<ElementId> FailingElements { get; private set; } = new List<ElementId>();
        public FailureMessage SetFailingElement(ElementId id) { FailingElements = new List<ElementId> { id }; return this; }
        public FailureMessage SetFailingElements(ICollection<ElementId> ids) { FailingElements = ids.ToList(); return this; }
    }

    /// <summary>A posted failure as a preprocessor sees it.</summary>
    public class FailureMessageAccessor
    {
        internal FailureMessageAccessor(FailureMessage message) { Message = message; }
        internal FailureMessage Message { get; }
        public FailureDefinitionId GetFailureDefinitionId() => Message.FailureDefinitionId;
        public FailureSeverity GetSeverity() => FailureDefinition.Registry.TryGetValue(Message.FailureDefinitionId.Guid, out FailureDefinition d) ? d.Severity : FailureSeverity.Warning;
        public string GetDescriptionText() => FailureDefinition.Registry.TryGetValue(Message.FailureDefinitionId.Guid, out FailureDefinition d) ? d.Description : string.Empty;
        public ICollection<ElementId> GetFailingElementIds() => Message.FailingElements.ToList();
    }

    /// <summary>The failures posted in a transaction, as a preprocessor works on them.</summary>
    public class FailuresAccessor
    {
        internal readonly List<FailureMessageAccessor> Messages;
        internal FailuresAccessor(Document document, IEnumerable<FailureMessage> messages)
        {
            Document = document; Messages = messages.Select(m => new FailureMessageAccessor(m)).ToList();
        }
        public Document Document { get; }
        /// <summary>Whether the accessor can still be used (while its failures are being processed).</summary>
        public bool IsActive() => Document != null && Document.IsValidObject;
        public IList<FailureMessageAccessor> GetFailureMessages() => Messages.ToList();
        public IList<FailureMessageAccessor> GetFailureMessages(FailureSeverity severity) => Messages.Where(m => m.GetSeverity() == severity).ToList();
        public void DeleteWarning(FailureMessageAccessor failure) { if (failure.GetSeverity() == FailureSeverity.Warning) Messages.Remove(failure); }
        public void DeleteAllWarnings() => Messages.RemoveAll(m => m.GetSeverity() == FailureSeverity.Warning);
        public void ResolveFailure(FailureMessageAccessor failure) => Messages.Remove(failure);
        public FailureSeverity GetSeverity() => Messages.Count == 0 ? FailureSeverity.None : Messages.Max(m => m.GetSeverity());
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }
        internal bool ClearAfterRollback { get; private set; }
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { Preprocessor = preprocessor; return this; }
        public FailureHandlingOptions SetClearAfterRollback(bool clear) { ClearAfterRollback = clear; return this; }
        public IFailuresPreprocessor GetFailuresPreprocessor() => Preprocessor;
        public bool GetClearAfterRollback() => ClearAfterRollback;
    }
}
