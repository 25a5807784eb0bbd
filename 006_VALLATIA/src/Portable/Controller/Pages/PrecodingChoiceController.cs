using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Portable.Controller.Pages
{
	/// <summary>
	/// Offers the precoding modes: the precoding manager and precoding from an original key when
	/// the tool has the PRECODING feature, precoding by VIN when OBD is enabled. A mode that is not
	/// allowed is hidden.
	/// </summary>
	public sealed class PrecodingChoiceController : AbstractController<IPage, CloningPage>
	{
		public PrecodingChoiceController([NotNull] ICloningApplication application, [NotNull] IPage page,
			[NotNull] IButton precodingButton, [NotNull] IButton precodingMiniButton, [NotNull] IButton precodingVinButton,
			bool autoRemote) : base(application, page)
		{
			var precoding = application.Serial.Controller.Features?.Contains("PRECODING") == true;
			this.SetupButton(precodingButton, precoding, () => new CloningPage.PrecodingTree());
			// The key written from an original returns to this choice when cancelled.
			this.SetupButton(precodingMiniButton, precoding, () => new CloningPage.PrecodingMini(null, new CloningPage.PrecodingChoice(autoRemote), autoRemote));
			this.SetupButton(precodingVinButton, application.UI.IsOBDEnabled().Value, () => new CloningPage.PrecodingVin(new CloningPage.PrecodingChoice(autoRemote)));
		}

		private void SetupButton([NotNull] IButton button, bool allowed, Func<CloningPage> page)
		{
			if (button == null)
				throw new ArgumentNullException(nameof(button));
			button.Visible.Value = allowed;
			button.Click += new Func<Task>(() => this.Application.Navigation.NavigateToAsync(page())).SafeWrapAsync();
		}
	}
}
