using System;
using System.Collections.Generic;
using System.Linq;
using Dynamo.Translation.Base;

namespace Dynamo.Proxy
{
    /// <summary>
    /// The property of an imported object that a condition tests.
    /// </summary>
    public enum PropertyName
    {
        None,
        Name,
        Type,
        LayerId,
        Material,
        Color,
        MarkElevation
    }

    /// <summary>
    /// One object read from a CAD exchange file: its id, name, whether it is only a definition that
    /// instances place, and its properties, each with a set of values.
    /// </summary>
    public abstract class ImportedObject
    {
        private readonly Dictionary<PropertyName, ISet<string>> properties = new Dictionary<PropertyName, ISet<string>>();

        protected ImportedObject(string id, string name, bool isDefinition)
        {
            Id = id;
            Name = name;
            IsDefinition = isDefinition;
            SetProperty(PropertyName.Name, name);
            SetProperty(PropertyName.Type, GetType().Name);
        }

        public string Id { get; }
        public string Name { get; }
        public bool IsDefinition { get; }

        /// <summary>
        /// The file the object was read from; instances find their child through it.
        /// </summary>
        internal FileLoader Loader { get; set; }

        internal void SetProperty(PropertyName name, params string[] values)
        {
            if (!properties.TryGetValue(name, out ISet<string> set))
            {
                properties[name] = set = new HashSet<string>();
            }
            set.UnionWith(values.Where(v => v != null));
        }

        /// <summary>
        /// A copy of the properties: callers may change the sets they get.
        /// </summary>
        public IDictionary<PropertyName, ISet<string>> GetProperties()
        {
            return properties.ToDictionary(p => p.Key, p => (ISet<string>)new HashSet<string>(p.Value));
        }

        public IEnumerable<string> GetPropertyValues(PropertyName name)
        {
            return properties.TryGetValue(name, out ISet<string> values) ? values.ToList() : Enumerable.Empty<string>();
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Name) ? Id : Name;
        }
    }

    /// <summary>
    /// A layer: the ids of the objects on it.
    /// </summary>
    public class Layer : ImportedObject
    {
        public Layer(string id, string name, IEnumerable<string> itemIds) : base(id, name, false)
        {
            ItemIds = itemIds?.ToList() ?? new List<string>();
        }

        public IEnumerable<string> ItemIds { get; }
    }

    /// <summary>
    /// A body with its triangle mesh.
    /// </summary>
    public class Part : ImportedObject
    {
        public Part(string id, string name, bool isDefinition, IEnumerable<double[]> vertices, IEnumerable<int[]> triangles)
            : base(id, name, isDefinition)
        {
            Vertices = vertices?.ToList() ?? new List<double[]>();
            Triangles = triangles?.ToList() ?? new List<int[]>();
        }

        public IList<double[]> Vertices { get; }
        public IList<int[]> Triangles { get; }
    }

    /// <summary>
    /// A group of objects, by their ids.
    /// </summary>
    public class Assembly : ImportedObject
    {
        public Assembly(string id, string name, bool isDefinition, IEnumerable<string> itemIds) : base(id, name, isDefinition)
        {
            ItemIds = itemIds?.ToList() ?? new List<string>();
        }

        public IEnumerable<string> ItemIds { get; }
    }

    /// <summary>
    /// A placement of a definition (its child) moved by a translation.
    /// </summary>
    public class Instance : ImportedObject
    {
        public Instance(string id, string name, string childId, double[] translation) : base(id, name, false)
        {
            ChildId = childId;
            Translation = translation ?? new double[3];
        }

        public string ChildId { get; }
        public double[] Translation { get; }
    }

    /// <summary>
    /// A colour and material that objects refer to.
    /// </summary>
    public class RenderStyle : ImportedObject
    {
        public RenderStyle(string id, string name) : base(id, name, false)
        {
        }
    }
}
