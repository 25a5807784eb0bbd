/*
 * Lets the user download, update and launch a separate executable for the chosen application. A
 * Continue click disconnects the serial tool and runs PageManagerAsync, which asks the server
 * about the executable and then launches the installed copy, offers an update, or offers a first
 * download. A confirmed download goes through WebClient into the system temp folder. When it
 * completes, the zip is extracted into a _TMP sibling folder, swapped into place through a
 * _TOREMOVE folder, and the new executable name is persisted. The progress bar gives the download
 * the first 75% and extraction the rest; the launched process receives the stored token, language
 * and an optional staging flag as slash-style arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT;
using VALLATIA.Portable.Application;
using static VALLATIA.Portable.Application.CloningPage;
using static VALLATIA.Portable.Application.StakApp;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Message.Led;
using VALLATIA.Portable.Model.ToolUpdate;
using VALLATIA.Portable.View.Reactive;
using VALLATIA.Windows.View.Controls;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static VALLATIA.Portable.Application.StakAppNameExtensions;
using VALLATIA.Portable.Properties;
using Path = System.IO.Path;
using FileInfo = VALLATIA.Portable.Model.ToolUpdate.FileInfo;

namespace VALLATIA.Windows.View.Pages
{
    public partial class StakDownloadPage : CrossPage
    {
        #region static

        /// <summary>
        /// Root folder under the user's local application data that holds one subfolder per
        /// application; every folder path below is built from it.
        /// </summary>
        private static string LocalPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Branolio");

        /// <summary>
        /// Folder name only, without the root; it is used to build the folder-relative executable
        /// names that get persisted.
        /// </summary>
        private string ApplicationFolder
        {
            get { return FolderName(ApplicationName); }
        }

        public string ApplicationFolderPath
        {
            get { return FolderPath(ApplicationName); }
        }

        /// <summary>
        /// Extraction target: a new version is unpacked here first and only moved over
        /// ApplicationFolderPath once extraction has finished.
        /// </summary>
        private string ApplicationFolderTemporaryPath
        {
            get { return FolderPath(ApplicationName, "_TMP"); }
        }

        /// <summary>
        /// Holds the previous install during the swap so the new folder can take its name, and is
        /// deleted afterwards.
        /// </summary>
        private string ApplicationFolderToRemovePath
        {
            get { return FolderPath(ApplicationName, "_TOREMOVE"); }
        }

        public static Name[] ApplicationNames()
        {
            return Enum.GetValues(typeof(Name)).Cast<Name>().Select(name => name).ToArray();
        }

        /// <summary>
        /// Upper-cases the enum name and appends the optional suffix, e.g. a member named Demo with
        /// "_TMP" gives "DEMO_TMP".
        /// </summary>
        private static string FolderName(Name name, string suffix = null)
        {
            return name.ToString().ToUpper() + suffix;
        }

        private static string FolderPath(Name name, string suffix = null)
        {
            return Path.Combine(LocalPath, FolderName(name, suffix));
        }

        public static string AppFolderPath(Name appName)
        {
            return FolderPath(appName);
        }
        #endregion
        #region members

        /// <summary>
        /// Page navigated to when the user declines, when no executable is known, or after the
        /// process exits while the current page is OBD.
        /// </summary>
        private CloningPage CancelPage;
        private readonly Name ApplicationName;
        private WebClient WebClient;
        private bool FromUpdatingPage = false;
        /// <summary>
        /// Download URL, either absolute or prefixed with ServerSettings.Uri; PageManagerAsync sets
        /// it before the download or update buttons are shown.
        /// </summary>
        private string RemotePath = string.Empty;
        private string LocalTempPath = Path.GetTempPath();
        /// <summary>
        /// Executable path relative to LocalPath, e.g. "DEMO\app.exe", as read back from
        /// persistence.
        /// </summary>
        private string StakFileName = string.Empty;
        /// <summary>
        /// Executable name from the latest successful server answer; it is persisted only after a
        /// download has been installed.
        /// </summary>
        private string StakFileNameTemporary = string.Empty;
        /// <summary>
        /// Share of the progress bar given to the download; extraction fills the remaining 0.25.
        /// </summary>
        private double DownloadingPercFactor = 0.75;

        #endregion

        #region constructor

        public StakDownloadPage(Name appName, CloningPage cancelPage)
        {
            ApplicationName = appName;
            CancelPage = cancelPage;

            InitializeComponent();
            // Runs the Visual C++ runtime registry check and install at construction, before the
            // page is shown.
            CheckVCRedist();
        }

        private void CheckVCRedist()
        {
            new VCRedistAutoDependency(logCmd: "app_logs.stak_dependency", is64Bit: Environment.Is64BitOperatingSystem).RegistryCheckAndInstall();
        }
        #endregion
        #region events

        private void CrossPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Hides every panel first, then shows only the disclaimer, whose checkbox and Continue
            // button come from the stored acceptance.
            DisplayAll(false);
            DisplayDisclaimer(true);

        }

        void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
            DisconnectTool();
            // DisconnectTool is async void, so this call starts while the disconnect may still be
            // awaiting the LED roundtrip.
            PageManagerAsync();
        }

        private async void DisconnectTool()
        {
            // The LED reset message is sent only while a tool is identified; Disconnect runs in
            // either case.
            if(App.Current.Serial.Controller.ToolInfo != null) {
                await App.Current.Serial.Controller.RoundtripAsync<HL>((_, __) => default(Unit), PL.CreatePL(PL.Led.None, PL.LedAction.Set), CancellationToken.None);
            }

            App.Current.Serial.Controller.Disconnect();
        }

        /// <summary>
        /// Consensi di utilizzo di STAK
        /// </summary>
        private void AcceptCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked counts as not accepted; the choice is stored per application and
            // gates the Continue button.
            bool accept = ((CheckBox)sender).IsChecked.GetValueOrDefault();
            App.Current.Persistence.StoreStakDisclaimer(ApplicationName, accept);
            continueButton.IsEnabled = accept;
        }

        private void StakDownloadNo_Click(object sender, RoutedEventArgs e)
        {
            NavigateBack();
        }

        private void StakDownloadYes_Click(object sender, RoutedEventArgs e)
        {
            string fileName = string.Empty;
            Uri uri = new Uri(RemotePath);
            // The local file name is the last segment of the URL path, so a URL path ending in
            // /files/stak.zip is saved as stak.zip in the temp folder.
            fileName = System.IO.Path.GetFileName(uri.LocalPath);

            if (!Directory.Exists(LocalPath))
            {
                Directory.CreateDirectory(LocalPath);
            }

            WebClient = new WebClient();
            WebClient.DownloadProgressChanged += Client_DownloadProgressChanged;
            WebClient.DownloadFileCompleted += Client_DownloadFileCompleted;

            DisplayAll(false);
            stakStatusTextBlock.Text = Loc.Download_in_progress;
            DisplayInDownloading(true);

            // The menu stays disabled until the download is cancelled or fully installed.
            App.Current.UI.DisableMenu();
            // Keeps the matching prompt text visible but hides its buttons while the transfer
            // runs.
            if (FromUpdatingPage)
            {
                DisplayUpdating(true);
                DisplayUpdateButtons(false);
            }
            else
            {
                DisplayDownloading(true);
                DisplayDownloadingButtons(false);
            }

            WebClient.DownloadFileAsync(uri, Path.Combine(LocalTempPath, fileName));
        }

        private void StakUpdateNo_Click(object sender, RoutedEventArgs e)
        {
            // Declining the update launches the already installed executable found by
            // PageManagerAsync.
            StakLaunchManager(Path.Combine(LocalPath, StakFileName));
        }

        private void StakDownloadCancel_Click(object sender, RoutedEventArgs e)
        {
            if (WebClient != null)
            {
                // Cancelling raises DownloadFileCompleted with Cancelled set, so the completion
                // handler does not install anything.
                WebClient.CancelAsync();
                WebClient.Dispose();
            }

            // Removes the partial file, then restores whichever prompt was shown before the
            // download started.
            DeleteFileInDownload();
            DisplayAll(false);

            if (FromUpdatingPage) { DisplayUpdating(true); }
            else { DisplayDownloading(true); }

            App.Current.UI.EnableMenu();
        }

        private async void SupportChatButton_Click(object sender, RoutedEventArgs e)
        {
            await App.Current.Navigation.NavigateToAsync(new SupportChat());
        }
        #endregion
        #region downloader

        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Disposes the client and clears the field so a later cancel click does not reuse it.
            if (WebClient != null)
            {
                WebClient.Dispose();
                WebClient = null;
            }

            DownloadManagementAsync(e);
        }

        private async void DownloadManagementAsync(AsyncCompletedEventArgs e)
        {
            // A cancelled or failed download leaves the folders and the persisted executable name
            // untouched.
            if (!e.Cancelled
                && e.Error == null)
            {
                // Leftovers from an earlier interrupted swap are cleared, so extraction starts
                // into an empty _TMP folder.
                if (Directory.Exists(ApplicationFolderToRemovePath)) { Directory.Delete(ApplicationFolderToRemovePath, true); }
                if (Directory.Exists(ApplicationFolderTemporaryPath)) { Directory.Delete(ApplicationFolderTemporaryPath, true); }

                // Extraction runs on a worker thread; UncompressProcessAsync marshals its UI
                // updates back through App.Current.UI.
                await Task.Run((async () =>
                {
                    await UncompressProcessAsync();
                }));

                // Swap order: the current install becomes _TOREMOVE, then _TMP takes the
                // application folder name, so the old copy is never overwritten in place.
                if (Directory.Exists(ApplicationFolderPath)) { Directory.Move(ApplicationFolderPath, ApplicationFolderToRemovePath); }
                if (Directory.Exists(ApplicationFolderTemporaryPath)) { Directory.Move(ApplicationFolderTemporaryPath, ApplicationFolderPath); }

                // StakFileNameTemporary was set by the last successful
                // RetrieveStakApplicationAsync call, so the stored name matches the version just
                // installed.
                App.Current.Persistence.StoreStakExecUpdatesTime(ApplicationName, DateTime.Now);
                // Salva executable
                App.Current.Persistence.StoreStakExecName(ApplicationName, StakFileNameTemporary);

                DeleteFileInDownload();
                if (Directory.Exists(ApplicationFolderToRemovePath)) { Directory.Delete(ApplicationFolderToRemovePath, true); }

                DisplayAll(false);
                App.Current.UI.EnableMenu();

                // Re-runs the checks, which now find the installed file and launch it or offer a
                // further update.
                PageManagerAsync();
            }
        }

        private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Received and total byte counts are turned into a percentage and then scaled by
            // DownloadingPercFactor, e.g. half the bytes gives 50 * 0.75 = 37.5, shown as 37.
            double bytesIn = double.Parse(e.BytesReceived.ToString());
            double totalBytes = double.Parse(e.TotalBytesToReceive.ToString());

            var percentage = bytesIn / totalBytes * 100;
            percentage = percentage * DownloadingPercFactor;

            progressBar.Value = int.Parse(Math.Truncate(percentage).ToString());
        }
        #endregion
        #region pagemanagement

        private void NavigateBack()
        {
            App.Current.Navigation.NavigateToAsync(CancelPage);
        }

        /// <summary>
        /// Chooses between three outcomes: launch the installed executable, offer an update, or
        /// offer a first download; with no executable name known at all, it shows a message and
        /// navigates back.
        /// </summary>
        private async void PageManagerAsync()
        {
            // Define runtime data
            string localFilePath = string.Empty;
            string localVersion = string.Empty;
            StakApplication application = null;

            // When no executable name is stored yet, the server is asked without a version and its
            // exec name is saved relative to the application folder.
            if (string.IsNullOrWhiteSpace(App.Current.Persistence.RetrieveStakExecName(ApplicationName)))
            {
                // Nome applicazione non ancora memorizzato
                application = await RetrieveStakApplicationAsync(ApplicationName);

                if (!string.IsNullOrWhiteSpace(application?.ExecName))
                {
                    App.Current.Persistence.StoreStakExecName(ApplicationName, Path.Combine(ApplicationFolder, application.ExecName));
                }
            }


            // Verifica l'esistenza dell'applicazione
            StakFileName = App.Current.Persistence.RetrieveStakExecName(ApplicationName);

            // Reads the name back from persistence, so this check covers both a previously stored
            // name and the one just saved.
            if (!string.IsNullOrWhiteSpace(StakFileName))
            {
                // Nome applicazione memorizzato
                localFilePath = Path.Combine(LocalPath, StakFileName);

                // Path dell'applicazione stak
                if (File.Exists(localFilePath))
                {
                    // Applicazione stak presente in locale
                    App.Current.Persistence.RetrieveStakExecUpdatesTime(ApplicationName);

                    // Controlla la versione attualmente in uso
                    localVersion = StakVersion(localFilePath).TrimEnd(Environment.NewLine.ToCharArray());
                    // The server is asked with the installed version; a non-empty Url in the
                    // answer means a newer package exists.
                    application = await RetrieveStakApplicationAsync(ApplicationName, localVersion);
                    if (!string.IsNullOrWhiteSpace(application?.Url))
                    {
                        // Esiste un aggiornamento
                        DisplayAll(false);
                        DisplayUpdating(true);

                        // An absolute http or https URL is used as is; otherwise the server base
                        // URI is prepended.
                        RemotePath = application.Url.StartsWith("http") ? application.Url : ServerSettings.Uri + application.Url;
                        FromUpdatingPage = true;
                        // Stops here and waits for the user to pick update or no update.
                        return;
                    }

                    // Esegui stak
                    App.Current.Persistence.StoreStakExecUpdatesTime(ApplicationName, DateTime.Now);
                    StakLaunchManager(localFilePath);
                }
                else
                {
                    // Non esiste lo stak in locale
                    if (application == null)
                    {
                        // Reuses the answer from the first server call when it was already made in
                        // this run.
                        application = await RetrieveStakApplicationAsync(ApplicationName);
                    }
                    DisplayAll(false);
                    DisplayDownloading(true);
                    DisplayDownloadingButtons(true);

                    RemotePath = application.Url.StartsWith("http") ? application.Url : ServerSettings.Uri + application.Url;
                    FromUpdatingPage = false;
                }
                return;
            }
            else
            {
                await App.Current.UI.MessageAsync(Loc.Software_update_not_available);
                NavigateBack();
            }
        }

        /// <summary>
        /// Replaces the download and update panels with the disclaimer, then starts the executable
        /// with the session token, UI language and, on staging servers, an extra flag.
        /// </summary>
        private void StakLaunchManager(string filePath)
        {
            // Avvia Stak
            DisplayAll(false);
            DisplayDisclaimer(true);

            var arguments = new Dictionary<string, string> { { "authentication_token", App.Current.Persistence.RetrieveRawToken() }, { "lang", Properties.Settings.Default.Language } };
            if (ServerSettings.IsStaging)
            {
                arguments.Add("staging", string.Empty);
            }

            StakRun(filePath, arguments);
        }
        #endregion
        #region displaying

        /// <summary>
        /// Text blocks are Hidden so they keep their layout space, while buttons and the progress
        /// bar are Collapsed; callers hide everything this way and then show one panel.
        /// </summary>
        private void DisplayAll(bool show)
        {
            stakDownloadTextBlock.Visibility = show ? Visibility.Visible : Visibility.Hidden;
            stakDownloadYes.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            stakDownloadNo.Visibility = show ? Visibility.Visible : Visibility.Collapsed;

            stakUpdateTextBlock.Visibility = show ? Visibility.Visible : Visibility.Hidden;
            stakUpdateYes.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            stakUpdateNo.Visibility = show ? Visibility.Visible : Visibility.Collapsed;

            progressBar.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            stakDownloadCancel.Visibility = show ? Visibility.Visible : Visibility.Hidden;
            stakStatusTextBlock.Visibility = show ? Visibility.Visible : Visibility.Collapsed;

            stakDisclaimer.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        private void DisplayDownloadingButtons(bool show)
        {
            stakDownloadYes.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            stakDownloadNo.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        private void DisplayUpdateButtons(bool show)
        {
            stakUpdateYes.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            stakUpdateNo.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        private void DisplayDownloading(bool show)
        {
            stakDownloadTextBlock.Visibility = show ? Visibility.Visible : Visibility.Hidden;
            stakDownloadYes.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            stakDownloadNo.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        private void DisplayUpdating(bool show)
        {
            stakUpdateTextBlock.Visibility = show ? Visibility.Visible : Visibility.Hidden;
            stakUpdateYes.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            stakUpdateNo.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        private void DisplayInDownloading(bool show)
        {
            progressBar.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            stakDownloadCancel.Visibility = show ? Visibility.Visible : Visibility.Hidden;
            stakStatusTextBlock.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        private void DisplayDisclaimer(bool show)
        {
            stakDisclaimer.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            // Restores the stored acceptance, so a user who accepted before can continue at once.
            bool accept = App.Current.Persistence.RetrieveStakDisclaimer(ApplicationName);
            acceptCheckBox.IsChecked = accept;
            continueButton.IsEnabled = accept;
        }
        #endregion
        #region expolorer

        private string StakVersion(string filePath)
        {
            var fileInfo = FileVersionInfo.GetVersionInfo(filePath);

            return string.Format("{0}.{1}.{2}.{3}", fileInfo.FileMajorPart, fileInfo.FileMinorPart, fileInfo.FileBuildPart, fileInfo.FilePrivatePart);
        }

        private void StakRun(string filePath, Dictionary<string, string> arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo
            {
                FileName = filePath
            };

            // The stored version is compared with the file's version so that it is persisted only
            // when it has changed.
            var previousVersion = App.Current.Persistence.RetrieveStakVersion(ApplicationName);
            var currentVersion = StakVersion(filePath);
            
            if (arguments.Count > 0)
            {
                // Keys with a value become /key=value and keys with an empty value become /key
                // alone, e.g. "/lang=en /staging".
                start.Arguments = string.Join(" ",
                    arguments.Select(x => !string.IsNullOrWhiteSpace(x.Value) ? ("/" + x.Key + "=" + x.Value) : ("/" + x.Key)));
            }

            Logger.D($"Launching STAK: {start.FileName}");

            var process = new Process()
            {
                StartInfo = start,
                EnableRaisingEvents = true,
            };
            process.Exited += Process_Exited;

            try
            {
                // While the process runs, Continue is hidden and the support chat button is shown;
                // the new version is stored only after a successful start.
                process.Start();
                continueButton.Visibility = Visibility.Hidden;
                continueButton.IsEnabled = false;
                supportChatButton.Visibility = Visibility.Visible;
                if (currentVersion != previousVersion)
                {
                    App.Current.Persistence.StoreStakVersion(ApplicationName, currentVersion);
                }
            }
            catch (Exception ex)
            {
                // On a failed start, Continue is shown again so the user can retry.
                App.Current.UI.MessageAsync(ex.Message);
                supportChatButton.Visibility = Visibility.Hidden;
                continueButton.IsEnabled = true;
                continueButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Process.Exited is raised off the UI thread, so the button change is marshalled through
        /// InvokeAsync.
        /// </summary>
        private void Process_Exited(object sender, EventArgs e)
        {
            App.Current.UI.InvokeAsync(() => continueButton.IsEnabled = true);

            // Exit code 764528 opens the Market page with "stak" instead of the usual return.
            if ((sender as Process).ExitCode == 764528)
            {
                App.Current.Navigation.NavigateToAsync(new VALLATIA.Portable.Application.CloningPage
                    .Market("stak"));
                return;
            }

            if ((App.Current.Navigation.CurrentPage as ObservableProperty<CloningPage>).Value is OBD) NavigateBack();
        }
        #endregion
        #region downloading

        private void DeleteFileInDownload()
        {
            // Deletes the downloaded archive from the temp folder, using the same file name as
            // StakDownloadYes_Click.
            if (File.Exists(Path.Combine(LocalTempPath, System.IO.Path.GetFileName(new Uri(RemotePath).LocalPath)))) { File.Delete(Path.Combine(LocalTempPath, System.IO.Path.GetFileName(new Uri(RemotePath).LocalPath))); }
        }
        #endregion
        #region uncompressing

        /// <summary>
        /// Reads every entry of the zip into memory; a file that is not a valid zip yields an empty
        /// list, so nothing is extracted.
        /// </summary>
        private List<FileInfo> Uncompress(string filePath)
        {
            // Di fatto è per estrae l'archivio scaricato.
            using (var fileStream = new FileStream(filePath, FileMode.Open))
            {
                try
                {
                    var archive = new ZipArchive(fileStream);
                    var entries = archive.Entries;
                    return entries == null ? null : Uncompress(entries);
                }
                catch (InvalidDataException)
                {
                    // Manage warning file not zip valido, file vuoto o inesistente
                    return new List<FileInfo>();
                }
            }
        }

        /// <summary>
        /// Entries whose stream throws IOException are skipped silently; the others are returned
        /// with their full archive path and bytes.
        /// </summary>
        private static List<FileInfo> Uncompress(IEnumerable<ZipArchiveEntry> entries)
        {
            if (entries == null) throw new ArgumentNullException(nameof(entries));

            var list = new List<FileInfo>();

            foreach (var entry in entries)
            {
                try
                {
                    byte[] buffer;
                    using (var stream = entry.Open())
                    {
                        buffer = stream.ReadAllBytes();
                    }

                    string name = entry.FullName;
                    list.Add(new FileInfo(name, buffer));
                }
                catch (IOException) { }
            }

            return list;
        }

        private async Task UncompressProcessAsync()
        {
            // Once extraction starts, the download can no longer be cancelled.
            await App.Current.UI.InvokeAsync(() => stakDownloadCancel.Visibility = Visibility.Hidden);
            await App.Current.UI.InvokeAsync(() => stakStatusTextBlock.Text = Loc.Uncompress_in_progress);

            Uri uri = new Uri(RemotePath);
            string fileName = System.IO.Path.GetFileName(uri.LocalPath);
            var list = Uncompress(Path.Combine(LocalTempPath, fileName));

            int step = 1;
            double percentage = 0;
            foreach (var item in list)
            {
                // Entries that would resolve outside the _TMP folder get a null path and are
                // skipped.
                var targetPath = EntryPath(ApplicationFolderTemporaryPath, item.Filename);
                if (targetPath == null)
                {
                    continue;
                }

                var saveTo = new System.IO.FileInfo(targetPath).DirectoryName;

                // Names ending in a slash are directory entries; they only create the folder and
                // do not advance the progress step.
                if (item.Filename.EndsWith(@"\") || item.Filename.EndsWith(@"/"))
                {
                    Directory.CreateDirectory(saveTo);
                    continue;
                }
                else
                {
                    if (!Directory.Exists(saveTo))
                    {
                        Directory.CreateDirectory(saveTo);
                    }
                    File.WriteAllBytes(targetPath, item.Contents);
                }

                // Starts from 75 and adds the file share with integer division first, e.g. with 4
                // entries step 1 gives 75 + 25 * 0.25 = 81.25, shown as 81.
                percentage = (100 * DownloadingPercFactor) + (step * 100 / list.Count * (1 - DownloadingPercFactor));
                App.Current.UI.Invoke(() => progressBar.Value = int.Parse(Math.Truncate(percentage).ToString()));

                step++;
            }

            // Forces the bar to 100 however many entries were written.
            App.Current.UI.Invoke(() => progressBar.Value = 100);
        }

        private static string EntryPath(string baseFolder, string entryName)
        {
            // Adds a trailing separator so a sibling such as DEMO_TMP2 cannot pass the prefix test
            // for DEMO_TMP.
            var root = Path.GetFullPath(baseFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }

            // Resolves dot segments before the check, e.g. "../x.txt" points outside the root and
            // returns null.
            var fullPath = Path.GetFullPath(Path.Combine(root, entryName));
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }
        #endregion
        #region retriever

        /// <summary>
        /// Stak application
        /// </summary>
        class StakApplication
        {
            [JsonProperty("url")]
            public string Url { get; set; }
            
            [JsonProperty("exec_name")]
            public string ExecName { get; set; }
        }

        /// <summary>
        /// Richiede l'url relativo allo stak.
        /// Quindi la path sarà Portale + Stak.zip
        /// </summary>
        private async Task<StakApplication> RetrieveStakApplicationAsync(Name appName, string version = null)
        {
            // Sends an updates_check message to the crack_service endpoint; a null version is sent
            // as is, and the type comes from the page's ApplicationName.
            var serverUtils = App.Current.ToServerUtils();

            var request = serverUtils.CreateJSONMessage("updates_check");
            request["update"] = new JObject
            {
                ["version"] = version, // here is possible leave unititialized
                ["type"] = ApplicationName.ToServerApp()
            };

            var fMessageResponse = await serverUtils.PostJSONRoundtripAsync("crack_service", request)
                .Select(json => json.FromJToken<StakApplication>());

            switch (fMessageResponse)
            {
                // Cancelled and failed requests both show the unexpected-answer message and return
                // null, which callers treat as no update.
                case Cancelled<StakApplication> _:
                case Failed<StakApplication> _:
                    await App.Current.UI.MessageAsync(Loc.Unexpected_answer_from_server);
                    return null;
                case Success<StakApplication> success:
                    if (!string.IsNullOrWhiteSpace(success.Value.ExecName))
                    {
                        // Records the executable name from this answer so DownloadManagementAsync
                        // can persist it after installing.
                        StakFileNameTemporary = Path.Combine(ApplicationFolder, success.Value.ExecName);
                    }
                    return success.Value;
                default:
                    return null;
            }
        }
        #endregion
    }
}
