using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Moq;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller.Pages.Profile;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model.Profile;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Portable.Model.UI.Profile;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.View.Pages;
using Xunit;

namespace VALLATIA.Tests.Profile
{
    /// <summary>
    /// The account jobs through the profile view model, against the web-service stand-in; the
    /// application around it records where it navigates and answers yes to every question.
    /// </summary>
    [Collection(ServerCollection.Name)]
    public sealed class ProfileViewModelTests : IDisposable
    {
        private readonly ServerStandIn server = new ServerStandIn();
        private readonly List<CloningPage> pages = new List<CloningPage>();
        private readonly List<string> errors = new List<string>();
        private readonly List<ProfileMode> modes = new List<ProfileMode>();
        private readonly List<ProfileTab> tabs = new List<ProfileTab>();
        private readonly List<BranolioTool> wrongTools = new List<BranolioTool>();
        private List<UIAction> actions = new List<UIAction>();
        private User shown;

        public ProfileViewModelTests() => Logger.Logging += OnLogging;

        public void Dispose()
        {
            Logger.Logging -= OnLogging;
            server.Dispose();
        }

        [Fact]
        public async Task LoadingFillsTheFieldsFromTheServer()
        {
            var viewModel = Open(server.Login("demo@example.com", "demo1234").Token);

            await viewModel.NormalAsync();

            Assert.Equal(ProfileMode.Normal, modes.Last());
            Assert.Equal(("Demo", "Demo Keys", "IT"), (shown.FirstName, shown.Company, shown.State));
            Assert.Equal(new[] { "88400000001", "88500000002" }, shown.BranolioTools.Select(t => t.Serial));
            Assert.Equal("B0000000001", shown.BranolioTools[1].Accessories.Single().Serial);
            Assert.Contains(actions, a => a.Type == ActionType.Edit);
        }

        [Fact]
        public async Task EditingThenSavingPostsTheChangedUserAndReturnsToNormal()
        {
            var token = server.Login("demo@example.com", "demo1234").Token;
            var viewModel = Open(token);
            await viewModel.NormalAsync();

            await Act(ActionType.Edit);
            await viewModel.Setter(u => u.Set(UserMetadata.StringField.Company, "New Keys"));
            await Act(ActionType.Save);

            Assert.Equal(new List<ProfileMode> { ProfileMode.Normal, ProfileMode.Edit, ProfileMode.Saving, ProfileMode.Normal }, modes);
            Assert.Equal("New Keys", (string)server.Profile(token)["company"]);
            Assert.Equal("New Keys", shown.Company);
        }

        [Fact]
        public async Task AFailedSaveKeepsEditModeWithTheError()
        {
            var viewModel = Open(server.Login("demo@example.com", "demo1234").Token);
            await viewModel.NormalAsync();

            await Act(ActionType.Edit);
            await viewModel.Setter(u => u
                .Set(UserMetadata.StringField.OldPassword, "wrong")
                .Set(UserMetadata.StringField.Password, "newpass1")
                .Set(UserMetadata.StringField.ConfirmPassword, "newpass1"));
            await Act(ActionType.Save);

            Assert.Equal(ProfileMode.Edit, modes.Last());
            Assert.Contains(errors, e => e.Contains("Wrong old password"));
            Assert.Equal("newpass1", shown.Password);
            Assert.Equal(HttpStatusCode.OK, server.Login("demo@example.com", "demo1234").Status);
        }

        [Fact]
        public async Task RegistrationWithMissingRequiredFieldsStaysOnTheRegistrationStepAndMarksThem()
        {
            var viewModel = Open(null);
            await viewModel.RegistrationAsync();
            await Act(ActionType.Next);
            Assert.Equal(ProfileTab.Products, tabs.Last());

            await viewModel.Setter(u => u
                .Set(UserMetadata.StringField.Email, "new@example.com")
                .Set(UserMetadata.StringField.Password, "newpass1")
                .Set(UserMetadata.StringField.ConfirmPassword, "newpass1"));
            await Act(ActionType.Save);

            Assert.Equal(ProfileMode.Registration, modes.Last());
            Assert.Equal(ProfileTab.Data, tabs.Last());
            Assert.Empty(pages);
            var error = errors.Last();
            Assert.All(new[] { Loc.Name, Loc.Company, Loc.I_accept_privacy }, name => Assert.Contains(name, error));
            Assert.DoesNotContain(Loc.E_mail, error);
            Assert.Equal(HttpStatusCode.Unauthorized, server.Login("new@example.com", "newpass1").Status);
        }

        [Fact]
        public async Task CompletingMissingDataSavesItAndGoesOnToTheDeviceChoice()
        {
            var token = server.Login("other@example.com", "other1234").Token;
            var viewModel = Open(token);
            await viewModel.MissingDataAsync();
            Assert.Equal(ProfileMode.MissingData, modes.Last());

            await viewModel.Setter(u => u
                .Set(UserMetadata.StringField.State, "IT")
                .Set(UserMetadata.StringField.Company, "Other Keys")
                .Set(UserMetadata.StringField.WhoAmI, "WhoAmI_Other")
                .Set(UserMetadata.NullableBooleanField.Privacy, true));
            await Act(ActionType.Save);

            Assert.IsType<CloningPage.DeviceChoice>(pages.Single());
            Assert.Equal("Other Keys", (string)server.Profile(token)["company"]);
        }

        [Fact]
        public async Task AddedToolsEndUpInTheSavedUser()
        {
            var token = server.Login("demo@example.com", "demo1234").Token;
            var viewModel = Open(token);
            await viewModel.NormalAsync();
            await Act(ActionType.Edit);

            // Saying yes to other makers' tools gives one empty row to fill.
            await viewModel.Setter(u => u.Set(UserMetadata.NullableBooleanField.HasOtherManufacturersTools, true));
            Assert.Equal(NonBranolioTool.Default, shown.OtherManufacturersTools.Single());
            await viewModel.Setter(u => u.Set(UserMetadata.ListOfNonBranolioToolField.OtherManufacturersTools, new List<NonBranolioTool>
            {
                new NonBranolioTool { Manufacturer = "Acme", Model = "OMModel_Mechanical", Type = "OMType_Flat_keys" }
            }));
            await viewModel.Setter(u => u.Set(UserMetadata.ListOfBranolioToolField.BranolioTools, u.BranolioTools.Concat(new[]
            {
                new BranolioTool { Model = "bi884-mini", Serial = "88500000009", Accessories = new List<Accessory> { new Accessory { Model = "MiniBle", Serial = "B0000000009" } } },
                // Only a Mini takes an accessory: this one is dropped.
                new BranolioTool { Model = "bi884", Serial = "88400000009", Accessories = new List<Accessory> { new Accessory { Model = "MiniBle", Serial = "B0000000010" } } }
            }).ToList()));
            await Act(ActionType.Save);

            Assert.Equal(ProfileMode.Normal, modes.Last());
            var saved = server.Profile(token);
            Assert.Equal("Acme", (string)saved["otherManufacturersTools"].Single()["manufacturer"]);
            var tools = saved["branolioTools"].ToDictionary(t => (string)t["serial"]);
            Assert.Equal("B0000000009", (string)tools["88500000009"]["accessories"].Single()["serial"]);
            Assert.False(tools["88400000009"]["accessories"]?.HasValues ?? false);
        }

        [Fact]
        public async Task AWrongBranolioToolIsMarkedAndNotSaved()
        {
            var token = server.Login("demo@example.com", "demo1234").Token;
            var viewModel = Open(token);
            await viewModel.NormalAsync();
            await Act(ActionType.Edit);

            // An electronic tool needs its 11-character serial.
            var wrong = new BranolioTool { Model = "bi884", Serial = "123" };
            await viewModel.Setter(u => u.Set(UserMetadata.ListOfBranolioToolField.BranolioTools, u.BranolioTools.Concat(new[] { wrong }).ToList()));
            await Act(ActionType.Save);

            Assert.Equal(ProfileMode.Edit, modes.Last());
            Assert.Equal(ProfileTab.Products, tabs.Last());
            Assert.Equal(new[] { wrong }, wrongTools);
            Assert.Contains(wrong, viewModel.CurrentUser.BranolioTools);
            Assert.Equal(2, server.Profile(token)["branolioTools"].Count());
        }

        private Task Act(ActionType type) => actions.Single(a => a.Type == type).Handler();

        /// <summary>
        /// The view model on an application whose token is the given one.
        /// </summary>
        private ProfileViewModel Open(string token)
        {
            var persistence = new Mock<IApplicationPersistence> { DefaultValue = DefaultValue.Mock };
            persistence.Setup(p => p.RetrieveRawToken()).Returns(token);
            var ui = new Mock<IApplicationUI> { DefaultValue = DefaultValue.Mock };
            ui.Setup(u => u.AskAsync(It.IsAny<string>(), It.IsAny<Question>())).ReturnsAsync(true);
            var navigation = new Mock<IApplicationNavigation<CloningPage>> { DefaultValue = DefaultValue.Mock };
            navigation.Setup(n => n.NavigateToAsync(It.IsAny<CloningPage>())).Callback<CloningPage>(pages.Add).ReturnsAsync((IPage)null);
            var application = new Mock<ICloningApplication> { DefaultValue = DefaultValue.Mock };
            application.Setup(a => a.Persistence).Returns(persistence.Object);
            application.As<IServerUtilsApplication>().Setup(a => a.Persistence).Returns(persistence.Object);
            application.Setup(a => a.UI).Returns(ui.Object);
            application.As<IServerUtilsApplication>().Setup(a => a.UI).Returns(ui.Object);
            application.Setup(a => a.Navigation).Returns(navigation.Object);
            application.Setup(a => a.RegisteredFrom).Returns("tests");

            var viewModel = new ProfileViewModel(application.Object, null);
            viewModel.ActionsChanged += (sender, e) => actions = e.LeftActions.Concat(e.RightActions).ToList();
            viewModel.DataReceived += (sender, e) => shown = e.User;
            viewModel.ModeChanged += (sender, e) => modes.Add(e.Mode);
            viewModel.SwitchRequested += (sender, e) => tabs.Add(e.Tab);
            viewModel.WrongBranolioTools += (sender, e) => wrongTools.AddRange(e.WrongBranolioTools);
            return viewModel;
        }

        private void OnLogging(object sender, LogEventArgs e)
        {
            if (e.Level == LogLevel.Error)
                errors.Add(e.Message);
        }
    }
}
