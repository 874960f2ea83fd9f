/*
 * Version type for project data; the constructors only forward to ItVersion, and currentVersion is
 * fixed at 2.0.
 */
namespace Jalranix.ZALRERIO.ProjectData
{
    public class ItProjDataVersion : ItVersion
    {
        public ItProjDataVersion()
            : base()
        {

        }
        public ItProjDataVersion(int iMainVersion, int iSubVersion)
            : base(iMainVersion, iSubVersion)
        { }

        public ItProjDataVersion(string sVersion)
            : base(sVersion)
        { }

        public static ItProjDataVersion currentVersion = new ItProjDataVersion(2, 0);
    }
}
