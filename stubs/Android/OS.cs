// Stand-in for Android.OS, Android.Net, Android.Hardware.Usb, Android.Util, Android.Graphics and Android.Database of Xamarin.Android: values kept in memory.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android.OS
{
	public interface IBinder : Runtime.IJavaObject { }
	public interface IInterface : Runtime.IJavaObject { }
	public interface IParcelable : Runtime.IJavaObject { }

	public class Binder : Java.Lang.Object, IBinder { }

	public sealed class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
		public bool ContainsKey(string key) => Values.ContainsKey(key);
		public ICollection<string> KeySet() => Values.Keys;
		public void PutString(string key, string value) => Values[key] = value;
		public void PutBoolean(string key, bool value) => Values[key] = value;
		public void PutInt(string key, int value) => Values[key] = value;
		public string GetString(string key) => Get(key, (string)null);
		public bool GetBoolean(string key, bool defaultValue = false) => Get(key, defaultValue);
		public int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		internal T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
	}

	public enum BuildVersionCodes { M = 23, Q = 29 }

	public static class Build
	{
		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
		}
	}
}

namespace Android.Net
{
	public sealed class Uri : Java.Lang.Object
	{
		readonly string value;
		Uri(string value) { this.value = value; }
		public static Uri Parse(string uriString) => new Uri(uriString);
		public string Scheme => value.Contains(":") ? value.Substring(0, value.IndexOf(':')) : null;
		public override string ToString() => value;
	}
}

namespace Android.Net.Http
{
	public enum SslErrorType { Notyetvalid = 0, Expired = 1, Idmismatch = 2, Untrusted = 3, DateInvalid = 4, Invalid = 5 }

	public class SslError : Java.Lang.Object
	{
		public SslError(SslErrorType error, string url) { PrimaryError = error; Url = url; }
		public SslErrorType PrimaryError { get; }
		public string Url { get; }
		public override string ToString() => $"primary error: {(int)PrimaryError} url: {Url}";
	}
}

namespace Android.Hardware.Usb
{
	public sealed class UsbDevice : Java.Lang.Object, OS.IParcelable
	{
		/// <summary>The host makes devices; DeviceName may name the port that reaches the device.</summary>
		public UsbDevice(string deviceName, int vendorId, int productId) { DeviceName = deviceName; VendorId = vendorId; ProductId = productId; }
		public string DeviceName { get; }
		public int VendorId { get; }
		public int ProductId { get; }
		public override string ToString() => $"UsbDevice[{DeviceName},vendor={VendorId},product={ProductId}]";
	}

	/// <summary>Devices are attached by the host; a permission request is granted as if the user said yes.</summary>
	public sealed class UsbManager : Java.Lang.Object
	{
		public const string ActionUsbDeviceAttached = "android.hardware.usb.action.USB_DEVICE_ATTACHED";
		public const string ActionUsbDeviceDetached = "android.hardware.usb.action.USB_DEVICE_DETACHED";
		public const string ExtraDevice = "device";
		public const string ExtraPermissionGranted = "permission";

		internal static readonly UsbManager Instance = new UsbManager();
		readonly Dictionary<string, UsbDevice> devices = new Dictionary<string, UsbDevice>();
		readonly HashSet<string> granted = new HashSet<string>();

		public IDictionary<string, UsbDevice> DeviceList => new Dictionary<string, UsbDevice>(devices);
		public bool HasPermission(UsbDevice device) => granted.Contains(device.DeviceName);

		public void RequestPermission(UsbDevice device, PendingIntent pi)
		{
			granted.Add(device.DeviceName);
			pi.Send(new Intent().PutExtra(ExtraDevice, device).PutExtra(ExtraPermissionGranted, true));
		}

		internal void Attach(UsbDevice device, bool attached)
		{
			if (attached) devices[device.DeviceName] = device;
			else { devices.Remove(device.DeviceName); granted.Remove(device.DeviceName); }
			Application.Context.SendBroadcast(new Intent(attached ? ActionUsbDeviceAttached : ActionUsbDeviceDetached).PutExtra(ExtraDevice, device));
		}
	}
}

namespace Android.Util
{
	public interface IAttributeSet : Runtime.IJavaObject
	{
		string GetAttributeValue(string @namespace, string name);
	}

	public sealed class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 2f;
		public int WidthPixels { get; set; } = 1080;
		public int HeightPixels { get; set; } = 1920;
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

	public static class TypedValue
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit == ComplexUnitType.Px ? value : value * metrics.Density;
	}
}

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int r, int g, int b) : this(r, g, b, 255) { }
		public Color(int r, int g, int b, int a) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
		public Color(int argb) : this((argb >> 16) & 255, (argb >> 8) & 255, argb & 255, (argb >> 24) & 255) { }
		public byte A { get; set; }
		public byte R { get; set; }
		public byte G { get; set; }
		public byte B { get; set; }
		public int ToArgb() => A << 24 | R << 16 | G << 8 | B;
		public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);
		public static Color Transparent => new Color(0, 0, 0, 0);
		public static Color ParseColor(string s) => new Color(unchecked((int)Convert.ToUInt32((s.Length == 7 ? "FF" : "") + s.Substring(1), 16)));
		public static implicit operator int(Color c) => c.ToArgb();
	}

	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

	public sealed class Typeface : Java.Lang.Object
	{
		Typeface(string name) { Name = name; }
		internal string Name { get; }
		public static Typeface Default { get; } = new Typeface("default");
		public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path) { mgr.Open(path).Dispose(); return new Typeface(path); }
	}

	public class Bitmap : Java.Lang.Object { }
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object { }

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) { Color = color; }
		public Color Color { get; }
	}
}

namespace Android.Database
{
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged() { }
		public virtual void OnInvalidated() { }
	}
}
