// Stand-in for the host's cloud-collaboration types (Autodesk.Revit.DB.Collaborate): the project,
// model and external service records the management layer hands on.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB.Collaborate
{
    public class IProject
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public int Version { get; set; }
        public List<IExternalService> ExternalServices { get; set; }
    }

    public class IExternalService
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Dictionary<string, object> Data { get; set; }
    }

    public class IModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string LogicalPath { get; set; }
    }
}
