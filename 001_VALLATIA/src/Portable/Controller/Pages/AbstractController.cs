using System;
using System.Threading.Tasks;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Portable.Controller.Pages
{
    public abstract class AbstractController<TP, TN> : IServerUtils where TP : class, IPage where TN : class, Application.INavigationPage
    {
        protected IApplication<TN> Application { get; }
        protected TP Page { get; }

        IServerUtilsApplication IServerUtils.Application => Application;

        protected AbstractController(IApplication<TN> application, TP page)
        {
            Application = application ?? throw new ArgumentNullException(nameof(application));
            Page = page ?? throw new ArgumentNullException(nameof(page));
            Page.PageLoaded +=
                Extensions.LogExtensions.SafeWrapAsync(PageLoadedAsync);
            Application.Navigation.PageUnloaded +=
                Extensions.LogExtensions.SafeWrapAsync(PageUnloadedAsync);
        }

        protected virtual Task PageUnloadedAsync()
        {
            return Task.FromResult(0);
        }

        protected virtual Task PageLoadedAsync()
        {
            return Task.FromResult(0);
        }
    }
}
