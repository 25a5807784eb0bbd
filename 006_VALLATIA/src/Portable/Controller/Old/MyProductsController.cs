/*
 * Drives a profile page with two product grids, one of branolio tools and one of non-branolio
 * tools, keeping each grid's rows and its paired HasTools/HasntTools checks in step. User data
 * flows in through LoadDataFromUserObject, which clears and refills both grids, and flows out
 * through the User property, which rebuilds a user from the current rows and checks. When the
 * branolio grid is switched on or made editable, USB-connected devices are enumerated and added as
 * rows, skipping any the grid already contains. The click handlers only exist once
 * ProfilePageLoadedAsync has run SetupGrid on both grids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Extensions.Async;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Model;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Model.UI.Profile;
using VALLATIA.Portable.Properties;
using VALLATIA.Portable.Serial.Connections;
using VALLATIA.Portable.View.Controls;
using VALLATIA.Portable.View.Old;

namespace VALLATIA.Portable.Controller.Old
{
    public sealed class MyProductsController<TK, TNK> : ProfileTabController<IMyProductsPage<TK, TNK>, CloningPage>
        where TK : IEditableControllerForModel<BranolioTool>, IBranolioController, IEditable
        where TNK : IEditableControllerForModel<NonBranolioTool>, IEditable
    {
        public MyProductsController(ICloningApplication application, IMyProductsPage<TK, TNK> page, ProfilePageKind profilePageKind) : base(application, page, profilePageKind)
        {
        }

        /// <summary>
        /// A new User is built on every read from the live grid state, and each IsChecked is read
        /// with .Value, so both checks must hold a value when this runs.
        /// </summary>
        public User User => new User
        {
            HasOtherManufacturersTools = Page.NonBranolioGrid.HasTools.IsChecked.Value,
            OtherManufacturersTools = GetTools(Page.NonBranolioGrid),
            HasBranolioTools = Page.BranolioGrid.HasTools.IsChecked.Value,
            BranolioTools = GetTools(Page.BranolioGrid)
        };

        public void LoadDataFromUserObject(IUser user)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            LoadGridFromUserObject(Page.BranolioGrid, user);
            LoadGridFromUserObject(Page.NonBranolioGrid, user);
        }

        /// <summary>
        /// Marks the rows of the given tools: the model when it is missing, else the serial.
        /// </summary>
        public void RedBranolioTools(IReadOnlyCollection<BranolioTool> wrongTools)
        {
            // Rows are matched with Contains on the model, so BranolioTool equality decides which
            // rows get marked.
            foreach (var controller in Page.BranolioGrid.Children.Where(c => wrongTools.Contains(c.Model)))
            {
                // A whitespace-only model counts as missing, the same as null or empty.
                if (string.IsNullOrWhiteSpace(controller.Model.Model))
                    controller.RedModel();
                else
                    controller.RedSerial();
            }
        }

        public void NotifyDataSetChanged()
        {
            Page.BranolioGrid.NotifyDataSetChanged();
            Page.NonBranolioGrid.NotifyDataSetChanged();
        }

        public async Task SetEditableAsync(bool editable)
        {
            Page.BranolioGrid.Editable.Value = editable;
            Page.NonBranolioGrid.Editable.Value = editable;

            // Connected devices are pulled in only when editing is switched on and the branolio
            // grid already reports having tools.
            if (editable && Page.BranolioGrid.HasTools.IsChecked.Value)
                await TryExtractConnectedToolsAsync().ConfigureAwait(true);
        }

        protected override Task ProfilePageLoadedAsync()
        {
            SetupGrid(Page.BranolioGrid);
            SetupGrid(Page.NonBranolioGrid);
            // Setup is synchronous, so an already completed task is returned.
            return Task.FromResult(0);
        }

        private static void AddRow<TC, TM>(IProductsGrid<TM, TC> grid, TM model)
            where TC : IEditableControllerForModel<TM>, IEditable
        {
            if (grid == null)
                throw new ArgumentNullException(nameof(grid));

            // The labels become visible as soon as any row exists, and ResetGrid hides them again.
            grid.GridLabel1.Visible.Value = grid.GridLabel2.Visible.Value = true;
            grid.AddController(model);
        }

        private static void AddRow<TC, TM>(IProductsGrid<TM, TC> grid) where TC : IEditableControllerForModel<TM>, IEditable where TM : new()
        {
            if (grid == null)
                throw new ArgumentNullException(nameof(grid));

            // This overload adds a blank row with a default-constructed model, for the add button
            // and for an empty grid whose HasTools is chosen.
            AddRow(grid, new TM());
        }

        private static List<TM> GetTools<TC, TM>(IProductsGrid<TM, TC> grid)
            where TC : IEditableControllerForModel<TM>
        {
            if (grid == null)
                throw new ArgumentNullException(nameof(grid));

            return grid.ToList();
        }

        private static bool LoadGridFromUserObject<TC, TM>(IProductsGrid<TM, TC> grid, IReadOnlyCollection<TM>? tools) where TC : IEditableControllerForModel<TM>, IEditable
        {
            if (grid == null)
                throw new ArgumentNullException(nameof(grid));

            // Resetting first means a reload replaces the old rows rather than appending to them.
            ResetGrid(grid);

            if (tools != null)
            {
                foreach (var tool in tools)
                {
                    AddRow(grid, tool);
                }
            }

            // A null and an empty collection both count as no tools, so an empty list leaves the
            // grid cleared with HasntTools checked.
            var enabled = tools != null && tools.Count > 0;
            grid.HasTools.IsChecked.Value = enabled;
            grid.HasntTools.IsChecked.Value = !enabled;
            return enabled;
        }

        private static void ResetGrid<TC, TM>(IProductsGrid<TM, TC> grid) where TC : IEditableControllerForModel<TM>
        {
            if (grid == null)
                return;

            grid.Clear();
            grid.GridLabel1.Visible.Value = grid.GridLabel2.Visible.Value = false;
        }

        private void AddConnectedTool(DeviceType deviceType, string serial)
        {
            try
            {
                // Devices that report a blank serial are skipped without touching the grid.
                if (string.IsNullOrWhiteSpace(serial))
                    return;
                var tool = new BranolioTool
                {
                    Model = deviceType.ToServerString(),
                    Serial = serial
                };
                var grid = Page.BranolioGrid;
                // Any device with a serial forces HasTools on, even when its row is already
                // present.
                grid.HasTools.IsChecked.Value = true;

                // The duplicate check compares against a tool built from the device's server
                // string and serial, so equality on those fields decides whether a row is added.
                if (!grid.Contains(tool))
                    grid.AddController(tool);
            }
            catch (Exception e)
            {
                // A failure for one device is logged and swallowed, so the remaining devices are
                // still processed.
                Logger.D(e);
            }
        }

        private Task AddConnectedToolsAsync()
        {
            // Each enumerated device is passed to AddConnectedTool one by one.
            return Application.Serial.EnumerateUSBConnected()
                .ForEachActionAsync(tool =>
                {
                    AddConnectedTool(tool.DeviceType, tool.Serial);
                });
        }

        private async Task HasntToolsCheckedAsync<TC, TM>(IProductsGrid<TM, TC> grid)
            where TC : IEditableControllerForModel<TM>
        {
            if (grid == null)
                return;

            // An empty grid has nothing to confirm, so choosing HasntTools changes nothing more.
            if (grid.Any())
            {
                var shouldProceed = await Application.UI.AskAsync(Loc.All_the_existing_products_will_be_deleted);
                // Declining puts HasTools back on, so the checks match the rows that remain.
                if (shouldProceed)
                    ResetGrid(grid);
                else
                    grid.HasTools.IsChecked.Value = true;
            }
        }

        private async Task HasToolsCheckedAsync<TC, TM>(IProductsGrid<TM, TC> grid)
            where TC : IEditableControllerForModel<TM>, IEditable
            where TM : new()
        {
            if (grid == null)
                throw new ArgumentNullException(nameof(grid));

            // Only the branolio grid receives connected devices, and only while its HasTools
            // control is enabled.
            if (grid == Page.BranolioGrid && grid.HasTools.Enabled.Value)
                await TryExtractConnectedToolsAsync().ConfigureAwait(true);

            // This runs after device extraction, so a blank row is added only when the grid is
            // still empty, for example when no device was found.
            if (!grid.Any())
                AddRow(grid);
        }

        private void LoadGridFromUserObject(IProductsGrid<BranolioTool, TK> grid, IUser user)
        {
            if (grid == null)
                throw new ArgumentNullException(nameof(grid));
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            var enabled = LoadGridFromUserObject(grid, user.BranolioTools);
            User.HasBranolioTools = enabled;
        }

        private void LoadGridFromUserObject(IProductsGrid<NonBranolioTool, TNK> grid, IUser user)
        {
            if (grid == null)
                throw new ArgumentNullException(nameof(grid));
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            var enabled = LoadGridFromUserObject(grid, user.OtherManufacturersTools);
            User.HasOtherManufacturersTools = enabled;
        }

        /// <exception cref="ArgumentNullException"><paramref name="grid" /> is <see langword="null" />.</exception>
        private void SetupGrid<TC, TM>(IProductsGrid<TM, TC> grid) where TC : IEditableControllerForModel<TM>, IEditable where TM : new()
        {
            if (grid == null)
                throw new ArgumentNullException(nameof(grid));

            // Each handler is wrapped by SafeWrap or SafeWrapAsync, and calling SetupGrid twice on
            // one grid would subscribe each handler twice.
            grid.AddButton.Click += LogExtensions.SafeWrap(() => AddRow(grid));
            grid.GridLabel1.Visible.Value = grid.GridLabel2.Visible.Value = false;
            grid.HasTools.Click += LogExtensions.SafeWrapAsync(() => HasToolsCheckedAsync(grid));
            grid.HasntTools.Click += LogExtensions.SafeWrapAsync(() => HasntToolsCheckedAsync(grid));
        }

        private async Task TryExtractConnectedToolsAsync()
        {
            // Timeouts while enumerating devices are ignored, which keeps any rows added before
            // the timeout.
            try
            {
                try
                {
                    await AddConnectedToolsAsync();
                }
                catch (AggregateException e)
                {
                    // A lone inner exception is rethrown on its own, so a TimeoutException wrapped
                    // in an AggregateException still reaches the outer catch; with several inner
                    // exceptions the aggregate is rethrown unchanged.
                    if (e.InnerExceptions.Count == 1 && e.InnerException != null)
                        throw e.InnerException;
                    throw;
                }
            }
            catch (TimeoutException)
            {
                // ignore
            }
        }
    }
}
