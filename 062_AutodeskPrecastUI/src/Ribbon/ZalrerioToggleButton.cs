using Bitmap = System.Drawing.Bitmap;

namespace Autodesk.Precast.UI.Ribbon
{
}
