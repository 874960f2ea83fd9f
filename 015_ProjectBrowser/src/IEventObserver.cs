/*
 * Declares an observer, identified by a Guid, that receives untyped event arguments.
 */
using System;
using Autodesk.UI.Windows.WebOnDesktop.Controls;

namespace ProjectBrowser
{
    public interface IEventObserver
    {
        System.Guid Id { get; }

        void HandleEvent(params object[] parameters);
    }
}
