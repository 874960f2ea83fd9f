/*
 * Holds the user and product info providers that derived model services pass to the metadata
 * accessor when building service session tokens.
 */
using Autodesk.Revit.CloudWorksharing.Shared;

namespace Autodesk.Revit.CloudWorksharing.ModelData
{
    public class ModelServiceBase
    {
        protected readonly IUserInfoProvider _userInfoProvider;
        protected readonly IProductInfoProvider _productInfoProvider;

        public ModelServiceBase(IUserInfoProvider userInfoProvider,
                                IProductInfoProvider productInfoProvider)
        {
            _userInfoProvider = userInfoProvider;
            _productInfoProvider = productInfoProvider;
        }
    }
}
