/*
 * Provides a bare application object for the server utilities. Persistence is kept in memory. The
 * HTTP part builds its client description from that persistence. The serial and UI parts throw
 * NotSupportedException whenever they are used. Nothing is written to disk, so a stored token and
 * cached values last only as long as the instance.
 */
using System.Collections.Generic;
using VALLATIA.Portable.Application.ServerUtils;

namespace VALLATIA.PC.Application {
	public class MinimalApp : IServerUtilsApplication {
		#region Constructors and Destructors

		public MinimalApp() {
			// Property initializers run before the constructor body, so Persistence already holds
			// the in-memory instance by the time it is passed here.
			Http = new PCApplicationHttp(Persistence);
		}

		#endregion

		#region Public Properties

		public IServerUtilsApplicationHttp Http { get; }

		public IServerUtilsApplicationPersistence Persistence { get; } = new MinimalAppPersistence();

		public IServerUtilsApplicationSerial Serial { get; } = new MinimalAppSerial();

		public IServerUtilsApplicationUI UI { get; } = new MinimalAppUI();

		#endregion

		public class MinimalAppPersistence : IServerUtilsApplicationPersistence {
			#region Fields

			/// <summary>
			/// StoreCache overwrites any value already under a key. A missing key makes
			/// TryRetrieveCache return false.
			/// </summary>
			private readonly Dictionary<string, string> cache = new Dictionary<string, string>();

			#endregion

			#region Public Methods and Operators

			/// <summary>
			/// Returns null until StoreToken has been called. The method is virtual, so a subclass
			/// can keep the token somewhere else.
			/// </summary>
			public virtual string RetrieveRawToken() {
				return token;
			}

			/// <summary>
			/// There is never a serial here, and GetClient turns this null into an empty string.
			/// </summary>
			public string RetrieveSerial() {
				return null;
			}

			public string RetrieveBrokenKeys() {
				return null;
			}

			public void StoreBrokenKeys(string value) {
				throw new System.NotSupportedException();
			}

			public void StoreCache(string key, string value) {
				cache[key] = value;
			}

			public virtual void StoreToken(string newToken) {
				token = newToken;
			}

			public bool TryRetrieveCache(string key, out string value) {
				return cache.TryGetValue(key, out value);
			}

			#endregion

			#region Fields

			private string token;

			#endregion
		}

		/// <summary>
		/// Any question or message sent to this UI throws rather than being shown.
		/// </summary>
		private class MinimalAppUI : IServerUtilsApplicationUI {
			public System.Threading.Tasks.Task<bool> AskAsync(string question, Portable.Model.UI.Question responseType) {
				throw new System.NotSupportedException();
			}

			public System.Threading.Tasks.Task MessageAsync(string message) {
				throw new System.NotSupportedException();
			}
		}
		private class MinimalAppSerial : IServerUtilsApplicationSerial {
			public IServerUtilsApplicationSerialController Controller {
				get {
					throw new System.NotSupportedException();
				}
			}
		}
	}
}
