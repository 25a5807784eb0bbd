/*
 * Writes a downloaded update package to a connected tool. RunAsync unpacks the byte array held
 * since construction into named files, or turns a non-ZIP server reply into a FailureException,
 * and then orders the files so that any firmware image comes last. CopyEntriesAsync picks one of
 * three write methods from the tool type, disk name and version, and copies each file in order
 * while reporting progress between 24% and 100%. After each file, except with the PKThenCopy
 * method, it waits for the tool to reappear and swaps in the refreshed tool description. Most
 * failures go to the controller's FailAsync, and the flow then ends with a null next state.
 */
namespace VALLATIA.Portable.Controller.Update.States.Firmware
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using VALLATIA.Portable.ADT.Fallible;
    using VALLATIA.Portable.Application;
    using VALLATIA.Portable.Application.Interfaces;
    using VALLATIA.Portable.Extensions;
    using VALLATIA.Portable.Extensions.Async;
    using VALLATIA.Portable.Log;
    using VALLATIA.Portable.Model.Message;
    using VALLATIA.Portable.Model.Message.Update;
    using VALLATIA.Portable.Model.Tool;
    using VALLATIA.Portable.Model.UI;
    using VALLATIA.Portable.Model;
    using VALLATIA.Portable.Serial.Connections;
    using VALLATIA.Portable;
    using VALLATIA.Portable.ADT;
    using VALLATIA.Portable.Properties;
    using FileInfo = VALLATIA.Portable.Model.ToolUpdate.FileInfo;
    using ToolInfo = VALLATIA.Portable.Model.ToolInfoWithConnection;

    /// <summary>
    /// Copies the files of the downloaded archive to the tool, the firmware last.
    /// </summary>
    public sealed class FirmwareWriteState : State<FirmwareUpdateController>
    {
        /// <summary>
        /// Keeps the raw downloaded bytes, and rejects a null array at once rather than later when
        /// the archive is opened.
        /// </summary>
        public FirmwareWriteState(FirmwareUpdateController controller, byte[] stream) : base(controller) => this.stream = stream ?? throw new ArgumentNullException(nameof(stream));

        /// <summary>
        /// Runs the whole write with the controller's own cancellation token.
        /// </summary>
        public override AsyncFlow<IState> RunFlow() => RunAsync(Controller, Controller.CancellationToken);

        /// <summary>
        /// A FailureException is caught and passed to FailAsync, with ErrorCode.Unknown when it
        /// carries no code; one example is a server error reply in place of an archive.
        /// Cancellation and other exceptions propagate. Otherwise the result is a success with a
        /// null next state, so this state ends the flow.
        /// </summary>
        private async Task<CancellableFallible<IState>> RunAsync(FirmwareUpdateController controller, CancellationToken token)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            Logger.D(LogTag.DeviceUpdate, "Opening archive");
            controller.UpdateStep(UpdateStep.StartingCopy, null);
            Tuple<ErrorCode?, string> failure = null;
            try
            {
                var files = this.Uncompress(controller);
                if (files != null)
                {
                    // Copy the firmware at the end
                    files.Sort(
                        (i1, i2) =>
                        {
                            var firmware1 = IsFirmware(i1.Filename);
                            var firmware2 = IsFirmware(i2.Filename);
                            if (firmware1 == firmware2)
                            {
                                // just compare filename
                                return string.Compare(i1.Filename, i2.Filename, StringComparison.Ordinal);
                            }

                            // Only i2 is firmware here, so i1 sorts first: "a.bin" goes before
                            // "UFWx.bin". Within each group, files keep ordinal name order.
                            if (firmware1 == false)
                            {
                                return -1;
                            }

                            return 1;
                        });
                    await CopyEntriesAsync(controller, files, token);
                }

                controller.UpdateStep(UpdateStep.UpdateCompleted, null);
            }
            catch (FailureException e)
            {
                failure = Tuple.Create<ErrorCode?, string>(e.Code, e.Message);
            }

            if (failure != null)
            {
                await controller.FailAsync(failure.Item1 ?? ErrorCode.Unknown, failure.Item2);
            }

            return FallibleExtensions.Success<IState>(null);
        }

        /// <summary>
        /// A file counts as firmware only by a case-sensitive AGG or UFW prefix; every other name
        /// is an ordinary file.
        /// </summary>
        private static bool IsFirmware(string filename)
        {
            if (filename == null)
            {
                throw new ArgumentNullException(nameof(filename));
            }

            return filename.StartsWith("AGG", StringComparison.Ordinal) || filename.StartsWith("UFW", StringComparison.Ordinal);
        }

        /// <summary>
        /// Copies the files in the given order. The update method is fixed once, from the tool
        /// found at the start. For methods other than PKThenCopy, the tool description is replaced
        /// after each file, because the next copy uses the tool's connection or root path.
        /// </summary>
        private static async Task CopyEntriesAsync(FirmwareUpdateController controller, IReadOnlyList<FileInfo> files, CancellationToken token)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            ToolInfo tool = controller.Tool;
            DeviceUpdateMethod? updateMethod = GetUpdateMethod(tool);
            if (updateMethod == null)
            {
                // this is Mini, but old - unsupported right now
                await controller.FailAsync(ErrorCode.UpdateOldMini, "Cannot update this tool");
                return;
            }

            // With PKThenCopy, the tool must first accept the write-enable command.
            // EnableDiskWriteAsync returns false when there is no connection or the tool is not a
            // Mini.
            if (updateMethod == DeviceUpdateMethod.PKThenCopy && !await EnableDiskWriteAsync(tool, token))
            {
                await controller.FailAsync(ErrorCode.SerialNack, "Error in sending PK");
                return;
            }

            for (int i = 0; i < files.Count; i++)
            {
                try
                {
                    var result = await CopyEntryAsync(controller, tool, files[i], i, files.Count, token, updateMethod.Value);
                    // The failure branch reports through FailAsync, using ErrorCode.Custom when no
                    // code is given, and yields false to end the loop. The success branch reports
                    // the step and end percent produced by CopyEntryAsync.
                    if (!await result.Case(
                        async (error, code) =>
                        {
                            Logger.G("We failed!");
                            // break out of the loop if it says it failed
                            await controller.FailAsync(code ?? ErrorCode.Custom, error);
                            return false;
                        },
                        async t =>
                        {
                            // At this point, we send the update notification.
                            controller.UpdateStep(t.Item1, t.Item2);

                            // Pauses five seconds after each written file; cancelling during the
                            // pause throws out of the loop.
                            await Task.Delay(5 * 1000, token); // 5s for file "close"
                            return true;
                        }))
                    {
                        // fall out of the loop if error
                        break;
                    }

                    // PKThenCopy keeps the same tool description for all files, so it skips the
                    // reconnection wait.
                    if (updateMethod == DeviceUpdateMethod.PKThenCopy)
                    {
                        // no Mini update needed
                        continue;
                    }

                    // UX closes the connection after each file, and the other method reports the
                    // tool as restarting. The loop therefore waits for the tool to reappear and
                    // uses the refreshed description for the next file.
                    tool = await RefreshToolAsync(controller, tool, token);
                }
                catch (IOException e)
                {
                    // An I/O error on one file is logged and reported as an Error step, but the
                    // loop goes on to the next file.
                    Logger.D(LogTag.DeviceUpdate, e);
                    controller.UpdateStep(UpdateStep.Error, null);
                }
            }
        }

        /// <summary>
        /// Polls until the tool can be resolved again: 200 ms before each attempt, plus one more
        /// second after each miss. An exception during a lookup is logged and counted as a miss.
        /// OperationCanceledException is thrown 60 seconds after this call starts, or when the
        /// token is cancelled.
        /// </summary>
        private static async Task<ToolInfo> RefreshToolAsync(FirmwareUpdateController controller, ToolInfo tool, CancellationToken token)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            var timeout = new CancellationTokenSource(millisecondsDelay: 60 * 1000); // 60s after losing connection
            while (true)
            {
                token.ThrowIfCancellationRequested();
                await Task.Delay(200, token); // Allow it to restart
                try
                {
                    var applicationSerial = controller.Application.Serial;

                    // Resolve the device info
                    var info = tool.BluetoothAddress.Value != null ? await (RefreshToolWithAddressAsync(applicationSerial, tool.BluetoothAddress)) :
                        string.IsNullOrWhiteSpace(tool.RootPath) ? await RefreshToolWithPCAsync(applicationSerial, tool.Serial) :
                        await RefreshToolWithDiskAsync(applicationSerial, tool.Serial, "NONEXISTANT");

                    if (info != null)
                    {
                        return info;
                    }

                    await Task.Delay(1 * 1000, token);
                    applicationSerial.Controller.Reset();
                }
                catch (Exception e)
                {
                    Logger.D(LogTag.DeviceUpdate, e);
                }

                // The timeout is only checked after each attempt, so the last attempt can run
                // somewhat past the 60 seconds.
                timeout.Token.ThrowIfCancellationRequested();
            }
        }

        /// <summary>
        /// Chooses the write method. Any non-Mini tool uses CopyThenReboot, and a Mini with a disk
        /// name uses PKThenCopy. A Mini reporting version 10.2 or later uses UX, e.g. "10.2" or
        /// "11.0". "10.1" or an unreadable version gives null, which the caller rejects as an old
        /// Mini.
        /// </summary>
        private static DeviceUpdateMethod? GetUpdateMethod(ToolInfo tool)
        {
            if (tool.Type.IsMini == false)
            {
                return DeviceUpdateMethod.CopyThenReboot;
            }

            if (tool.DiskName != null)
            {
                return DeviceUpdateMethod.PKThenCopy;
            }

            if (TryExtractVersion(tool.Version, out var major, out var minor)
                && (major > 10 || (major == 10 && minor >= 2)))
            {
                return DeviceUpdateMethod.UX;
            }

            return null;
        }

        /// <summary>
        /// Reads the first digits-dot-digits run in the string, so "v10.2.3" gives major 10 and
        /// minor 2. It returns false when there is no dot or either side does not parse; ".5" fails
        /// on the empty major part. On failure, major may still hold a parsed value: "10." leaves
        /// major 10.
        /// </summary>
        public static bool TryExtractVersion(string versionString, out int major, out int minor)
        {
            minor = major = 0;
            if (versionString == null)
            {
                return false;
            }

            var m = VersionRegex.Match(versionString);
            if (!m.Success)
            {
                return false;
            }

            var parts = m.Value.Split('.');
            return parts.Length == 2 && int.TryParse(parts[0], out major) && int.TryParse(parts[1], out minor);
        }

        /// <summary>
        /// Reports this file's share of the progress bar and copies the file with the chosen
        /// method. On success it returns the step to report next together with the end percent of
        /// that share.
        /// </summary>
        private static async Task<Fallible<(UpdateStep, double)>> CopyEntryAsync(
            FirmwareUpdateController controller,
            ToolInfo tool,
            FileInfo file,
            int i,
            int count,
            CancellationToken token,
            DeviceUpdateMethod updateMethod)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            // The files split the range 24-100% evenly. With 4 files, index 1 runs from 24 +
            // 76*1/4 = 43% to 24 + 76*2/4 = 62%. count is not 0 here, because the caller's loop
            // only runs over existing files.
            double startPercent = 24d + (76d * i / count);
            double endPercent = 24d + (76d * (i + 1) / count);

            // The 24% is arbitrary - indicates that some work is being done
            controller.UpdateStep(UpdateStep.CopyingFiles, startPercent);

            Logger.D(LogTag.DeviceUpdate, $"Copying {file.Filename}");
            // The step shown after a successful copy: RebootingDevice for PKThenCopy, otherwise
            // RestartingInRecoveryMode.
            var status = updateMethod == DeviceUpdateMethod.PKThenCopy ? UpdateStep.RebootingDevice : UpdateStep.RestartingInRecoveryMode;
            return (updateMethod == DeviceUpdateMethod.UX
                ? CopyWithUX(controller, tool, file, i, token, startPercent, endPercent)
                : await CopyWithoutUXAsync(controller, tool, file, token))
                .Select(_ => (status, endPercent));
        }

        /// <summary>
        /// Copies the source into destinationDirectory under the source's own file name. File.Copy
        /// is called without overwrite, so an existing file of that name throws IOException, which
        /// the caller's loop catches. Cancellation is only checked once the copy has finished.
        /// </summary>
        private static async Task CopyFileToDeviceAsync(IApplication application, string source, string destinationDirectory, CancellationToken token)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }

            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (destinationDirectory == null)
            {
                throw new ArgumentNullException(nameof(destinationDirectory));
            }

            try
            {
                var path = Path.Combine(destinationDirectory, Path.GetFileName(source));
                Logger.D(LogTag.DeviceUpdate, $"Opened destination: {path}");

                // do in the background (file io)
                await Task.Run(
                    () =>
                    {
                        File.Copy(source, path);
                    });
                Logger.D(LogTag.DeviceUpdate, "Written");
                token.ThrowIfCancellationRequested();
            }
            finally
            {
                Logger.D(LogTag.DeviceUpdate, "Closed");
            }
        }

        /// <summary>
        /// Writes the file's contents to a temporary file named after the archive entry, then
        /// copies that file to the tool's root path. A failure to delete the temporary file is only
        /// logged.
        /// </summary>
        private static async Task<Fallible<Unit>> CopyWithoutUXAsync(FirmwareUpdateController controller, ToolInfo tool, FileInfo file, CancellationToken token)
        {
            var app = controller.Application;
            string source = Path.Combine(Path.GetTempPath(), file.Filename);
            File.WriteAllBytes(source, file.Contents);

            // A tool without a root path cannot receive a file copy, so this returns a failure
            // with the localized connection message.
            if (string.IsNullOrWhiteSpace(tool?.RootPath))
            {
                return new Fallible<Unit>(Loc.Cannot_connect_to_the_cloning_tool, ErrorCode.Custom);
            }

            await CopyFileToDeviceAsync(app, source, tool.RootPath, token);

            try
            {
                File.Delete(source);
            }
            catch (Exception e)
            {
                Logger.D(LogTag.DeviceUpdate, e);
            }

            token.ThrowIfCancellationRequested();
            return default(Unit);
        }

        /// <summary>
        /// Writes the file synchronously over the tool's connection, and turns a Failed&lt;int&gt;
        /// result into a failure with the same error and code. The connection is closed whatever
        /// the outcome, and an error while closing is only logged.
        /// </summary>
        private static Fallible<Unit> CopyWithUX(FirmwareUpdateController controller, ToolInfo tool, FileInfo file, int number, CancellationToken token, double startPercent, double endPercent)
        {
            IConnection connection = tool.Connection;
            if (connection == null)
            {
                return new Fallible<Unit>("Error in opening connection", ErrorCode.SerialNack);
            }

            Logger.G($"Copy start for {file.Filename} at {DateTime.Now}");
            controller.UpdateStep(UpdateStep.CopyingFiles, startPercent);
            // The progress callback updates the UI only when the percent changes, mapped onto this
            // file's share. With start 43 and end 62, 50% gives 43 + 50 * 19 / 100 = 52.5. An
            // initial 0 is skipped, since the start percent was just reported.
            var lastPercent = 0;
            var result = connection.WriteFile(file, number, progress: newPercent =>
                {
                    if (newPercent == lastPercent)
                    {
                        return;
                    }

                    lastPercent = newPercent;
                    controller.UpdateStep(UpdateStep.CopyingFiles, startPercent + (newPercent * (endPercent - startPercent) / 100));
                }, log: VersionInfo.IsDebug) is Failed<int> failed ? new Fallible<Unit>(failed.Error, failed.Code) : new Fallible<Unit>(Unit.Instance);
            Logger.G($"File {file.Filename} written");
            try
            {
                connection.Close();
            }
            catch (Exception e)
            {
                Logger.I(LogTag.DeviceUpdate, e);
            }

            Logger.G("Connection closed");
            token.ThrowIfCancellationRequested();
            Logger.G($"Copy end for {file.Filename} at {DateTime.Now}");
            return result;
        }

        /// <summary>
        /// Enumerates the USB devices again on each call and takes the first one whose serial
        /// matches, or null when none does.
        /// </summary>
        private static async Task<LazyToolInfo> RefreshUSBToolAsync(IApplicationSerial applicationSerial, string serial)
        {
            // WARNING: Enumerate every time
            return await applicationSerial.EnumerateUSBConnected().FirstOrDefaultAsync(info => info.Serial == serial);
        }

        /// <summary>
        /// Sends the write-enable command and waits, with a timeout, for an HK reply. True only
        /// means the roundtrip finished; the reply itself is not inspected. Returns false without
        /// sending anything when the connection is missing or the tool is not a Mini.
        /// </summary>
        private static async Task<bool> EnableDiskWriteAsync(ToolInfo tool, CancellationToken token)
        {
            if (tool?.Connection == null || tool.Type.IsMini == false)
            {
                return false;
            }

            await tool.Connection.RoundtripWithTimeoutAsync<HK>(PK.EnableWrite, token);
            return true;
        }

        /// <summary>
        /// Reads every entry fully into memory as its name, without folder path, plus its bytes. An
        /// entry that fails with an I/O error is logged, reported as an Error step and left out,
        /// and the remaining entries are still read.
        /// </summary>
        private static List<FileInfo> Uncompress(FirmwareUpdateController controller, IEnumerable<ZipArchiveEntry> entries)
        {
            if (entries == null)
            {
                throw new ArgumentNullException(nameof(entries));
            }

            var files = new List<FileInfo>();
            foreach (ZipArchiveEntry entry in entries)
            {
                try
                {
                    Logger.D(LogTag.DeviceUpdate, $"Uncompressing {entry.Name}");
                    byte[] data;
                    using (var stream = entry.Open())
                    {
                        data = stream.ReadAllBytes();
                    }

                    var filename = entry.Name;
                    files.Add(new FileInfo(filename, data));
                }
                catch (IOException e)
                {
                    Logger.D(LogTag.DeviceUpdate, e);
                    controller.UpdateStep(UpdateStep.Error, null);
                }
            }

            return files;
        }

        /// <summary>
        /// Returns the refreshed tool only when its root directory exists and the named file is
        /// absent there. Returns null when the USB tool or its root path is not found.
        /// </summary>
        private static async Task<ToolInfo> RefreshToolWithDiskAsync(IApplicationSerial applicationSerial, string serial, string filename)
        {
            var tool = await RefreshUSBToolAsync(applicationSerial, serial);
            if (string.IsNullOrEmpty(tool?.RootPath))
            {
                return null;
            }

            var hasPath = Directory.Exists(tool.RootPath);
            var hasFile = File.Exists(Path.Combine(tool.RootPath, filename));
            return hasPath && !hasFile ? await tool.ToToolInfoAsync().OrDefault() : default;
        }

        /// <summary>
        /// Accepts the USB tool only once it reports a non-blank hardware serial.
        /// </summary>
        private static async Task<ToolInfo> RefreshToolWithPCAsync(IApplicationSerial applicationSerial, string serial)
        {
            var tool = await RefreshUSBToolAsync(applicationSerial, serial);

            return (tool != null && !string.IsNullOrWhiteSpace(await tool.HardwareSerial))
                ? await tool.ToToolInfoAsync().OrDefault()
                : default;
        }

        /// <summary>
        /// Works like the USB check, but finds the tool by its Bluetooth address.
        /// </summary>
        private static async Task<ToolInfo> RefreshToolWithAddressAsync(IApplicationSerial applicationSerial, BluetoothAddress address)
        {
            var tool = await applicationSerial.GetBluetoothByAddress(address);

            return (tool != null && !string.IsNullOrWhiteSpace(await tool.HardwareSerial))
                ? await tool.ToToolInfoAsync().OrDefault()
                : default;
        }

        /// <summary>
        /// Opens the downloaded bytes as a ZIP archive, reading the entries inside the using block
        /// while the memory stream is still open. Bytes that are not a ZIP are read as a UTF-8
        /// server reply, and that path always ends in a FailureException. A digits|message reply
        /// gives a Custom error with the server's code and message; anything else gives
        /// UpdateUnexpectedAnswer.
        /// </summary>
        private List<FileInfo> Uncompress(FirmwareUpdateController controller)
        {
            using (var memoryStream = new MemoryStream(this.stream))
            {
                try
                {
                    ZipArchive archive = new ZipArchive(memoryStream);
                    var entries = archive.Entries;
                    return entries == null ? null : Uncompress(controller, entries);
                }
                catch (InvalidDataException)
                {
                    // this isn't a zip; instead, we got back an error (hopefully)
                    string result = Encoding.UTF8.GetString(this.stream, 0, this.stream.Length);
                    Logger.D(LogTag.DeviceUpdate, $"Not a ZIP: {result.ToChromaticString()}");

                    if (!ErrorRegex.IsMatch(result))
                    {
                        throw new FailureException(ErrorCode.UpdateUnexpectedAnswer, $"Invalid data: {result.ToChromaticString()}");
                    }

                    Match match = ErrorRegex.Match(result);
                    if (match.Groups.Count < 2)
                    {
                        // Surprising value.
                        throw new FailureException(ErrorCode.UpdateUnexpectedAnswer, $"Invalid data: {result.ToChromaticString()}");
                    }

                    Group codeValue = match.Groups[1];
                    Group messageValue = match.Groups[2];
                    // For a reply "12|Bad request", group 1 is "12" and group 2 is "Bad request".
                    var message = string.Format(Loc.Error__0__from_server___1_, codeValue, messageValue);
                    throw new FailureException(ErrorCode.Custom, message);
                }
            }
        }

        /// <summary>
        /// UX writes through the tool's connection. CopyThenReboot and PKThenCopy both copy files
        /// to the tool's root path, and PKThenCopy sends a write-enable command first.
        /// </summary>
        private enum DeviceUpdateMethod
        {
            UX,
            CopyThenReboot,
            PKThenCopy
        }

        private readonly byte[] stream;

        /// <summary>
        /// Matches digits, a pipe, and a message that runs to the end of the reply. The match need
        /// not start at the beginning of the reply, and the digit group may be empty.
        /// </summary>
        private static readonly Regex ErrorRegex = new Regex("([0-9]*)\\|(.+)$");
        private static readonly Regex VersionRegex = new Regex("[0-9]*\\.[0-9]*");
    }
}
