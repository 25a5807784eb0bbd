using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Duplication;
using VALLATIA.Portable.Controller.Duplication.States.Writing;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Portable.Controller.Pages
{
	/// <summary>
	/// The write page: the key on the tool is the original; then the key to write is waited for,
	/// validated and written. What the user must do, each step and the outcome show in the page's
	/// status.
	/// </summary>
	public sealed class WriteController : AbstractController<IWritePage, CloningPage>
	{
		public WriteController([NotNull] ICloningApplication application, [NotNull] IWritePage page) : base(application, page)
		{
			this.Flow = new DuplicationFlowController(application);
			this.Flow.StepChanged += (sender, step) => this.Show(ToLocalizedString(step));
			this.Flow.ActionRequested += (sender, e) => this.Show(e.Custom ?? e.Request.ToLocalizedString());
		}

		/// <summary>
		/// The flow the states of this page are made with.
		/// </summary>
		public DuplicationFlowController Flow { get; }

		/// <summary>
		/// Runs the flow from the state and shows its outcome: the copy completed, or the error.
		/// </summary>
		public async Task<CancellableFallible<Unit>> RunAsync(IState initial)
		{
			var result = await this.Flow.RunAsync(initial);
			if (result is Success<Unit>)
				this.Show(Loc.Key_copy_completed);
			else if (result is Failed<Unit> failed)
				this.Show(failed.Error ?? failed.Code?.ToString());
			return result;
		}

		protected override async Task PageLoadedAsync()
		{
			var original = await this.Flow.ReadOriginalAsync();
			if (original is Success<Model.Key.Key> read)
				await this.RunAsync(new ValidationState(this.Flow, read.Value, null));
			else if (original is Failed<Model.Key.Key> failed)
				this.Show(failed.Error ?? failed.Code?.ToString());
		}

		protected override Task PageUnloadedAsync()
		{
			this.Flow.Cancel();
			return Task.FromResult(0);
		}

		private static string ToLocalizedString(DuplicationStep step)
		{
			switch (step)
			{
				case DuplicationStep.Step_Writing_PleaseTouch:
					return Loc.Step_Writing_PleaseTouch;
				case DuplicationStep.Step_Writing_RequestServerCode:
					return Loc.Step_Writing_RequestServerCode;
				case DuplicationStep.Step_Writing_GenerateWriteCode:
					return Loc.Step_Writing_GenerateWriteCode;
				case DuplicationStep.Writing:
					return Loc.Please__do_not_remove_the_key;
				case DuplicationStep.Completed:
					return Loc.Key_copy_completed;
				default:
					throw new ArgumentOutOfRangeException(nameof(step), step, null);
			}
		}

		private void Show(string status)
		{
			this.Application.UI.Invoke(() => this.Page.Status.Text.Value = status);
		}
	}
}
