/*
 * Plain managed pair of a descriptor index and a zone identifier, with no native pointer behind
 * it.
 */
namespace Autodesk.AdvanceSteel.AutoConnection
{
    public class ZoneResult
    {
        protected int m_nDescIdx;
        protected eZoneId m_nZoneId;

        public enum eZoneId { kUnknown = -1, kStart = 0, kEnd = 1, kLine = 2, kPolyline = 3 }

        public ZoneResult(int nDescIdx, eZoneId nZoneId)
        {
            m_nDescIdx = nDescIdx;
            m_nZoneId = nZoneId;
        }

        public ZoneResult()
        {
            // -1 and kUnknown mark a result that refers to no descriptor or zone yet.
            m_nDescIdx = -1;
            m_nZoneId = eZoneId.kUnknown;
        }

        public int DescIndex { get => m_nDescIdx; set => m_nDescIdx = value; }

        public eZoneId ZoneId { get => m_nZoneId; set => m_nZoneId = value; }
    }
}
