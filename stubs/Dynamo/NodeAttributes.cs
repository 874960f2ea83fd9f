// Stand-in for the visual-programming library's node attributes (Dynamo.Graph.Nodes): the name,
// description, ports, search tags and category that a node class declares. The node library reads
// them when it registers a node class; NodeModel.RegisterAllPorts makes the ports from them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Dynamo.Graph.Nodes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class NodeNameAttribute : Attribute
    {
        public NodeNameAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class AlsoKnownAsAttribute : Attribute
    {
        public AlsoKnownAsAttribute(params string[] values) { Values = values; }
        public string[] Values { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class NodeDescriptionAttribute : Attribute
    {
        public NodeDescriptionAttribute(string description) { ElementDescription = description; }

        /// <summary>The description is the resource of that name in the given resource class.</summary>
        public NodeDescriptionAttribute(string descriptionResourceId, Type resourceType)
        {
            ElementDescription = ResourceText.Of(resourceType, descriptionResourceId);
        }

        public string ElementDescription { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class NodeSearchTagsAttribute : Attribute
    {
        public NodeSearchTagsAttribute(params string[] tags) { Tags = tags.ToList(); }
        public List<string> Tags { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class NodeCategoryAttribute : Attribute
    {
        public NodeCategoryAttribute(string category) { ElementCategory = category; }
        public string ElementCategory { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = false)]
    public class IsDesignScriptCompatibleAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class InPortNamesAttribute : Attribute
    {
        public InPortNamesAttribute(params string[] names) { PortNames = names; }
        public IEnumerable<string> PortNames { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class OutPortNamesAttribute : Attribute
    {
        public OutPortNamesAttribute(params string[] names) { PortNames = names; }
        public IEnumerable<string> PortNames { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class InPortTypesAttribute : Attribute
    {
        public InPortTypesAttribute(params string[] types) { PortTypes = types; }
        public IEnumerable<string> PortTypes { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class OutPortTypesAttribute : Attribute
    {
        public OutPortTypesAttribute(params string[] types) { PortTypes = types; }
        public IEnumerable<string> PortTypes { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class InPortDescriptionsAttribute : Attribute
    {
        public InPortDescriptionsAttribute(params string[] descriptions) { PortDescriptions = descriptions; }

        /// <summary>The descriptions are the resources of those names in the given resource class.</summary>
        public InPortDescriptionsAttribute(Type resourceType, params string[] resourceNames)
        {
            PortDescriptions = resourceNames.Select(n => ResourceText.Of(resourceType, n)).ToArray();
        }

        public IEnumerable<string> PortDescriptions { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class OutPortDescriptionsAttribute : Attribute
    {
        public OutPortDescriptionsAttribute(params string[] descriptions) { PortDescriptions = descriptions; }

        public OutPortDescriptionsAttribute(Type resourceType, params string[] resourceNames)
        {
            PortDescriptions = resourceNames.Select(n => ResourceText.Of(resourceType, n)).ToArray();
        }

        public IEnumerable<string> PortDescriptions { get; }
    }

    /// <summary>Reads a string resource through the static property of a typed resource class.</summary>
    internal static class ResourceText
    {
        internal static string Of(Type resourceType, string name) =>
            resourceType?.GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null) as string ?? name;
    }
}
