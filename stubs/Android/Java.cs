// Stand-in for the Java interop surface of Xamarin.Android (Java.Lang, Java.Net, Java.Util, Java.Interop, Android.Runtime): plain .NET objects, no JVM.
using System;

namespace Java.Lang
{
	public interface ICharSequence : Android.Runtime.IJavaObject { }

	public class Object : Android.Runtime.IJavaObject
	{
		public Object() { }
		public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
		public IntPtr Handle => IntPtr.Zero;
		public void Dispose() => Dispose(true);
		protected virtual void Dispose(bool disposing) { }
		public static implicit operator Object(string value) => value == null ? null : new String(value);
		internal static Object Wrap(object value) => value as Object ?? (value == null ? null : new Boxed(value));

		sealed class Boxed : Object
		{
			readonly object value;
			public Boxed(object value) { this.value = value; }
			public override string ToString() => value.ToString();
		}
	}

	public sealed class String : Object, ICharSequence
	{
		readonly string value;
		public String(string value) { this.value = value ?? ""; }
		public override string ToString() => value;
		public string[] Split(string regex) => System.Text.RegularExpressions.Regex.Split(value, regex);
	}

	public class Exception : System.Exception
	{
		public Exception() { }
		public Exception(string message) : base(message) { }
	}
}

namespace Java.Net
{
	public class SocketTimeoutException : Java.Lang.Exception { }
	public class UnknownHostException : Java.Lang.Exception { }
	public class ConnectException : Java.Lang.Exception { }
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path) { AbsolutePath = path; }
		public string AbsolutePath { get; }
	}
}

namespace Java.Util
{
	public interface IEventListener : Android.Runtime.IJavaObject { }
}

namespace Java.Interop
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
	public sealed class ExportAttribute : Attribute
	{
		public ExportAttribute(string name) { Name = name; }
		public string Name { get; }
	}
}

namespace Android.Runtime
{
	public interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public RegisterAttribute(string name, string signature, string connector) : this(name) { }
		public string Name { get; }
		public bool DoNotGenerateAcw { get; set; }
	}

	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
		public string FullName { get; }
		public bool IsApplication { get; set; }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class GeneratedEnumAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public bool AllMembers { get; set; }
		public bool Conditional { get; set; }
	}

	/// <summary>Ids are fixed constants here, so there is nothing to update.</summary>
	public static class ResourceIdManager
	{
		public static void UpdateIdValues() { }
	}
}
