using System;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using VALLATIA.DroidLibrary.Extensions;
using VALLATIA.Portable.View.Controls;

namespace VALLATIA.DroidLibrary.Controls.My
{
	/// <summary>
	/// A text followed by a link: touching the link is a click.
	/// </summary>
	public sealed class MySpanTextView : MyView<TextView>, IClickable
	{
		/// <param name="text">Shown first, as it is.</param>
		/// <param name="link">Shown after the text, as a link.</param>
		/// <param name="description">The whole sentence, for whom the text is read out to; not shown.</param>
		public MySpanTextView(TextView control, string text, string link, string description) : base(control)
		{
			text = text ?? string.Empty;
			link = link ?? string.Empty;
			var spannable = new SpannableString(text + link);
			spannable.SetSpan(new LinkSpan(this), text.Length, text.Length + link.Length, SpanTypes.ExclusiveExclusive);
			control.SetText(spannable, TextView.BufferType.Spannable);
			control.MovementMethod = LinkMovementMethod.Instance;
		}

		public event EventHandler Click;

		public void CallClick() => ViewExtensions.RunOnUi(() => Click?.Invoke(this, EventArgs.Empty));

		private sealed class LinkSpan : ClickableSpan
		{
			private readonly MySpanTextView owner;

			public LinkSpan(MySpanTextView owner)
			{
				this.owner = owner;
			}

			public override void OnClick(View widget) => owner.Click?.Invoke(owner, EventArgs.Empty);
		}
	}
}
