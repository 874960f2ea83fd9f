// Stand-in for the steel engine's bitmap index database (Autodesk.AdvanceSteel.DotNetRoots.
// DatabaseAccess.AstorBitmaps): a table of image ids with the resource library and the bitmap
// name each one lives under, held in memory.
using System.Data;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public class AstorBitmaps
    {
        private static AstorBitmaps m_instance;
        private readonly DataTable m_index;

        private AstorBitmaps()
        {
            m_index = new DataTable("BitmapIndex");
            m_index.Columns.Add("Key", typeof(int));
            m_index.Columns.Add("TableorFileName", typeof(string));
            m_index.Columns.Add("BitmapId", typeof(string));
        }

        public static AstorBitmaps Instance => m_instance ?? (m_instance = new AstorBitmaps());

        public DataTable getBitmapIndexTable() => m_index;
    }
}
