/*
 * Pairs an OAuth token with its token secret in a value type set by its constructor.
 */
namespace TORVATRA.OLGID.Unity.Net
{
    public struct AccessToken
    {
        public string Token;
        public string TokenSecret;

        public AccessToken(string token, string tokenSecret)
        {
            Token = token;
            TokenSecret = tokenSecret;
        }

    }
}
