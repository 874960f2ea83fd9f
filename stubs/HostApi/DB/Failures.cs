// Stand-in for the host API's failure framework: failure definitions and their registry (with the
// host's own built-in failures the add-ins name), posted failure messages, the accessor a failures
// preprocessor works on, and the handling options of a transaction. A transaction's commit runs
// the preprocessor and the application's FailuresProcessing handlers on the failures posted in it
// (Document.PostFailure); errors left unresolved roll the transaction back.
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

        /// <summary>The host's own failures are known from the start.</summary>
        static FailureDefinition() { BuiltInFailures.Register(); }

        private FailureDefinition(FailureDefinitionId id, FailureSeverity severity, string description)
        {
            Id = id; Severity = severity; Description = description;
        }

        public FailureDefinitionId Id { get; }
        internal FailureSeverity Severity { get; }
        public string Description { get; }
        internal List<FailureResolutionType> ResolutionTypes { get; } = new List<FailureResolutionType>();

        public static FailureDefinition CreateFailureDefinition(FailureDefinitionId id, FailureSeverity severity, string messageString)
        {
            if (Registry.ContainsKey(id.Guid))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The failure definition id is already registered.", "id");
            return Registry[id.Guid] = new FailureDefinition(id, severity, messageString);
        }

        /// <summary>
        /// The caption and resolution class are dropped here and only the type is kept; Revit keeps
        /// them and shows the caption to the user.
        /// </summary>
        internal void AddResolutionType(FailureResolutionType type, string caption, Type resolutionClass) { if (!ResolutionTypes.Contains(type)) ResolutionTypes.Add(type); }

        /// <summary>A new session: only the host's built-in failures are registered.</summary>
        internal static void Reset()
        {
            Registry.Clear();
            BuiltInFailures.Register();
        }
    }

    /// <summary>The host's own failures that the add-ins watch for or ignore.</summary>
    public static class BuiltInFailures
    {
        private static FailureDefinitionId Id(string guid) => new FailureDefinitionId(new Guid(guid));

        public static class AssemblyFailures
        {
            public static FailureDefinitionId AssemblyDeleteTypeWarn { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a110001");
            public static FailureDefinitionId AssemblyDisassembleInstanceWarn { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a110002");
            public static FailureDefinitionId AssemblyInheritTypeWarn { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a110003");
            public static FailureDefinitionId AssemblyNewTypeWarn { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a110004");
            public static FailureDefinitionId AssemblyRenameTypeWarn { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a110005");
            public static FailureDefinitionId IneligibleElementsInAssembly { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a110006");
            public static FailureDefinitionId NoElementsAddedtoNewAssembly { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a110007");
            public static FailureDefinitionId NoElementsLeftInExistingAssembly { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a110008");
            public static FailureDefinitionId NoEligibleElementsInAssembly { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a110009");
        }

        public static class DPartFailures
        {
            public static FailureDefinitionId DeletingDPartWillDeleteAllPartsWarning { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a120001");
        }

        public static class DimensionFailures
        {
            public static FailureDefinitionId DimensionReferencesInvalid { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a130001");
        }

        public static class GeneralFailures
        {
            public static FailureDefinitionId DuplicateValue { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a140001");
        }

        public static class InaccurateFailures
        {
            public static FailureDefinitionId InaccurateSketchLine { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a150001");
        }

        public static class OverlapFailures
        {
            public static FailureDefinitionId DuplicateRebar { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a160001");
        }

        public static class RebarFailures
        {
            public static FailureDefinitionId OutSideOfHost { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a170001");
        }

        public static class RebarSystemFailures
        {
            public static FailureDefinitionId AreaReinforcementOutSideOfHost { get; } = Id("0a5d1c01-6b1e-4c0a-9d41-7e2f3a180001");
        }

        internal static void Register()
        {
            void Add(FailureDefinitionId id, FailureSeverity severity, string text, params FailureResolutionType[] resolutions)
            {
                FailureDefinition d = FailureDefinition.CreateFailureDefinition(id, severity, text);
                foreach (FailureResolutionType r in resolutions) d.AddResolutionType(r, r.ToString(), null);
            }
            Add(AssemblyFailures.AssemblyDeleteTypeWarn, FailureSeverity.Warning, "The assembly type is deleted.");
            Add(AssemblyFailures.AssemblyDisassembleInstanceWarn, FailureSeverity.Warning, "The assembly instance is disassembled.");
            Add(AssemblyFailures.AssemblyInheritTypeWarn, FailureSeverity.Warning, "The assembly takes the type of an equal assembly.");
            Add(AssemblyFailures.AssemblyNewTypeWarn, FailureSeverity.Warning, "A new assembly type is made.");
            Add(AssemblyFailures.AssemblyRenameTypeWarn, FailureSeverity.Warning, "The assembly type is renamed.");
            Add(AssemblyFailures.IneligibleElementsInAssembly, FailureSeverity.Warning, "Some elements cannot be in an assembly.");
            Add(AssemblyFailures.NoElementsAddedtoNewAssembly, FailureSeverity.Warning, "No elements were added to the new assembly.");
            Add(AssemblyFailures.NoElementsLeftInExistingAssembly, FailureSeverity.Warning, "No elements are left in the assembly.");
            Add(AssemblyFailures.NoEligibleElementsInAssembly, FailureSeverity.Warning, "The assembly has no eligible elements.");
            Add(DPartFailures.DeletingDPartWillDeleteAllPartsWarning, FailureSeverity.Warning, "Deleting the part deletes all parts of its element.");
            Add(DimensionFailures.DimensionReferencesInvalid, FailureSeverity.Warning, "The references of the dimension are no longer valid.", FailureResolutionType.DeleteElements);
            Add(GeneralFailures.DuplicateValue, FailureSeverity.Warning, "Elements have duplicate values.");
            Add(InaccurateFailures.InaccurateSketchLine, FailureSeverity.Warning, "A line is slightly off axis.", FailureResolutionType.DeleteElements);
            Add(OverlapFailures.DuplicateRebar, FailureSeverity.Warning, "Rebar overlaps another rebar.", FailureResolutionType.DeleteElements);
            Add(RebarFailures.OutSideOfHost, FailureSeverity.Warning, "Rebar lies outside its host.", FailureResolutionType.DeleteElements);
            Add(RebarSystemFailures.AreaReinforcementOutSideOfHost, FailureSeverity.Warning, "Area reinforcement lies outside its host.", FailureResolutionType.DeleteElements);
        }
    }
}

namespace Autodesk.Revit.DB
{
    public class FailureMessage
    {
        public FailureMessage(FailureDefinitionId id) { FailureDefinitionId = id; }
        public FailureDefinitionId FailureDefinitionId { get; }
        internal ICollection<ElementId> FailingElements { get; private set; } = new List<ElementId>();
        internal ICollection<ElementId> AdditionalElements { get; private set; } = new List<ElementId>();
        public FailureMessage SetFailingElements(ICollection<ElementId> ids) { FailingElements = ids.ToList(); return this; }
    }

    public class FailureMessageKey
    {
        internal FailureMessageKey(int key) { Key = key; }
        internal int Key { get; }
    }

    /// <summary>A posted failure as a preprocessor sees it.</summary>
    public class FailureMessageAccessor
    {
        internal FailureMessageAccessor(FailureMessage message) { Message = message; }
        internal FailureMessage Message { get; }
        private FailureDefinition Definition => FailureDefinition.Registry.TryGetValue(Message.FailureDefinitionId.Guid, out FailureDefinition d) ? d : null;
        internal FailureResolutionType CurrentResolutionType { get; private set; } = FailureResolutionType.Invalid;

        public FailureDefinitionId GetFailureDefinitionId() => Message.FailureDefinitionId;
        public FailureSeverity GetSeverity() => Definition?.Severity ?? FailureSeverity.Warning;
        public string GetDescriptionText() => Definition?.Description ?? string.Empty;
        public ICollection<ElementId> GetFailingElementIds() => Message.FailingElements.ToList();
        public ICollection<ElementId> GetAdditionalElementIds() => Message.AdditionalElements.ToList();
        public bool HasResolutions() => Definition != null && Definition.ResolutionTypes.Count > 0;
        public bool HasResolutionOfType(FailureResolutionType type) => Definition != null && Definition.ResolutionTypes.Contains(type);
        internal FailureResolutionType GetCurrentResolutionType() => CurrentResolutionType != FailureResolutionType.Invalid || !HasResolutions() ? CurrentResolutionType : Definition.ResolutionTypes[0];
        public void SetCurrentResolutionType(FailureResolutionType type)
        {
            if (!HasResolutionOfType(type))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The failure has no resolution of this type.", "resolutionType");
            CurrentResolutionType = type;
        }
    }

    /// <summary>The failures posted in a transaction, as a preprocessor works on them.</summary>
    public class FailuresAccessor
    {
        internal readonly List<FailureMessageAccessor> Messages;
        private readonly string m_transactionName;

        internal FailuresAccessor(Document document, IEnumerable<FailureMessage> messages, string transactionName = null)
        {
            Document = document; m_transactionName = transactionName ?? string.Empty;
            Messages = messages.Select(m => new FailureMessageAccessor(m)).ToList();
        }

        internal Document Document { get; }
        public Document GetDocument() => Document;
        public string GetTransactionName() => m_transactionName;
        /// <summary>Whether the accessor can still be used (while its failures are being processed).</summary>
        public bool IsActive() => Document != null && Document.IsValidObject;
        /// <summary>
        /// Always true in this stub; Revit gives false when the failures come from a transaction
        /// being rolled back.
        /// </summary>
        public bool IsTransactionBeingCommitted() => true;
        /// <summary>Resolutions may change the document while the transaction is still open.</summary>
        public bool IsFailureResolutionPermitted() => Document.IsModifiable;
        public IList<FailureMessageAccessor> GetFailureMessages() => Messages.ToList();
        public IList<FailureMessageAccessor> GetFailureMessages(FailureSeverity severity) => Messages.Where(m => m.GetSeverity() == severity).ToList();
        public FailureSeverity GetSeverity() => Messages.Count == 0 ? FailureSeverity.None : Messages.Max(m => m.GetSeverity());

        public void DeleteWarning(FailureMessageAccessor failure)
        {
            if (failure.GetSeverity() != FailureSeverity.Warning)
                throw new Autodesk.Revit.Exceptions.ArgumentException("Only a warning can be deleted.", "failure");
            Messages.Remove(failure);
        }

        public void DeleteAllWarnings() => Messages.RemoveAll(m => m.GetSeverity() == FailureSeverity.Warning);

        /// <summary>Applies the failure's current resolution (deleting its failing elements for DeleteElements) and drops it.</summary>
        public void ResolveFailure(FailureMessageAccessor failure)
        {
            if (!failure.HasResolutions())
                throw new Autodesk.Revit.Exceptions.ArgumentException("The failure has no resolution.", "failure");
            // Only DeleteElements changes the document in this stub; any other resolution just
            // drops the failure, without the change Revit would make.
            if (failure.GetCurrentResolutionType() == FailureResolutionType.DeleteElements)
                Document.Delete(failure.GetFailingElementIds().Where(id => Document.GetElement(id) != null).ToList());
            Messages.Remove(failure);
        }
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }
        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor) { Preprocessor = preprocessor; return this; }
    }

    public partial class Document
    {
        /// <summary>The failures posted in the open transaction.</summary>
        internal readonly List<FailureMessage> PostedFailures = new List<FailureMessage>();
        /// <summary>The warnings left after the last commit (what the host would show).</summary>
        internal readonly List<FailureMessage> Warnings = new List<FailureMessage>();
        private int m_failureKey;

        public FailureMessageKey PostFailure(FailureMessage message)
        {
            CheckModifiable();
            if (!FailureDefinition.Registry.ContainsKey(message.FailureDefinitionId.Guid))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The failure definition is not registered.", "failure");
            PostedFailures.Add(message);
            return new FailureMessageKey(++m_failureKey);
        }

        /// <summary>
        /// Runs the failure processing of a committing transaction: the preprocessor, then the
        /// application's FailuresProcessing handlers; false when the transaction must roll back.
        /// </summary>
        internal bool ProcessFailures(FailureHandlingOptions options, string transactionName)
        {
            if (PostedFailures.Count == 0)
                return true;
            var accessor = new FailuresAccessor(this, PostedFailures, transactionName);
            PostedFailures.Clear();
            FailureProcessingResult result = options?.Preprocessor?.PreprocessFailures(accessor) ?? FailureProcessingResult.Continue;
            if (result == FailureProcessingResult.ProceedWithRollBack)
                return false;
            // ProceedWithCommit is treated like Continue here; Revit would regenerate and run
            // failure processing again.
            if (accessor.Messages.Count > 0)
                result = Application?.OnFailuresProcessing(accessor) ?? FailureProcessingResult.Continue;
            // Errors left unresolved always roll back in this stub; Revit can show them to the
            // user instead.
            if (result == FailureProcessingResult.ProceedWithRollBack || accessor.GetSeverity() >= FailureSeverity.Error)
                return false;
            Warnings.Clear();
            Warnings.AddRange(accessor.Messages.Select(m => m.Message));
            return true;
        }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public event EventHandler<Autodesk.Revit.DB.Events.FailuresProcessingEventArgs> FailuresProcessing;

        internal Autodesk.Revit.DB.FailureProcessingResult OnFailuresProcessing(Autodesk.Revit.DB.FailuresAccessor accessor)
        {
            var args = new Autodesk.Revit.DB.Events.FailuresProcessingEventArgs(accessor);
            FailuresProcessing?.Invoke(this, args);
            return args.GetProcessingResult();
        }
    }
}
