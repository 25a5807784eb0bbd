using System;
using System.Reflection;
using VALLATIA.Portable.ADT.Fallible;

namespace VALLATIA.PC.SerialDomains.Cross
{
    /// <summary>
    /// Utils for cross-domain operations.
    /// </summary>
    internal static class CrossDomainUtils
    {
        /// <summary>
        /// Create a remote object.
        /// </summary>
        /// <typeparam name="T">The remote object type.</typeparam>
        /// <param name="domain">The domain where the object is referenced.</param>
        /// <param name="parameters">Constructor parameters.</param>
        /// <returns>Created object, or null on error.</returns>
        public static CancellableFallible<T> CreateObject<T>(this AppDomain domain, object[] parameters = null) where T : class
        {
            try
            {
                // The type is resolved from this executing assembly, so T must be defined in it;
                // the third argument, true, makes the type name match case-insensitively.
                return domain.CreateInstanceAndUnwrap(Assembly.GetExecutingAssembly().FullName, typeof(T).FullName ?? throw new InvalidOperationException(), true, BindingFlags.Default, null, parameters, null, null) as T;
            }
            catch (Exception exception)
            {
                // Any creation error becomes a failure carrying only the exception message; the
                // original exception and its stack trace are lost.
                return exception.Message;
            }
        }
    }
}
