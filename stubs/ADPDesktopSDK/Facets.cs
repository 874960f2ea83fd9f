// Stand-in for the usage-analytics desktop SDK (Autodesk.ADPDesktopSDK.Facets): a data point
// (Core) with its scope, type and facets; a Component facet carries named attributes. Nothing is
// sent anywhere: the host's Application keeps what add-ins hand it.
using System;
using System.Collections.Generic;

namespace Autodesk.ADPDesktopSDK.Facets
{
    public class Core
    {
        [Flags]
        public enum ScopeEnum { NONE = 0, ADP = 1, ADS = 2, ADN = 4, Product = 8, AR = 16, EM = 32, ST = 64, MEEE = 128 }

        public enum TypeEnum { INFORMATION, WARNING, ERROR, Component, FEATURE_USAGE }

        public Core() { }

        /// <summary>A data point of the given session (null: the current one).</summary>
        public Core(object session) { }

        private readonly Dictionary<Type, object> m_facets = new Dictionary<Type, object>();

        public ScopeEnum Scope { get; set; }
        public TypeEnum Type { get; set; }

        /// <summary>The facet of the given kind of this data point, made on first use.</summary>
        public T Facet<T>() where T : new()
        {
            if (!m_facets.TryGetValue(typeof(T), out object facet))
                m_facets[typeof(T)] = facet = new T();
            return (T)facet;
        }
    }

    public class Component
    {
        public string ComponentName { get; set; }
        public string ComponentType { get; set; }
        public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();

        public void SetComponentAttribute(string key, string value) => Attributes[key] = value;
    }
}
