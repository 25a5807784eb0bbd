/*
 * A MainFragment variant for precoding. The constructor forwards the write info and the page to
 * return to on cancel, then sets precodingParams to a new PrecodingParams. Title shows the Mavik
 * precoding title when onCancelPage is PrecodingMavik and the generic precoding title otherwise.
 */
using VALLATIA.Droid.Serial;
using VALLATIA.DroidLibrary;
using VALLATIA.DroidLibrary.Controls.My;
using VALLATIA.DroidLibrary.Serial;
using VALLATIA.Portable.Application;
using AppX = VALLATIA.Portable.App;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Controller;
using VALLATIA.Portable.Controller.Duplication.States;
using VALLATIA.Portable.Properties;
using Android.Views;

namespace VALLATIA.Droid.Pages
{
    public class PrecodingMiniFragment : MainFragment
    {
        public override string Title
        {
            get
            {
                if (onCancelPage is CloningPage.PrecodingMavik)
                    return Loc.Precoding_Mavik_Menu;
                return Loc.Precoding_Menu;
            }
        }

        /// <summary>
        /// precodingParams is assigned after the base constructor has finished, so code running
        /// inside the base constructor sees it unset.
        /// </summary>
        public PrecodingMiniFragment(WriteInfo writeInfo, CloningPage onCancelPage) : base(writeInfo, onCancelPage)
        {
            precodingParams = new PrecodingParams();
        }
    }
}
