/*
 * Gives the HTTP layer a client description by passing the stored persistence to
 * PCLogging.GetClient on each call, so the serial is read again every time.
 */
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.PC.Log;

namespace VALLATIA.PC.Application {
	public sealed class PCApplicationHttp : IServerUtilsApplicationHttp {
		#region Fields

		private readonly IServerUtilsApplicationPersistence persistence;

		#endregion

		public PCApplicationHttp(IServerUtilsApplicationPersistence persistence) {
			this.persistence = persistence;
		}

		public Portable.Model.Server.Client GetClient() {
			return PCLogging.GetClient(persistence);
		}
	}
}
