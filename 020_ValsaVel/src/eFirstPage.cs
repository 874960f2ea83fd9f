/*
 * Page values are powers of two, so they can be combined; 0xff sets all eight low bits.
 */
namespace ValsaVel
{
    public enum eFirstPage
    {
        kNull = 0,
        kAllPages = 0xff,
        kAnglePage = 1,
        kAreaPage = 2,
        kLengthPage = 8,
        kWeightPage = 4,
        kWeightPerDistancePage = 0x10
    }
}
