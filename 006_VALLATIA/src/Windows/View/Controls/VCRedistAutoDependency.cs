/*
 * Checks for the platform's C++ runtime and offers to download and run its installer when the
 * runtime is absent. RegistryCheckAndInstall reads the runtime's registry key and, if the runtime
 * is missing or too old, raises BadImageFormatException inside SafeWrapper. That path asks the
 * user and, on OK, opens a modal dialog whose Loaded event starts an async WebClient download into
 * the temp folder. Completion closes the dialog, runs the installer elevated and restarts the app
 * when the installer exits, while closing the dialog early cancels and disposes the client. Each
 * step is reported to the server under the log command given to the constructor.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using VALLATIA.Portable;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Properties;
using JObject = Newtonsoft.Json.Linq.JObject;
using Microsoft.Win32;

namespace VALLATIA.Windows.View.Controls
{
    internal class VCRedistAutoDependency
    {
        /// <summary>
        /// The lowest accepted value of the registry "Major" entry.
        /// </summary>
        private static readonly int RequiredVersion = 14;
        
        private VCRedistAutoDependencyDialog Dialog;
        private WebClient Client;
        private readonly bool Is64Bit;
        private string FilePath;
        private double TotalBytes;
        private readonly string LogCmd;

        private string Arch
        {
            get
            {
                return this.Is64Bit ? "x64" : "x86";
            }
        }

        private string FileName
        {
            get
            {
                return $"vc_redist.{Arch}.exe";
            }
        }

        private Uri VsRedistUrl
        {
            get
            {
                return new Uri($"https://aka.ms/vs/16/release/{FileName}");
            }
        }

        public VCRedistAutoDependency(string logCmd, bool is64Bit)
        {
            this.LogCmd = logCmd;
            this.Is64Bit = is64Bit;
        }

        public void RegistryCheckAndInstall()
        {
            this.SafeWrapper(() =>
            {
                // A 32-bit runtime seen from a 64-bit process is registered under the Wow6432Node
                // view, so the key path depends on both bitnesses.
                var key = !this.Is64Bit && Environment.Is64BitProcess
                      ? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\14.0\VC\Runtimes\" + this.Arch)
                      : Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\14.0\VC\Runtimes\" + this.Arch);
                
                // if not exist, then install anyway
                var installed = (key?.GetValue("Installed") as int?).GetValueOrDefault() > 0;
                // A missing key or value reads as 0, so both checks fail and installation is
                // offered.
                var versionGreater = (key?.GetValue("Major") as int?).GetValueOrDefault() >= RequiredVersion;

                // Throwing this exception type sends a failed check into the same catch path that
                // SafeWrapper uses for a real load failure.
                if (!installed || !versionGreater) throw new BadImageFormatException();

                return null as object;
            });
        }

        protected T SafeWrapper<T>(Func<T> func)
        {
            try
            {
                return func();
            }
            catch (BadImageFormatException)
            {
                // Cancel is the default button, so pressing Enter declines the download.
                if (MessageBox.Show(Loc.MissingDependency_Confirm, Loc.MissingDependency_Title, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                {
                    this.LogToServer($"Missing dependency: start download {this.VsRedistUrl}");
                    this.DownloadVCRedist();
                }
                else
                {
                    this.LogToServer($"Missing dependency: user won't resolve!");
                }

                // The exception is always rethrown, even after a download, so the caller still
                // sees the failure once the modal dialog has closed.
                throw;
            }
        }

        protected void LogToServer(string message, bool result = true)
        {
            App.Current.ToServerUtils().SendLogAsync(this.LogCmd, new JObject {{"msg", message}, {"result", result}}, () => null);
        }

        protected void DownloadVCRedist()
        {
            this.FilePath = Path.Combine(Path.GetTempPath(), this.FileName);
            // Any earlier download is removed first, and File.Delete does not throw when the file
            // is absent.
            File.Delete(this.FilePath);
            
            this.Dialog = new VCRedistAutoDependencyDialog();
            this.Dialog.label.Content = Loc.MissingDependency_Downloading;
            this.Dialog.Title = Loc.MissingDependency_Title;
            this.Dialog.Loaded += this.Dialog_Loaded;
            this.Dialog.Closed += this.Dialog_Closed;
            // ShowDialog blocks until the dialog closes, which happens either on download
            // completion or when the user closes it.
            this.Dialog.ShowDialog();
        }

        protected void FixSecurityProtocols()
        {
            try
            {
                // If the runtime rejects this combined protocol value, the fallback sets TLS 1.0,
                // 1.1 and 1.2 explicitly.
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)16320;
            }
            catch (NotSupportedException)
            {
                ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12);
            }
        }

        protected void Dialog_Loaded(object sender, RoutedEventArgs e)
        {
            this.Client = new WebClient();
            this.Client.DownloadProgressChanged += this.Client_DownloadProgressChanged;
            this.Client.DownloadFileCompleted += this.Client_DownloadFileCompleted;
            this.FixSecurityProtocols();
            // The download starts only once the dialog is loaded, so progress events always find
            // the progress bar.
            this.Client.DownloadFileAsync(this.VsRedistUrl, this.FilePath);
        }

        protected void Dialog_Closed(object sender, EventArgs e)
        {
            // Closing the dialog cancels a running download, and the completion handler then sees
            // Cancelled and returns.
            this.Client?.CancelAsync();
            this.Client?.Dispose();
            this.Client = null;
        }

        protected void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            this.TotalBytes = e.TotalBytesToReceive;
            // For example, 512 of 2048 bytes gives 25, which is truncated to an integer for the
            // progress bar.
            var perc = e.BytesReceived / this.TotalBytes * 100;
            this.Dialog.progressBar.Value = Int32.Parse(Math.Truncate(perc).ToString());
        }

        protected void Client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Cancelled) return;
            // Closing here also runs Dialog_Closed, which disposes the client.
            this.Dialog.Close();
            if(e.Error != null)
            {
                this.LogToServer($"Missing dependency: download not completed of {this.VsRedistUrl} with error {e.Error.Message}", false);
                MessageBox.Show(e.Error.Message, Loc.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            this.LogToServer($"Missing dependency: download completed, installing {this.FilePath} ({this.TotalBytes} bytes)");

            // The "runas" verb asks for elevation, and the arguments run the installer unattended
            // with progress shown and no reboot.
            var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = this.FilePath,
                    Verb = "runas",
                    Arguments = "/install /passive /norestart"
                },
                EnableRaisingEvents = true 
            };
            // EnableRaisingEvents must be set, or Exited would not fire and the restart would
            // never happen.
            process.Exited += Process_Exited;
            process.Start();


        }

        protected void Process_Exited(object sender, EventArgs e)
        {
            // The app restarts so that it loads again with the newly installed runtime.
            Shared.App.Current.Restart();
        }
    }
}
