/*
 * Routes native parameter-change events to managed subscribers. A single dispatcher instance is
 * created in the static constructor, and the static notifyParameterEvent forwards each native
 * event pointer to its virtual NotifyParameterEvent. That method reads the change type and raises
 * at most one of two delegate chains, ParameterItemsChanged or ParameterChanged, building fresh
 * event args from the native event only when that chain has subscribers.
 */
using System;
using Native.Layouts;

namespace UIFrameworkServices;

public class ParametersProviderParameterChangedNETEvent
{
    public delegate void ParameterChangedEventHandler(ProviderParameterChangedEventArgs args);

    private static ParametersProviderParameterChangedNETEvent m_dispatcher;

    private ParameterChangedEventHandler m_parameterChanged;

    private ParameterChangedEventHandler m_parameterItemsChanged;

    public static ParametersProviderParameterChangedNETEvent Dispatcher => m_dispatcher;

    static ParametersProviderParameterChangedNETEvent()
    {
        m_dispatcher = new ParametersProviderParameterChangedNETEvent();
    }

    public ParametersProviderParameterChangedNETEvent()
    {
    }

    /// <summary>
    /// Only the ParameterItemsChanged type goes to the items chain; every other type goes to
    /// ParameterChanged, and nothing is raised when the chosen chain is empty.
    /// </summary>
    public virtual unsafe void NotifyParameterEvent(ParametersProviderParameterChangedEvent* @event)
    {
        if (Module1.cqa(@event) == ParametersProviderParameterChangedEvent.ParametersProviderParameterChangeType.ParameterItemsChanged)
        {
            if (m_parameterItemsChanged != null)
            {
                // The chain is copied to a local before the call, so the invoked delegate is the
                // one that passed the null check.
                ParameterChangedEventHandler parameterItemsChanged = m_parameterItemsChanged;
                ProviderParameterChangedEventArgs args = new ProviderParameterChangedEventArgs(@event);
                parameterItemsChanged(args);
            }
        }
        else if (m_parameterChanged != null)
        {
            ParameterChangedEventHandler parameterChanged = m_parameterChanged;
            ProviderParameterChangedEventArgs args = new ProviderParameterChangedEventArgs(@event);
            parameterChanged(args);
        }

        GC.KeepAlive(this);
    }

    /// <summary>
    /// Static entry point: always uses the shared dispatcher, never an instance built with the
    /// public constructor.
    /// </summary>
    public static unsafe void notifyParameterEvent(ParametersProviderParameterChangedEvent* @event)
    {
        m_dispatcher.NotifyParameterEvent(@event);
    }

    public virtual event ParameterChangedEventHandler ParameterChanged
    {
        add
        {
            m_parameterChanged = (ParameterChangedEventHandler)Delegate.Combine(m_parameterChanged, value);
            GC.KeepAlive(this);
        }
        remove
        {
            m_parameterChanged = (ParameterChangedEventHandler)Delegate.Remove(m_parameterChanged, value);
            GC.KeepAlive(this);
        }
    }

    public virtual event ParameterChangedEventHandler ParameterItemsChanged
    {
        add
        {
            m_parameterItemsChanged = (ParameterChangedEventHandler)Delegate.Combine(m_parameterItemsChanged, value);
            GC.KeepAlive(this);
        }
        remove
        {
            m_parameterItemsChanged = (ParameterChangedEventHandler)Delegate.Remove(m_parameterItemsChanged, value);
            GC.KeepAlive(this);
        }
    }
}
