using VALLATIA.Portable.Controller.Duplication.States;
using VALLATIA.Portable.Model.Tool;

namespace VALLATIA.Portable.Application
{
    /// <summary>
    /// The pages of the cloning application; each case is a nested class, matched with type
    /// patterns, and carries what its page needs.
    /// </summary>
    public abstract class CloningPage : INavigationPage
    {
        private CloningPage() { }

        public bool IsDeviceChoice => this is DeviceChoice;

        public bool IsEeprom => this is Eeprom;

        public bool IsEmailLogin => this is EmailLogin;

        public bool IsLogin => this is Login;

        public bool IsMainPage => this is Main;

        public bool IsMissingData => this is MissingData;

        public bool IsProfile => this is MyProfile;

        public bool IsRegistration => this is Registration;

        public bool IsSettings => this is Settings;

        public override string ToString() => GetType().Name;

        public sealed class ActionChoice : CloningPage { }

        /// <summary>
        /// Choosing and connecting a tool; with auto set, a single tool found is connected at
        /// once. Next is the page to go on to once connected: without one, the action choice,
        /// which decides what to do with the tool.
        /// </summary>
        public sealed class DeviceChoice : CloningPage
        {
            public DeviceChoice(bool auto = true, CloningPage next = null)
            {
                Auto = auto;
                Next = next ?? new ActionChoice();
            }

            public bool Auto { get; }

            public CloningPage Next { get; }
        }

        public sealed class Diagnostics : CloningPage { }

        public sealed class Eeprom : CloningPage { }

        public sealed class EmailLogin : CloningPage { }

        public sealed class Login : CloningPage { }

        public sealed class Main : CloningPage { }

        public sealed class Market : CloningPage
        {
            public Market(string path = null) => Path = path;

            public string Path { get; }
        }

        public sealed class MissingData : CloningPage { }

        public sealed class MyProfile : CloningPage
        {
            public MyProfile(BranolioTool tool) => Tool = tool;

            /// <summary>
            /// The tool to add to the profile, or null.
            /// </summary>
            public BranolioTool Tool { get; }
        }

        public sealed class OBD : CloningPage
        {
            public OBD(CloningPage next = null) => Next = next;

            public CloningPage Next { get; }
        }

        public sealed class PrecodingChoice : CloningPage
        {
            public PrecodingChoice(bool autoRemote) => AutoRemote = autoRemote;

            public bool AutoRemote { get; }
        }

        public sealed class PrecodingMavik : CloningPage { }

        public sealed class PrecodingMini : CloningPage
        {
            public PrecodingMini(WriteInfo writeInfo, CloningPage onCancelPage, bool autoRemote)
            {
                WriteInfo = writeInfo;
                OnCancelPage = onCancelPage;
                AutoRemote = autoRemote;
            }

            public WriteInfo WriteInfo { get; }

            public CloningPage OnCancelPage { get; }

            public bool AutoRemote { get; }
        }

        public sealed class PrecodingTree : CloningPage { }

        public sealed class PrecodingVin : CloningPage
        {
            public PrecodingVin(CloningPage onCancelPage) => OnCancelPage = onCancelPage;

            public CloningPage OnCancelPage { get; }
        }

        public sealed class Registration : CloningPage { }

        public sealed class Settings : CloningPage { }

        public sealed class SupportChat : CloningPage { }

        public sealed class Write : CloningPage { }
    }
}
