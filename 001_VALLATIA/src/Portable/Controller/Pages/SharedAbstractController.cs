/*
 * Base for controllers whose navigation page type is a class; it keeps the application it was
 * built with as a typed Application property for subclasses.
 */
using VALLATIA.Portable.Application;
using VALLATIA.Portable.View.Pages;

namespace VALLATIA.Portable.Controller.Pages
{
    public abstract class SharedAbstractController<TP, TN> : AbstractController<TP,TN> 
        where TP : class, IPage 
        where TN : class, INavigationPage
    {
        protected SharedAbstractController(IApplication<TN> application, TP page) : base(application, page)
        {
            Application = application;
        }
        protected IApplication<TN> Application { get; }
    }
}
