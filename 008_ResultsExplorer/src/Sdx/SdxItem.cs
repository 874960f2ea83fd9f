using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace ResultsExplorer.Sdx
{
    /// <summary>
    /// A node of the result model: its parent and the name it is written under.
    /// </summary>
    public class SdxItem
    {
        protected SdxItem(SdxItem parent, string nodeName)
        {
            Parent = parent;
            NodeName = nodeName;
        }

        public SdxItem Parent { get; private set; }

        public string NodeName { get; private set; }
    }

    /// <summary>
    /// A node of the result model that can say whether its content is valid.
    /// </summary>
    public abstract class SdxMultiFormatItem : SdxItem
    {
        protected SdxMultiFormatItem(SdxItem parent, string nodeName)
            : base(parent, nodeName)
        {
        }

        public virtual bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// The member a lambda such as p => p.IdRevit picks.
        /// </summary>
        protected static MemberInfo GetMemberInfo<T, V>(Expression<Func<T, V>> member)
        {
            return ((MemberExpression)member.Body).Member;
        }
    }

    /// <summary>
    /// A list node of the result model; tells when its content changes.
    /// </summary>
    public class SdxList<T> : List<T>
    {
        public SdxList(SdxItem parent, string nodeName)
        {
            Parent = parent;
            NodeName = nodeName;
        }

        public SdxItem Parent { get; private set; }

        public string NodeName { get; private set; }

        public event Action ListChanged;

        public new void Add(T item)
        {
            base.Add(item);
            ListChanged?.Invoke();
        }

        public new void AddRange(IEnumerable<T> items)
        {
            base.AddRange(items);
            ListChanged?.Invoke();
        }

        public new bool Remove(T item)
        {
            bool removed = base.Remove(item);
            if (removed)
                ListChanged?.Invoke();
            return removed;
        }

        public new void Clear()
        {
            base.Clear();
            ListChanged?.Invoke();
        }
    }

    /// <summary>
    /// A dictionary node of the result model, its items keyed by the member named KeyName.
    /// </summary>
    public class SdxDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SdxDictionary(SdxItem parent, string nodeName, string keyName)
        {
            Parent = parent;
            NodeName = nodeName;
            KeyName = keyName;
        }

        public SdxItem Parent { get; private set; }

        public string NodeName { get; private set; }

        public string KeyName { get; private set; }

        /// <summary>
        /// Adds an item under the value of its member named KeyName.
        /// </summary>
        public void Add(TValue item)
        {
            object key = typeof(TValue).GetProperty(KeyName)?.GetValue(item) ?? typeof(TValue).GetField(KeyName)?.GetValue(item);
            Add((TKey)key, item);
        }
    }
}
