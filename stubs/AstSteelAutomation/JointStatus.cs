// Stand-in for the steel engine's automation COM library (AstSTEELAUTOMATIONLib): the status a
// design module returns, its rule pages and property-sheet data, and the design-module interfaces.
// The modules name each status under several names; each name is an alias of one of the values.
using System.Collections.Generic;

namespace AstSTEELAUTOMATIONLib
{
    public enum eJointStatus
    {
        // checked and accepted
        kJointStatusAccepted = 0, eJoint_CheckOk = 0, OK = 0, eJointStatus_ObjectCheckedOk = 0, eJntStatus_OK = 0, kJoint_Intact = 0,
        eConnectionOk = 0, PASSED = 0, eJointStatus_Completed = 0, eJointStatus_Checked = 0, JS_Ok = 0, kDesigned = 0, STATUS_OK = 0,
        kCheckPassed = 0, STATUS_SAFE = 0, eOK = 0, eJntStatusSucceeded = 0,
        // checked and rejected
        kJointStatusRejected = 1, eJointHasErrors = 1, kJointStatus_ArgumentError = 1, NOT_OK = 1, eJointStatus_Failed = 1,
        eJointStatus_ObjectCheckedNotOk = 1, eJointStatus_CheckFailed = 1, eJntStatus_NotOK = 1, ERRORED = 1, eConnectionRejected = 1,
        kFailed = 1, kCheckError = 1, eJointErrors = 1, eJntStatusFailed = 1, JS_Warning = 1,
        kJointStatusAutoRejected = 2,
        // not checked / not available
        kJointStatusNone = 4, eJointNA = 4, eJointStatus_None = 4, NOT_AVAILABLE = 4, NO_STATUS = 4, kNoData = 4, STATUS_NOT_DONE = 4,
        kJointStatus_NoInputError = 4, kNoModified = 4, eJointStatus_OutOfDate = 4, eJointNotImplementedFunctionality = 4, JS_Problem = 4,
    }

    /// <summary>A page a design module hands to the joint's property sheet.</summary>
    public class RulePage
    {
        public int title;
        public long hWnd;
    }

    public interface IRulePageArray
    {
        void Add(RulePage page);
    }

    public class RulePageArray : IRulePageArray
    {
        public readonly List<RulePage> Pages = new List<RulePage>();
        public void Add(RulePage page) => Pages.Add(page);
    }

    public class PropertySheetData
    {
        public int SheetPrompt;
    }

    public interface INodeStressAppAutoConnection
    {
        void ShowAutoConnectionSituationPages(bool bReadOnly);
    }

    public interface INodeStressAppModuleExtension
    {
    }
}
