/*
 * The page only builds its controls, then hands itself, the current app, wrapped controls and the
 * model to a new controller.
 */
using VALLATIA.Test.Controller.Pages;
using VALLATIA.Portable.Model.UI;
using VALLATIA.Windows.View.Controls.Wrappers;

namespace VALLATIA.Windows.View.Pages
{
    public sealed partial class PrecodingPage
    {
        public PrecodingPage(PrecodingModel precodingModel)
        {
            // This must run before the controller is built, so that the named controls exist when
            // they are wrapped.
            InitializeComponent();
            new PrecodingController(VALLATIA.Portable.App.Current,
                this,
                categoryList.Wrap(),
                typeList.Wrap(),
                writeButton.Wrap(),
                precodingModel);
        }
    }
}
