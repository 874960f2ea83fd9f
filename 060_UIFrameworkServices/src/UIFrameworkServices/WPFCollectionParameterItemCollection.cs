/*
 * Observable collection of parameter items whose CollectionChanged events can be muted during bulk
 * edits. The private BulkCollectionModifyScope turns notifications off when created and, on
 * Dispose, turns them back on and raises Count, indexer and Reset notifications so listeners
 * refresh once. When items carry nested parameters, clearing disposes each item and
 * severConnections passes the request to each one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace UIFrameworkServices;

public class WPFCollectionParameterItemCollection : System.Collections.ObjectModel.ObservableCollection<WPFCollectionParameterItem>
{
    private class BulkCollectionModifyScope : IDisposable
    {
        private WPFCollectionParameterItemCollection m_pCollection;

        private const string CountPropertyName = "Count";

        private const string ItemPropertyName = "Item[]";

        public BulkCollectionModifyScope(WPFCollectionParameterItemCollection pCollection)
        {
            m_pCollection = pCollection;
            // Scopes do not count nesting: the first one disposed turns notifications back on.
            m_pCollection.m_bSendNotifications = false;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                releaseUnmanagedResources();
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        private void releaseUnmanagedResources()
        {
            // The flag must be set before raising the Reset event, because OnCollectionChanged
            // drops events while it is false.
            m_pCollection.m_bSendNotifications = true;
            m_pCollection.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            m_pCollection.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            m_pCollection.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    private bool m_bHasNestedParameters;

    private bool m_bSendNotifications;

    public void severConnections()
    {
        if (!m_bHasNestedParameters)
        {
            return;
        }

        using IEnumerator<WPFCollectionParameterItem> enumerator = GetEnumerator();
        while (enumerator.MoveNext())
        {
            WPFCollectionParameterItem wPFCollectionParameterItem = enumerator.Current;
            wPFCollectionParameterItem.severNestedConnections();
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool hasNestedParameters()
    {
        return m_bHasNestedParameters;
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        // Only CollectionChanged is gated; property-change notifications from the base class still
        // pass through.
        if (m_bSendNotifications)
        {
            base.OnCollectionChanged(e);
        }
    }

    protected override void ClearItems()
    {
        // Items are disposed before the base clear removes them, releasing their nested lookups;
        // null entries are skipped.
        if (m_bHasNestedParameters)
        {
            using IEnumerator<WPFCollectionParameterItem> enumerator = GetEnumerator();
            while (enumerator.MoveNext())
            {
                enumerator.Current?.Dispose();
            }
        }

        base.ClearItems();
    }

    public WPFCollectionParameterItemCollection()
    {
        // Starts with notifications on and no nested parameters.
        m_bHasNestedParameters = false;
        m_bSendNotifications = true;
    }
}
