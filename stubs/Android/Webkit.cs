// Stand-in for Android.Webkit of Xamarin.Android: no rendering; a WebView records what it is asked to load and run, and reports each load as started and finished to its clients.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Net.Http;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class JavascriptInterfaceAttribute : Attribute { }

	public enum CacheModes { Default = -1, NoCache = 2 }
	public enum MixedContentHandling { AlwaysAllow = 0, NeverAllow = 1 }
	public enum ClientError { Unknown = -1, HostLookup = -2, Connect = -6, Timeout = -8 }

	public class WebView : ViewGroup
	{
		bool destroyed;
		WebViewClient client = new WebViewClient();
		WebChromeClient chrome = new WebChromeClient();
		internal readonly Dictionary<string, Java.Lang.Object> Interfaces = new Dictionary<string, Java.Lang.Object>();
		internal readonly List<string> Scripts = new List<string>();
		internal string Data;

		public WebView(Context context) : base(context) { }
		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

		public WebSettings Settings { get; } = new WebSettings();
		public string Url { get; private set; }
		public static void SetWebContentsDebuggingEnabled(bool enabled) { }
		public void SetWebViewClient(WebViewClient client) => this.client = client ?? new WebViewClient();
		public void SetWebChromeClient(WebChromeClient client) => chrome = client ?? new WebChromeClient();
		public void AddJavascriptInterface(Java.Lang.Object @object, string name) => Interfaces[name] = @object;

		public void LoadUrl(string url)
		{
			Data = null;
			Load(url);
		}

		public void LoadData(string data, string mimeType, string encoding) => LoadDataWithBaseURL(null, data, mimeType, encoding, null);

		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			Data = data;
			Load(historyUrl ?? "about:blank");
		}

		public void EvaluateJavascript(string script, IValueCallback resultCallback)
		{
			Scripts.Add(script);
			if (resultCallback != null) MainLoop.Instance.Enqueue(() => resultCallback.OnReceiveValue(new Java.Lang.String("null")));
		}

		public void Destroy() => destroyed = true;

		void Load(string url)
		{
			if (destroyed) return;
			Url = url;
			HostLog.Note("webview: load " + url);
			MainLoop.Instance.Enqueue(() =>
			{
				if (destroyed || Url != url) return;
				client.OnPageStarted(this, url, null);
				chrome.OnProgressChanged(this, 100);
				client.OnPageFinished(this, url);
			});
		}
	}

	public class WebSettings : Java.Lang.Object
	{
		public bool BuiltInZoomControls { get; set; }
		public CacheModes CacheMode { get; set; }
		public bool JavaScriptEnabled { get; set; }
		public bool AllowFileAccessFromFileURLs { get; set; }
		public bool AllowUniversalAccessFromFileURLs { get; set; }
		public bool MediaPlaybackRequiresUserGesture { get; set; }
		public bool DatabaseEnabled { get; set; }
		public bool DomStorageEnabled { get; set; }
		public MixedContentHandling MixedContentMode { get; set; }
		public void SetSupportZoom(bool support) { }
		public void SetGeolocationEnabled(bool flag) { }
	}

	public interface IValueCallback : IJavaObject
	{
		void OnReceiveValue(Java.Lang.Object value);
	}

	public interface IWebResourceRequest : IJavaObject
	{
		Net.Uri Url { get; }
	}

	public class WebResourceResponse : Java.Lang.Object
	{
		public WebResourceResponse(string mimeType, string encoding, int statusCode, string reasonPhrase, IDictionary<string, string> responseHeaders, System.IO.Stream data)
		{
			StatusCode = statusCode;
			ReasonPhrase = reasonPhrase;
		}

		public int StatusCode { get; }
		public string ReasonPhrase { get; }
	}

	public class SslErrorHandler : Java.Lang.Object
	{
		public virtual void Proceed() { }
		public virtual void Cancel() { }
	}

	public class JsResult : Java.Lang.Object
	{
		public void Confirm() { }
		public void Cancel() { }
	}

	public class ConsoleMessage : Java.Lang.Object
	{
		readonly string message, sourceId;
		readonly int lineNumber;
		public ConsoleMessage(string message, string sourceId, int lineNumber) { this.message = message; this.sourceId = sourceId; this.lineNumber = lineNumber; }
		public string Message() => message;
		public string SourceId() => sourceId;
		public int LineNumber() => lineNumber;
	}

	public static class GeolocationPermissions
	{
		public interface ICallback : IJavaObject
		{
			void Invoke(string origin, bool allow, bool retain);
		}
	}

	public abstract class PermissionRequest : Java.Lang.Object
	{
		public abstract string[] GetResources();
		public abstract void Grant(string[] resources);
	}

	public class WebViewClient : Java.Lang.Object
	{
		public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
		public virtual void OnPageFinished(WebView view, string url) { }
		public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
		public virtual void OnReceivedHttpError(WebView view, IWebResourceRequest request, WebResourceResponse errorResponse) { }
		public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error) => handler.Cancel();
		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
		public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
	}

	public class WebChromeClient : Java.Lang.Object
	{
		public virtual bool OnConsoleMessage(ConsoleMessage consoleMessage) => false;
		public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }
		public virtual void OnPermissionRequest(PermissionRequest request) { }
		public virtual void OnProgressChanged(WebView view, int newProgress) { }
		public virtual bool OnJsAlert(WebView view, string url, string message, JsResult result) => false;
		public virtual bool OnJsConfirm(WebView view, string url, string message, JsResult result) => false;
	}
}
