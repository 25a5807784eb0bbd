using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using JetBrains.Annotations;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Controller.Duplication.States;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.Controller.Pages
{
	/// <summary>
	/// The pages that precode a key from a car's VIN. The VIN typed or picked from the list of the
	/// VINs used before is checked, then the key is written from it on the precoding write page.
	/// </summary>
	public sealed class OBDController : AbstractController<IPage, CloningPage>
	{
		/// <summary>
		/// Persistence cache key of the VINs used before, newest first, one a line.
		/// </summary>
		private const string VinsCacheKey = "precoding_vins";

		private const int MaxVins = 10;

		/// <summary>
		/// 17 letters and digits; I, O and Q are never used in a VIN.
		/// </summary>
		private static readonly Regex VinRegex = new Regex("^[A-HJ-NPR-Z0-9]{17}$");

		[NotNull]
		private readonly ITextBox vinBox;

		[NotNull]
		private readonly IListView<string> vinListView;

		[NotNull]
		private readonly IButton vinWriteButton;

		/// <summary>
		/// The controls of both scenarios are VIN box, write button and list; the other controls
		/// of the constructor are not used by them and may be null.
		/// </summary>
		public OBDController(Scenario scenario, [NotNull] ICloningApplication application, [NotNull] IPage page,
			IControl control4, IControl control5, IControl control6, IControl control7,
			IControl vinGrid, [NotNull] ITextBox vinBox, [NotNull] IButton vinWriteButton, IControl control11,
			[NotNull] IListView<string> vinListView,
			IControl control13, IControl control14, IControl control15, IControl control16, IControl control17) : base(application, page)
		{
			this.CurrentScenario = scenario;
			this.vinBox = vinBox ?? throw new ArgumentNullException(nameof(vinBox));
			this.vinWriteButton = vinWriteButton ?? throw new ArgumentNullException(nameof(vinWriteButton));
			this.vinListView = vinListView ?? throw new ArgumentNullException(nameof(vinListView));

			this.vinListView.Items.Value = this.RetrieveVins();
			this.vinListView.SelectedIndex.Link(index =>
			{
				var items = this.vinListView.Items.Value;
				if (items != null && index >= 0 && index < items.Count)
					this.vinBox.Text.Value = items[index];
			});
			this.vinBox.Enter += new Func<Task>(this.WriteAsync).SafeWrapAsync();
			this.vinWriteButton.Click += new Func<Task>(this.WriteAsync).SafeWrapAsync();
		}

		public enum Scenario
		{
			/// <summary>
			/// The VIN page of the Android app.
			/// </summary>
			Vin,

			/// <summary>
			/// The VIN page of the desktop app.
			/// </summary>
			Precoding
		}

		public Scenario CurrentScenario { get; }

		/// <summary>
		/// Goes back to the page the VIN page was opened from; true, as the back press is handled.
		/// </summary>
		public async Task<bool> Back()
		{
			var current = await this.Application.Navigation.CurrentPage;
			await this.Application.Navigation.NavigateToAsync(this.Application.Navigation.Helper.GetPreviousPage(current) ?? this.Application.Navigation.Helper.Main);
			return true;
		}

		/// <summary>
		/// A bad VIN is refused with a message and nothing is written; a good one is kept at the
		/// top of the list and written from the precoding write page, which returns here when
		/// cancelled.
		/// </summary>
		public async Task WriteAsync()
		{
			var vin = (this.vinBox.Text.Value ?? string.Empty).Trim().ToUpperInvariant();
			if (!VinRegex.IsMatch(vin))
			{
				await this.Application.UI.MessageAsync(string.Format(Loc.Invalid_VIN__0_, vin));
				return;
			}

			var vins = new[] { vin }.Concat(this.RetrieveVins().Where(v => v != vin)).Take(MaxVins).ToList();
			this.Application.Persistence.StoreCache(VinsCacheKey, string.Join("\n", vins));
			this.vinListView.Items.Value = vins;
			var current = await this.Application.Navigation.CurrentPage;
			await this.Application.Navigation.NavigateToAsync(new CloningPage.PrecodingMini(new WriteInfo.FromVIN(vin), current, false));
		}

		private IReadOnlyList<string> RetrieveVins()
		{
			return this.Application.Persistence.TryRetrieveCache(VinsCacheKey, out var vins) && !string.IsNullOrEmpty(vins)
				? vins.Split('\n').ToList()
				: new List<string>();
		}
	}
}
