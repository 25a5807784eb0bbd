/*
 * Panel for redeeming a recharge code typed into two four-character boxes. Open resets and shows
 * it; input in either box is filtered, with overflow from the first spilling into the second;
 * Redeem posts the joined code through Controller and reports the outcome in the title. Cancel and
 * Finish both hide it and raise Closed.
 */
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Logging;
using VALLATIA.Portable.Model.Server;
using VALLATIA.Portable.Properties;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace VALLATIA.Windows.View.Controls
{
	public partial class TokenRecharge : UserControl
	{
		/// <summary>
		/// Server access used by Redeem; must be assigned before the button is clicked.
		/// </summary>
		public IServerUtils Controller;

		
		public event EventHandler Closed;

		
		public TokenRecharge()
		{
			InitializeComponent();
			container.Visibility = Visibility.Collapsed;
		}
		

		public void Open()
		{
			Reset();
			container.Visibility = Visibility.Visible;
			// Lays out the just-shown panel before focusing the first box.
			UpdateLayout();
			codeBox1.textBox.Focus();
		}

		private void Reset()
		{
			title.Text = Loc.RECHARGE_CODE_TITLE;
			cancelButton.Visibility = Visibility.Visible;
			redeemButton.Visibility = Visibility.Visible;
			finishButton.Visibility = Visibility.Collapsed;
			codeBox1.Text = string.Empty;
			codeBox2.Text = string.Empty;
			codeGrid.Visibility = Visibility.Visible;
		}

		private void Close()
		{
			container.Visibility = Visibility.Collapsed;
			Closed?.Invoke(this, new EventArgs());
		}

		private void TextBoxSpanner_TextChanged(int size, TextBox prev, TextBox curr, TextBox next)
		{
			int caret = curr.CaretIndex;
			// Uppercases, then keeps only 1-9 and A-Z except O; typing "ab-12xy" in the first box
			// yields "AB12XY".
			string text = System.Text.RegularExpressions.Regex.Replace(curr.Text.ToUpper(), "[^1-9A-NP-Z]", string.Empty);
			if (text.Length >= size)
			{
				curr.Text = text.Substring(0, size);
				curr.CaretIndex = size;
				// Excess goes to the next box, so "AB12" stays and "XY" moves there with caret 2;
				// the last box just drops it.
				if (text.Length > size && next != null) {
					next.Text = text.Substring(size);
					next.Focus();
					next.CaretIndex = Math.Min(text.Length - size, size);
				}
			}
			else
			{
				curr.Text = text;
				// Clamp the caret since filtering may have shortened the text.
				curr.CaretIndex = Math.Min(caret, curr.Text.Length);
			}
		}

		private void CodeBox1_TextChanged(object sender, string e)
		{
			TextBoxSpanner_TextChanged(4, null, codeBox1.textBox, codeBox2.textBox);
		}

		private void CodeBox2_TextChanged(object sender, string e)
		{
			TextBoxSpanner_TextChanged(4, codeBox1.textBox, codeBox2.textBox, null);
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void FinishButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		[SuppressMessage("ReSharper", "AsyncConverter.AsyncAwaitMayBeElidedHighlighting")]
		private async void RedeemButton_Click(object sender, RoutedEventArgs e)
		{
			string code = codeBox1.Text + codeBox2.Text;
			// Both boxes must be full, four characters each.
			if (code.Length != 8) {
				title.Text = Loc.RECHARGE_CODE_NOT_VALID;
				return;
			}
			CancellableFallible<ConsumedRechargeCode> response = await Controller.PostJSONRoundtripAsync("api/recharge_codes/consume", new Newtonsoft.Json.Linq.JObject { { "code", code } })
				.Select(json => json.FromJToken<ConsumedRechargeCode>());
			switch (response) {
				case Success<ConsumedRechargeCode> succ:
					title.Text = string.Format(Loc.RECHARGE_CODE_SUCCESS, succ.Value.RechargeAmount, succ.Value.Balance);
					cancelButton.Visibility = Visibility.Collapsed;
					redeemButton.Visibility = Visibility.Collapsed;
					finishButton.Visibility = Visibility.Visible;
					codeGrid.Visibility = Visibility.Collapsed;
					break;
				case Failed<ConsumedRechargeCode> fail:
					string error = fail.Error;
					// The error text is tried as a resource key, then shown raw, then replaced by
					// a generic message; other outcomes leave the panel unchanged.
					title.Text = Loc.ResourceManager.GetString(error) ?? error ?? Loc.Unknown_error;
					break;
			}
		}
	}
}
