/*
 * Plain holders for Twitter token responses: a request token with its secret, and an access token
 * with its secret plus user ID and screen name.
 */
using UnityEngine;

namespace Twitter
{
    public class RequestTokenResponse
    {
        public string Token { get; set; }
        public string TokenSecret { get; set; }
    }

    public class AccessTokenResponse
    {
        public string Token { get; set; }
        public string TokenSecret { get; set; }
        public string UserId { get; set; }
        public string ScreenName { get; set; }
    }
}
