/*
 * Models the outcome of a user check as nested result types. The results are a data error or a
 * model-list fetch error, each with a message and an optional code, a products error listing the
 * wrong tools, or the shared Ok instance. And chains checks so the first failure wins.
 */
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Tool;
using System.Collections.Generic;

namespace VALLATIA.Portable
{
	public abstract class UserCheckResult
	{
		/// <summary>
		/// Ok is tested by type, so a.And(b).And(c) yields the first of a, b and c that is not Ok,
		/// or c when a and b are both Ok.
		/// </summary>
		public UserCheckResult And(UserCheckResult other) => (this is Ok) ? other : this;

		public sealed class DataError : UserCheckResult
		{
			public DataError(string error, ErrorCode? code)
			{
				Error = error;
				Code = code;
			}

			public ErrorCode? Code { get; }
			public string Error { get; }
		}

		public sealed class ModelListFetchError : UserCheckResult
		{
			public ModelListFetchError(string error, ErrorCode? code)
			{
				Error = error;
				Code = code;
			}

			public ErrorCode? Code { get; }
			public string Error { get; }
		}

		public sealed class Ok : UserCheckResult
		{
			/// <summary>
			/// With the constructor private, Instance is the only Ok created here.
			/// </summary>
			private Ok() { }

			public static readonly UserCheckResult Instance = new Ok();
		}

		public sealed class ProductsError : UserCheckResult
		{
			public ProductsError(List<BranolioTool> wrongTools) =>
				WrongTools = wrongTools;

			public List<BranolioTool> WrongTools { get; }
		}
	}
}
