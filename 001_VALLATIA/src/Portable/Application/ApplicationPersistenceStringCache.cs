using System;
using System.Collections.Generic;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Log;

namespace VALLATIA.Portable.Application
{
    /// <summary>
    /// Values the server gives for a key, kept in the application's cache. A value not yet there is
    /// fetched in the background, once at a time per key, and stored when it comes.
    /// </summary>
    public sealed class ApplicationPersistenceStringCache
    {
        private readonly IServerUtils utils;
        private readonly Func<IServerUtils, string, AsyncFlow<string>> fetch;
        private readonly HashSet<string> fetching = new HashSet<string>();

        public ApplicationPersistenceStringCache(IServerUtils utils, Func<IServerUtils, string, AsyncFlow<string>> fetch)
        {
            this.utils = utils ?? throw new ArgumentNullException(nameof(utils));
            this.fetch = fetch ?? throw new ArgumentNullException(nameof(fetch));
        }

        /// <summary>
        /// The cached value, else the default while the value is fetched.
        /// </summary>
        public string TryGetValueWithDefault(string key, string defaultValue)
        {
            if (utils.Application.Persistence.TryRetrieveCache(key, out var value))
                return value;
            lock (fetching)
            {
                if (!fetching.Add(key))
                    return defaultValue;
            }
            FetchAsync(key);
            return defaultValue;
        }

        private async void FetchAsync(string key)
        {
            try
            {
                if (await fetch(utils, key) is Success<string> fetched)
                    utils.Application.Persistence.StoreCache(key, fetched.Value);
            }
            catch (Exception e)
            {
                Logger.D(LogTag.Server, e);
            }
            finally
            {
                lock (fetching)
                    fetching.Remove(key);
            }
        }
    }
}
