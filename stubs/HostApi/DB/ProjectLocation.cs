// Stand-in for the host API's project location: the document's active ProjectLocation with its
// ProjectPosition (east-west, north-south, elevation, angle of the project base point against the
// survey point), whose total transform maps shared (survey) coordinates into the model's; the
// survey BasePoint; and Application.Create.NewProjectPosition.
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ProjectPosition : APIObject
    {
        public ProjectPosition(double eastWest, double northSouth, double elevation, double angle)
        {
            EastWest = eastWest; NorthSouth = northSouth; Elevation = elevation; Angle = angle;
        }

        public double EastWest { get; set; }
        public double NorthSouth { get; set; }
        public double Elevation { get; set; }
        public double Angle { get; set; }
    }

    public class ProjectLocation : Element
    {
        private ProjectPosition m_position = new ProjectPosition(0, 0, 0, 0);

        public ProjectPosition GetProjectPosition(XYZ point) => new ProjectPosition(m_position.EastWest, m_position.NorthSouth, m_position.Elevation, m_position.Angle);

        public void SetProjectPosition(XYZ point, ProjectPosition position)
        {
            Document?.CheckModifiable();
            m_position = new ProjectPosition(position.EastWest, position.NorthSouth, position.Elevation, position.Angle);
            Document?.NoteModified(Id);
        }

        /// <summary>From shared coordinates to the model's: the shared point of the project base point
        /// lands on the model origin, turned by the angle.</summary>
        public Transform GetTotalTransform()
        {
            Transform shared = Transform.CreateRotation(XYZ.BasisZ, m_position.Angle);
            shared.Origin = new XYZ(m_position.EastWest, m_position.NorthSouth, m_position.Elevation);
            return shared.Inverse;
        }

        /// <summary>The location's transform; the stand-in's locations have no parent, so the total one.</summary>
        public Transform GetTransform() => GetTotalTransform();

        /// <summary>Sets the position as the model file gives it: [east-west, north-south, elevation, angle].</summary>
        internal double[] Position
        {
            get => new[] { m_position.EastWest, m_position.NorthSouth, m_position.Elevation, m_position.Angle };
            set => m_position = new ProjectPosition(value[0], value[1], value[2], value.Length > 3 ? value[3] : 0);
        }
    }

    public class BasePoint : Element
    {
        public bool IsShared { get; internal set; }
        public bool Clipped { get; set; }

        public static BasePoint GetSurveyPoint(Document document)
        {
            BasePoint survey = document.Elements.OfType<BasePoint>().FirstOrDefault(b => b.IsShared);
            if (survey == null)
            {
                bool modifiable = document.IsModifiable;
                survey = document.AddElement(new BasePoint { IsShared = true, Name = "Survey Point" });
                if (!modifiable)
                    document.RunLog.Added.Remove(survey.Id);
            }
            return survey;
        }
    }

    public partial class Document
    {
        private ProjectLocation m_activeProjectLocation;

        /// <summary>The model's project location, or a new one at the survey point when it has none.</summary>
        public ProjectLocation ActiveProjectLocation
        {
            get
            {
                if (m_activeProjectLocation == null || m_activeProjectLocation.Document != this)
                    m_activeProjectLocation = Elements.OfType<ProjectLocation>().FirstOrDefault();
                if (m_activeProjectLocation == null)
                {
                    m_activeProjectLocation = AddElement(new ProjectLocation { Name = "Internal" });
                    RunLog.Added.Remove(m_activeProjectLocation.Id);
                    TransactionLog?.Added.Remove(m_activeProjectLocation.Id);
                }
                return m_activeProjectLocation;
            }
            set => m_activeProjectLocation = value;
        }
    }
}

namespace Autodesk.Revit.Creation
{
    public partial class Application
    {
        internal Application() { }

        public Autodesk.Revit.DB.Options NewGeometryOptions() => new Autodesk.Revit.DB.Options();

        public Autodesk.Revit.DB.ProjectPosition NewProjectPosition(double eastWest, double northSouth, double elevation, double angle) =>
            new Autodesk.Revit.DB.ProjectPosition(eastWest, northSouth, elevation, angle);
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class Application
    {
        public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();
    }
}
