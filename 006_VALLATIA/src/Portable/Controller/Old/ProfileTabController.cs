/*
 * Base for profile tab controllers that records which profile page kind a controller serves. The
 * base page-loaded hook is sealed here and forwards to ProfilePageLoadedAsync, so subclasses put
 * their load logic there and cannot override PageLoadedAsync again.
 */
using System.Threading.Tasks;
using VALLATIA.Portable.Application.Interfaces;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.UI.Profile;
using VALLATIA.Portable.View.Pages;
// ReSharper disable InconsistentNaming

namespace VALLATIA.Portable.Controller.Old
{
    public abstract class ProfileTabController<TP, TN> : Pages.SharedAbstractController<TP, TN> where TP : class, IPage
                                                                                                where TN : class, INavigationPage
    {
        /// <summary>
        /// Set once in the constructor and readable by callers to tell tabs apart.
        /// </summary>
        public readonly ProfilePageKind ProfilePageKind;

        protected ProfileTabController(Application.IApplication<TN> application, TP page, ProfilePageKind profilePageKind) : base(application, page)
        {
            ProfilePageKind = profilePageKind;
        }

        protected abstract Task ProfilePageLoadedAsync();

        protected sealed override Task PageLoadedAsync()
        {
            return ProfilePageLoadedAsync();
        }
    }
}
