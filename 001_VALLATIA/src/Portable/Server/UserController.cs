using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using Newtonsoft.Json.Linq;
using System.Threading;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Interfaces;
using VALLATIA.Portable.Services;

namespace VALLATIA.Portable.Server
{
    public static class UserController
    {
        public static AsyncFlow<User> GetUserDataAsync(IApplication application)
        {
            // The stored token feeds the string overload, and only the resulting user is kept.
            return application.Persistence.RetrieveToken().LiftFlow()
                .SelectMany((string token) => GetUserDataAsync(token), (token, user) => user);
        }

        public static AsyncFlow<User> GetUserDataAsync(string token)
        {
            // A null, empty or whitespace-only token short-circuits to TokenInvalidOrExpired
            // without any request, so callers see an expired session rather than an
            // unauthenticated call.
            if (string.IsNullOrWhiteSpace(token))
                return ErrorCode.TokenInvalidOrExpired;

            return "users/myprofile".GetJSONRoundtripAsync(CancellationToken.None, token)
                .Select(json => json.FromJToken<User>());
        }
    }
}
