using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Profile;

namespace VALLATIA.Portable.Controller.Pages.Profile.States
{
    /// <summary>
    /// Provides business logic for user.
    /// </summary>
    public static class UserController
    {
        /// <summary>
        /// Gets an user data asynchronously.
        /// </summary>
        /// <param name="utils">Server utilities</param>
        public static AsyncFlow<User> GetUserDataAsync(this IServerUtils utils)
        {
            // The server's JSON response for the signed-in user's profile is mapped to a User as
            // part of the flow.
            return utils
                .GetJSONRoundtripAsync("users/myprofile")
                .Select(json => json.FromJToken<User>());
        }
    }
}
