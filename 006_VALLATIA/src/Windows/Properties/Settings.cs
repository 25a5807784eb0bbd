using System.Configuration;

namespace VALLATIA.Windows.Properties
{
    /// <summary>
    /// The user's settings of the desktop app, kept by .NET in the user's own configuration file.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The login token, encrypted for the Windows user (see <see cref="TokenUtils"/>), as hex.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string UserToken
        {
            get => (string)this[nameof(UserToken)];
            set => this[nameof(UserToken)] = value;
        }

        /// <summary>
        /// The language handed to the STAK program; empty lets it choose.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Language
        {
            get => (string)this[nameof(Language)];
            set => this[nameof(Language)] = value;
        }

        /// <summary>
        /// The other stored values of <see cref="Application.WindowsApplicationPersistence"/>, as
        /// a JSON object.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("{}")]
        public string Values
        {
            get => (string)this[nameof(Values)];
            set => this[nameof(Values)] = value;
        }
    }
}
