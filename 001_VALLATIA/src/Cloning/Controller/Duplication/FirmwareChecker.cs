/*
 * Decides whether to prompt the user to update a connected tool's firmware. Each check first
 * starts a background fetch of the latest version per device type when the stored fetch time is
 * missing or older than three hours. It then compares the version stored for the tool's type with
 * the tool's own version. If the stored one is newer, it asks a yes/no question, which outside
 * debug builds is not repeated within twelve hours. The comparison reads versions saved by an
 * earlier fetch, because the background fetch is not awaited.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using VALLATIA.Cloning.Controller.ToolUpdate;
using VALLATIA.Cloning.Controller.ToolUpdate.States;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable;
using VALLATIA.Portable.Properties;
using Newtonsoft.Json.Linq;

namespace VALLATIA.Cloning.Controller.Duplication
{
    public sealed class FirmwareChecker
    {
        /// <summary>
        /// Hours that fetched versions count as fresh; after that, the next check starts a new
        /// fetch.
        /// </summary>
        private const double FirmwareCheckInterval = 3.0; // Hours
        /// <summary>
        /// Hours during which a repeat update prompt is suppressed after one was shown.
        /// </summary>
        private const int FirmwarePopupInterval = 12; // Hours

        private readonly IApplication application;

        public FirmwareChecker(IApplication application)
        {
            this.application = application;
        }

        public async Task<bool> CheckFirmwareVersionAsync(IApplicationPersistence persistence, ToolInfo info)
        {
            // Returns at once after starting any fetch, so the comparison below still uses
            // versions stored by an earlier fetch.
            CheckFirmwareVersionsFreshness();

            if (!NeedUpdateAsync(info))
            {
                return false;
            }

            // The popup time is read from the preferred device of the passed persistence, while
            // the new time is stored below through the application's persistence.
            if (AskedRecently(persistence.RetrievePreferredDevice()))
            {
                return false;
            }

            // Storing the time before asking makes a later call within twelve hours return false,
            // whatever the user answers.
            application.Persistence.StoreFirmwarePopupTime(DateTime.Now);
            return await application.UI.AskAsync(
                $"{Loc.FIRMWARE_UPDATE_WARN}{Environment.NewLine}{Loc.Update_now}",
                Question.YesNo);
        }

        /// <summary>
        /// HC variants share their base model's path, so each path is requested twice per fetch and
        /// both device types store the same version.
        /// </summary>
        private static readonly IReadOnlyDictionary<DeviceType, string> UpdateUrls = new Dictionary<DeviceType, string>
        {
            [DeviceType.BI884] = @"models/version/BI884",
            [DeviceType.BI884HC] = @"models/version/BI884",
            [DeviceType.BI884Mini] = @"models/version/BI884-MINI",
            [DeviceType.BI884MiniHC] = @"models/version/BI884-MINI"
        };

        private static bool AskedRecently(PreferredDevice preferred)
        {
            // In debug builds the prompt is never suppressed by time.
            if (VersionInfo.IsDebug) return false;
            if (preferred == null) return false;
            if (!preferred.FirmwarePopupTime.HasValue) return false;

            double hours = HoursSince(preferred.FirmwarePopupTime.Value);
            // Example: a popup shown 5 hours ago gives 5 < 12, so this returns true and no prompt
            // is shown; at 12 hours or more it returns false.
            return hours < FirmwarePopupInterval;
        }

        private static double HoursSince(DateTime dateTime)
        {
            return (DateTime.Now - dateTime).TotalHours;
        }

        private void CheckFirmwareVersionsFreshness()
        {
            DateTime? updateTime = application.Persistence.RetrieveFirmwareUpdatesTime();
            // Example: an update stored 2 hours ago is inside the 3-hour window and no fetch
            // starts; a missing time always starts one.
            if (updateTime.HasValue && HoursSince(updateTime.Value) <= FirmwareCheckInterval)
            {
                return;
            }

            // Not awaited; the fetch runs on the thread pool and may still be running when the
            // caller compares versions.
            Task.Run(new Func<Task>(FetchFirmwareVersionsAsync));
        }

        private async Task FetchFirmwareVersionsAsync()
        {
            // Device types are fetched one after another, and the update time is stored on each
            // response with a version field, so one such response is enough to reset the freshness
            // window.
            foreach (var updateUrl in UpdateUrls)
            {
                (await updateUrl.Value.UpdateGetRoundtripAsync()).SelectAction(b =>
                {
                    // The response bytes are parsed as UTF-8 JSON; a response without a version
                    // field stores nothing for that type.
                    if (JToken.Parse(Encoding.UTF8.GetString(b, 0, b.Length)).TryGetValue("version",out JToken version))
                    {
                        application.Persistence.StoreFirmwareVersion(updateUrl.Key, version.ToString());
                        application.Persistence.StoreFirmwareUpdatesTime(DateTime.Now);
                    }
                });
            }
        }

        private bool NeedUpdateAsync(ToolInfo tool)
        {
            if (tool == null)
            {
                return false;
            }

            // The stored latest version for this tool type is the from side; if nothing parseable
            // is stored yet, no update is suggested.
            if (!FirmwareUpdateState.TryExtractVersion(
                application.Persistence.RetrieveFirmwareVersion(tool.Type),
                out int fromMajor, out int fromMinor))
            {
                return false;
            }

            if (!FirmwareUpdateState.TryExtractVersion(
                tool.Version,
                out int toMajor, out int toMinor))
            {
                return false;
            }

            // True only when the stored version is strictly newer. Example: stored major 3 minor 1
            // against tool 2.9 gives true because 3 > 2; equal versions give false.
            return fromMajor > toMajor || (fromMajor == toMajor && fromMinor > toMinor);
        }
    }
}
