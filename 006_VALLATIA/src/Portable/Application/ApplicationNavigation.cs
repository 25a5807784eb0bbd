using System;
using System.Threading.Tasks;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.View.Pages;
using VALLATIA.Portable.View.Reactive;

namespace VALLATIA.Portable.Application
{
    /// <summary>
    /// Keeps the current page and its view. Navigating unloads the page shown, asks the front end
    /// for the view of the new page and shows it on the UI thread.
    /// </summary>
    public abstract class ApplicationNavigation<TU, TN>
        where TU : class, IApplicationUI
        where TN : class
    {
        private readonly ObservableProperty<TN> currentPage = new ObservableProperty<TN>(initialValue: null);
        private readonly ObservableProperty<IPage> currentView = new ObservableProperty<IPage>(initialValue: null);

        protected ApplicationNavigation(TU applicationUI) => ApplicationUI = applicationUI ?? throw new ArgumentNullException(nameof(applicationUI));

        public event EventHandler PageUnloaded;

        /// <summary>
        /// An <see cref="ObservableProperty{T}"/>, so callers can read the page shown.
        /// </summary>
        public IObservable<TN> CurrentPage => currentPage;

        public IObservable<IPage> CurrentView => currentView;

        public abstract INavigationHelper<TN> Helper { get; }

        protected TU ApplicationUI { get; }

        public async Task<IPage> NavigateToAsync(TN page)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            Logger.D(LogTag.UI, $"Navigating to {page}");
            var view = await ApplicationUI.InvokeAsync(() =>
            {
                if (currentView.Value != null)
                    PageUnloaded?.Invoke(this, EventArgs.Empty);
                return ShowAsync(page);
            });
            currentPage.Value = page;
            currentView.Value = view;
            return view;
        }

        public async Task ModelListFetchErrorAsync(string error, ErrorCode? code)
        {
            await Logger.E(LogTag.Cloning, code, error);
            await NavigateToAsync(Helper.FirstPage);
        }

        /// <summary>
        /// Makes the view of the page, shows it and returns it; runs on the UI thread.
        /// </summary>
        protected abstract Task<IPage> ShowAsync(TN page);
    }
}
