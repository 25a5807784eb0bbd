/*
 * Navigation base for CloningPage values that fixes the helper to the shared
 * CloningPageHelper.Instance. The sealed override and the explicit interface member return the
 * same object, so both access paths agree. Subclasses supply the UI through the constructor.
 */
using VALLATIA.Portable.Application.Interfaces;

namespace VALLATIA.Portable.Application
{
    public abstract class CloningApplicationNavigation<TU> : ApplicationNavigation<TU, CloningPage>, IApplicationNavigation<CloningPage>
    where TU : class, IApplicationUI
    {
        protected CloningApplicationNavigation(TU applicationUI)
            : base(applicationUI)
        {
        }

        public sealed override INavigationHelper<CloningPage> Helper
        {
            get
            {
                return CloningPageHelper.Instance;
            }
        }

        INavigationHelper<CloningPage> IApplicationNavigation<CloningPage>.Helper
        {
            get
            {
                return CloningPageHelper.Instance;
            }
        }
    }
}
