namespace ASControls.Source
{
    /// <summary>A token of the editor's menu: the text inserted and the name shown.</summary>
    public class TokenInfo
    {
        public string _token;
        public string _runName;

        public TokenInfo(string strToken, string strTokenRunName)
        {
            this._token = strToken;
            this._runName = strTokenRunName;
        }
    }
}
