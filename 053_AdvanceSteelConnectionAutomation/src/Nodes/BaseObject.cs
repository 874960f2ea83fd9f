/*
 * Base for the connection nodes, letting them take part in Dynamo rendering through IGraphicItem.
 * Its Dispose and Tessellate do nothing, so a subclass that draws geometry or holds resources must
 * override them.
 */
using AdvanceSteel.Nodes;
using Autodesk.DesignScript.Interfaces;
using Autodesk.DesignScript.Runtime;

namespace AdvanceSteel.ConnectionAutomation.Nodes
{
    [IsVisibleInDynamoLibrary(false)]
    public class BaseObject : SteelDynObject, IGraphicItem
    {
        [IsVisibleInDynamoLibrary(false)]
        public override void Dispose()
        {
        }

        [IsVisibleInDynamoLibrary(false)]
        public virtual void Tessellate(IRenderPackage package, TessellationParameters parameters)
        {
        }
    }
}
