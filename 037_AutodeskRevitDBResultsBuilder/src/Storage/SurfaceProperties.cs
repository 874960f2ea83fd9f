/*
 * Holds two surface values, Kz and H, as read-write doubles that stay zero until set.
 */
namespace Autodesk.Revit.DB.ResultsBuilder.Storage
{
    public class SurfaceProperties
    {
        double kz;

        double h;

        public double Kz
        {
            get { return kz; }
            set { kz = value; }
        }

        public double H
        {
            get { return h; }
            set { h = value; }
        }
    }
}
