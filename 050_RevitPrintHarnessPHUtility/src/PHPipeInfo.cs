/*
 * Exposes a per-user named-pipe path, a buffer size and six fixed GUID-form marker strings through
 * read-only static properties; the struct holds no instance data.
 */
using System;

namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// This constant is used to keep common part between pipe client and pipe server
    /// </summary>
    public struct PHPipeInfo
    {
        /// <summary>
        /// \\.\pipe\ is the local-machine named-pipe namespace; PHPipeName appends an underscore
        /// and the user name, so each Windows user gets a separate pipe.
        /// </summary>
        private const string m_PHPipeName = @"\\.\pipe\RevitPrintHarness";
        /// <summary>
        /// Buffer size in bytes, 8192 (8 KB).
        /// </summary>
        private const uint m_pipeBufferSize = 8192;

        /// <summary>
        /// Each marker is returned as-is by its property below, so changing a value here changes it
        /// for every user of this struct.
        /// </summary>
        private const string m_emptyStringID = "FEF5E3E7-43AE-4f8b-AF64-93FE55342CE1";
        private const string m_separatorID = "CE72666C-A890-4e6c-9A9C-14FB17171FA8";
        private const string m_okStringID = "BAA3C129-5EF7-4e2a-9A57-26B6D04545CF";
        private const string m_noWaitMsgBackID = "E6ED1C32-9976-4546-998B-CDA958D7E8AB";
        private const string m_retryMessage = "0090A99E-DF91-4696-99A6-8CAB3A37B5C5";
        private const string m_invalidViewId = "1E7E6919-7A2A-401d-90AB-C334F153DC98";

        public static string PHPipeName
        {
            get
            {
                // Rebuilt on each read; e.g. for user name u the path is
                // \\.\pipe\RevitPrintHarness_u.
                return m_PHPipeName + "_" + Environment.UserName;
            }
        }
        public static uint PipeBufferSize
        {
            get
            {
                return m_pipeBufferSize;
            }
        }
        public static string EmptyStringGUID
        {
            get
            {
                return m_emptyStringID;
            }
        }
        public static string SeparatorGUID
        {
            get
            {
                return m_separatorID;
            }
        }
        public static string OkStringGUID
        {
            get
            {
                return m_okStringID;
            }
        }
        public static string NoWaitMsgBackID
        {
            get
            {
                return m_noWaitMsgBackID;
            }
        }
        public static string RetryMessage
        {
            get
            {
                return m_retryMessage;
            }
        }
        public static string InvalidViewId
        {
            get
            {
                return m_invalidViewId;
            }
        }
    }
}
