/*
 * On every touch, asks all ancestors not to intercept the rest of the gesture. This keeps drags
 * with the web view, so it scrolls its own content instead of an enclosing scroll container.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;

namespace VALLATIA.Droid.Controls
{
    /// <summary>
    /// Hack to make scrollable web view inside another scrollable view.
    /// <see cref="http://stackoverflow.com/questions/3001525/using-a-webkit-inside-a-scrollview-android"/> and
    /// <see cref="http://stackoverflow.com/questions/9760512/webview-scrolling-inside-scrollview-what-one-to-prefer"/>
    /// </summary>
    [Register("VALLATIA.Droid.Controls.TouchyWebView")]
    public sealed class TouchyWebView : WebView
    {
        public TouchyWebView(Context context) : base(context)
        {
        }

        public TouchyWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TouchyWebView(Context context, IAttributeSet attrs, Int32 defStyle) : base(context, attrs, defStyle)
        {
        }

        public override Boolean OnTouchEvent(MotionEvent e)
        {
            this.RequestDisallowInterceptTouchEvent(true);
            return base.OnTouchEvent(e);
        }
    }
}
