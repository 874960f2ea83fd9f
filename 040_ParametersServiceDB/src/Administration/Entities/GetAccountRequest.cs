using Autodesk.Http;

namespace ParametersServiceDB.Administration.Entities
{
	/// <summary>
	///     Used to pass needed values for GetAccount call
	/// </summary>
	public class GetAccountRequest : RestRequest
    {
        public string AccountId { get; set; }

        public string Region { get; set; }
    }
}
