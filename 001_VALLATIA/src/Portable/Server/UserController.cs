using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using Newtonsoft.Json.Linq;
using System.Threading;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VALLATIA.Portable.Model.Tool;

namespace VALLATIA.Portable.Server
{
    public static class UserController
    {
        public static AsyncFlow<User> GetUserDataAsync(this IServerUtils utils)
        {
            // The stored token goes with the request, and only the resulting user is kept.
            return utils.GetJSONRoundtripAsync("users/myprofile")
                .Select(json => json.FromJToken<User>());
        }

        /// <summary>
        /// Checks a user before it is saved or registered, stopping at the first failure: a
        /// mandatory field left blank (or the privacy policy not accepted, or the passwords not
        /// matching) gives a DataError naming the fields; a model list that cannot be fetched a
        /// ModelListFetchError; the Branolio tools that are not right (see
        /// <see cref="BranolioTool.IsOkAsync" />) a ProductsError.
        /// </summary>
        public static async Task<UserCheckResult> CheckUserAsync(this IUser user, IServerUtils utils)
        {
            var missing = new List<string>();
            void Require(bool ok, string name)
            {
                if (!ok)
                    missing.Add(name);
            }

            Require(!string.IsNullOrWhiteSpace(user.FirstName), Loc.Name);
            Require(!string.IsNullOrWhiteSpace(user.LastName), Loc.Surname);
            Require(!string.IsNullOrWhiteSpace(user.Email), Loc.E_mail);
            // A user without a password yet (a registration) has to choose one.
            Require(user.HasPassword == true || !string.IsNullOrWhiteSpace(user.Password), Loc.Password);
            Require(string.IsNullOrWhiteSpace(user.Password) ? string.IsNullOrWhiteSpace(user.ConfirmPassword) : user.Password == user.ConfirmPassword, Loc.Confirm_password);
            Require(!string.IsNullOrWhiteSpace(user.State), Loc.Country);
            Require(!string.IsNullOrWhiteSpace(user.Company), Loc.Company);
            Require(!string.IsNullOrWhiteSpace(user.WhoAmI), Loc.Who_am_I);
            Require(user.Privacy == true, Loc.I_accept_privacy);

            if (missing.Count > 0)
                return new UserCheckResult.DataError(string.Format(Loc.Insert__0_, string.Join(", ", missing)), ErrorCode.Custom);

            var models = await utils.GetModelsCachedFlow();
            if (!(models is Success<Dictionary<string, ModelDetails>>))
            {
                var failed = models as Failed<Dictionary<string, ModelDetails>>;
                return new UserCheckResult.ModelListFetchError(failed?.Error, failed?.Code);
            }

            var wrongTools = new List<BranolioTool>();
            foreach (var tool in user.HasBranolioTools == true ? user.BranolioTools ?? new List<BranolioTool>() : new List<BranolioTool>())
            {
                if (!((await tool.IsOkAsync(utils)) is Success<bool> ok && ok.Value))
                    wrongTools.Add(tool);
            }

            return wrongTools.Count == 0 ? UserCheckResult.Ok.Instance : new UserCheckResult.ProductsError(wrongTools);
        }
    }
}
