// Stand-in for the cloud management client's entities (Autodesk.Management.Client.Entities):
// projects with their product version and external services, and the user requests.
using System;
using System.Collections.Generic;
using Autodesk.Http;

namespace Autodesk.Management.Client.Entities.Projects
{
    public enum ProjectVersion
    {
        Version2015 = 2015, Version2016, Version2017, Version2018, Version2019, Version2020, Version2021, Version2022,
        Version2023, Version2024, Version2025, Version2026, Version2027, Version2028, Version2029, Version2030,
    }

    public class Project
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public ProjectVersion Version { get; set; }
        public List<ExternalService> ExternalServices { get; set; }
    }

    public class ExternalService
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Dictionary<string, object> Data { get; set; }
    }

    public class GetAllProjectsRequest : RestRequest { }
    public class GetAllProjectsResponse : RestResponse { public List<Project> Projects { get; set; } }
    public class GetProjectRequest : RestRequest { public Guid Id { get; set; } }
    public class GetProjectResponse : RestResponse { public Project Project { get; set; } }
    public class CreateProjectRequest : RestRequest { public Project Project { get; set; } }
    public class CreateProjectResponse : RestResponse { public Project Project { get; set; } }
}

namespace Autodesk.Management.Client.Entities.Users
{
    public class GetUserRequest : RestRequest { public string Id { get; set; } }

    public class GetUserResponse : RestResponse
    {
        public bool IsAuthorized { get; set; }
        public bool IsAuthorizedWithSingleUserCloudModels { get; set; }
    }
}
