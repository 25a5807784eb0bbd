/*
 * Collects Logger events in a queue that a background loop drains into up to two files. The full
 * file (.kctlog) holds every level, while the light file (.log) holds only Normal-level messages
 * with a timestamp. SetupLogger must run once, after LogToFileFull is set: it prunes old logs,
 * opens the files, starts the writer, subscribes the handlers and hooks unhandled exceptions. The
 * light file is read back to attach its lines to exception reports and sent logs. This class also
 * builds the Client description from the OS name, entry-assembly version and stored serial.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using VALLATIA.Portable;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Server;
using VALLATIA.Portable.Properties;
using Newtonsoft.Json.Linq;

namespace VALLATIA.PC.Log {
	public static class PCLogging {
		#region Static Fields and Constants

		/// <summary>
		/// The logging handlers enqueue from any thread, and FileWrite is the only consumer.
		/// </summary>
		private static readonly ConcurrentQueue<LogEventArgs> LogLines;

		private static StreamWriter LogFileFull;
		private static StreamWriter LogFileLight;

		private static Action<string, LogLevel> MessageBox;

		#endregion

		#region Constructors and Destructors

		static PCLogging() {
			LogLines = new ConcurrentQueue<LogEventArgs>();

			// Full logging is on by default only in debug builds. Setting LogToFileFull after
			// SetupLogger does not open the full file.
			if (VersionInfo.IsDebug)
				LogToFileFull = true;
			LogToFileLight = true;

			// ReSharper disable AssignNullToNotNullAttribute

			var folder = Path.Combine(Path.GetTempPath(), Invariant.BranolioCloningTool);
			// This default path is used until OpenLogFile replaces it with the file it actually
			// opened.
			var filename = $"{DateTime.Now:yyyyMMdd-HHmmss}.log";

			// ReSharper restore AssignNullToNotNullAttribute

			FilenameLight = Path.Combine(folder, filename);
		}

		#endregion

		#region Static Properties

		public static bool LogToFileFull {
			private get; set;
		}

		private static string FilenameLight { get; set; }

		private static bool LogToFileLight { get; }

		#endregion

		#region Public Methods and Operators

		public static UnhandledExceptionEventHandler CurrentDomainUnhandledException(IServerUtils utils) {
			// The wait is capped at 3000 ms, so a failing report cannot hold the dying process
			// indefinitely.
			return (_, e) => HandleExceptionAsync(utils, true, e, ev => ev.ExceptionObject as Exception).Wait(3000);
		}

		public static Client GetClient(IServerUtilsApplicationPersistence persistence) {
			if (persistence == null)
				throw new ArgumentNullException(nameof(persistence));

			try {
				// Any exception while gathering these values yields default(Client) instead of
				// propagating.
				return new Client(
					Logger.Trace(NativeMethods.FriendlyOSName, nameof(NativeMethods.FriendlyOSName), LogLevel.Debug),
					GetVersion(),
					persistence.RetrieveSerial() ?? string.Empty,
					GetEntryAssemblyName()?.Name ?? "---",
					(JObject)null);
			}
			catch {
				return default(Client);
			}
		}

		public static string GetVersion() {
			return GetEntryAssemblyName()?.Version.ToString() ?? "---";
		}

		public static Task HandleExceptionAsync<T>(IServerUtils utils, bool fatal, T e, Func<T, Exception> extractor) where T : class {
			return Logger.HandleExceptionAsync(e, extractor, GetLightLogLines, utils, fatal, true);
		}

		public static Task SendLogAsync(string cmd, IServerUtils utils) {
			return Logger.SendLogAsync(utils, cmd, (JObject)null, GetLightLogLines);
		}

		public static void SetupLogger(Func<IServerUtils> utils, Action<string, LogLevel> messageBox, string logPath = null) {
			// Defaults to the same temp subfolder the static constructor assumes.
			logPath = logPath ?? Path.Combine(Path.GetTempPath(), Invariant.BranolioCloningTool);

			// Pruning runs before this session's files are created.
			DeleteOrCompressLogs(logPath);

			if (LogToFileFull)
				OpenLogFile(true, logPath);
			if (LogToFileLight)
				OpenLogFile(false, logPath);

			// Each call to SetupLogger starts another writer loop and adds another set of event
			// subscriptions.
			if (LogToFileFull || LogToFileLight)
				new Thread(FileWrite) { IsBackground = true, Name = "FileWrite Thread" }.Start();

			MessageBox = messageBox;

			Logger.Logging += Logger_Logging;

			Logger.UserLogging += Logger_UserLoggingAsync;

			// utils is invoked only when an exception arrives, so the IServerUtils may be created
			// after setup.
			AppDomain.CurrentDomain.UnhandledException += (sender, e) => CurrentDomainUnhandledException(utils.Invoke())(sender, e);
		}

		#endregion

		#region Methods

		private static bool CompressFile(string filePath) {
			// Returning false for an existing archive makes DeleteOrCompressLogs keep it rather
			// than delete it.
			if (Path.GetExtension(filePath) == ".zip")
				return false;

			var path = filePath + ".zip";

			if (File.Exists(path))
				File.Delete(path);

			using (var fs = File.Create(path)) {
				using (var za = new ZipArchive(fs, ZipArchiveMode.Create)) {
					using (Stream s = za.CreateEntry(Path.GetFileName(filePath), CompressionLevel.Optimal).Open())
					using (var fileStream = File.OpenRead(filePath))
						fileStream.CopyTo(s);
				}
			}

			return true;
		}

		private static void DeleteOrCompressLogs(string logPath) {
			if (logPath == null) {
				throw new ArgumentNullException(nameof(logPath));
			}

			if (!Directory.Exists(logPath))
				return;

			foreach (var file in Directory.GetFiles(logPath)) {
				try {
					// For "name.log.zip" this strips ".zip", and the dot search below strips
					// ".log", so archives match the timestamp pattern too.
					var name = Path.GetFileNameWithoutExtension(file);
					if (name == null)
						continue;
					var dot = name.LastIndexOf('.');
					if (dot >= 0)
						name = name.Substring(0, dot);
					// Files whose names do not parse as the timestamp pattern are left untouched.
					if (!DateTime.TryParseExact(name, "yyyyMMdd-HHmmss", null, DateTimeStyles.None, out var date))
						continue;
					// A log younger than 7 days is zipped and then deleted, while an archive
					// younger than 7 days is kept. Anything older than 7 days is deleted without
					// being compressed.
					if (DateTime.Now.Subtract(date).TotalDays < 7 && !CompressFile(file))
						continue;
					File.Delete(file);
				}
				catch (Exception fubar) {
					Logger.E(fubar);
				}
			}
		}

		/// <summary>
		/// The named thread returns at the first await, and the loop then polls every 10 ms on pool
		/// threads without ever ending.
		/// </summary>
		private static async void FileWrite() {
			while (true) {
				await Task.Delay(10);

				LogEventArgs log;
				while (LogLines.TryDequeue(out log)) {
					try {
						var s = log.ToString().LogWordWrap(500);
						if (LogToFileFull) {
							LogFileFull.WriteLine(s);
							LogFileFull.Flush();
						}
						// Only Normal-level events reach the light file. The full file gets every
						// event, word-wrapped at 500.
						if (LogToFileLight && log.Level == LogLevel.Normal) {
							LogFileLight.WriteLine($"{DateTime.Now:dd/MM/yyyy HH:mm:ss.fff} {log.Message}");
							LogFileLight.Flush();
						}
					}
					catch {
						// dropped log
					}
				}
			}
		}

		private static AssemblyName GetEntryAssemblyName() {
			return Assembly.GetEntryAssembly()?.GetName();
		}

		private static List<string> GetLightLogLines() {
			var lines = new List<string>();

			try {
				// FileShare.ReadWrite is needed because the writer still holds the file open for
				// writing. On any failure, the lines read so far are returned, which may be an
				// empty list.
				using (var fstream = File.Open(FilenameLight, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (var reader = new StreamReader(fstream))
					while (!reader.EndOfStream)
						lines.Add(reader.ReadLine());
			}
			catch {
				// dropped log
			}

			return lines;
		}

		private static void Logger_Logging(object sender, LogEventArgs e) {
			try {
				if (LogToFileFull || LogToFileLight)
					LogLines.Enqueue(e);
			}
			catch {
				// dropped log
			}
			try {
				// An event with an error code also goes to the MessageBox callback. A failure
				// there, including a callback that is still null, is swallowed.
				if (e.ErrorCode.HasValue)
					MessageBox(ErrorCodeLocalization.Format(e.ErrorCode.Value, e.Message), e.Level);
			}
			catch {
			}
		}

		private static Task Logger_UserLoggingAsync(object sender, LogEventArgs e) {
			try {
				if (LogToFileFull || LogToFileLight)
					LogLines.Enqueue(e);
			}
			catch {
				// dropped log
			}
			try {
				// Same body as Logger_Logging, returned as an already-completed task.
				if (e.ErrorCode.HasValue)
					MessageBox(ErrorCodeLocalization.Format(e.ErrorCode.Value, e.Message), e.Level);
			}
			catch {
			}
			return Task.FromResult(0);
		}

		private static void OpenLogFile(bool full, string logPath) {
			if (logPath == null) {
				throw new ArgumentNullException(nameof(logPath));
			}

			if (!Directory.Exists(logPath))
				Directory.CreateDirectory(logPath);

			// Both files get the same timestamp name and differ only by extension, which matches
			// the pattern that pruning parses.
			var filename = $"{DateTime.Now:yyyyMMdd-HHmmss}" + (full ? ".kctlog" : ".log");
			// FileMode.Create truncates a file with the same name. FileShare.Read lets
			// GetLightLogLines read it while it is open.
			var writer = new StreamWriter(File.Open(Path.Combine(logPath, filename), FileMode.Create, FileAccess.Write, FileShare.Read));
			if (full)
				LogFileFull = writer;
			else {
				LogFileLight = writer;
				// The light log is read back from the file opened, whatever folder and second.
				FilenameLight = Path.Combine(logPath, filename);
			}
		}

		#endregion
	}
}
