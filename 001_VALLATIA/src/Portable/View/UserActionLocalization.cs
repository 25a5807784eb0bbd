using System;
using System.Linq;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Keys;
using VALLATIA.Portable.Properties;
using static VALLATIA.Portable.View.UserAction;

namespace VALLATIA.Portable.View
{
    public static class UserActionLocalization
    {

        /// <summary>
        /// Maps the next required user step to the prompt shown for it; Tag.None maps to an empty
        /// string, and a tag with no case here throws ArgumentOutOfRangeException, so every new tag
        /// needs a case.
        /// </summary>
        public static string ToLocalizedString(this UserAction action)
        {
            switch (action.Action)
            {
                case Tag.InsertTransponders:
                    return Insert(action.Transponders);
                case Tag.ConnectCloningTool:
                    return Loc.Connect_cloning_tool;
                case Tag.UpdateTool:
                    return Loc.Install_updates;
                // Both initial and original insertion steps show the same prompt.
                case Tag.InsertInitial:
                case Tag.InsertOriginal:
                    return Loc.Insert_original_key;
                case Tag.DuplicationCompleted:
                    return Loc.Key_copy_completed;
                case Tag.None:
                    return string.Empty;
                case Tag.Park:
                    // The "TK" argument is passed as-is; the wording comes from the extension
                    // method.
                    return LocExtensions.StartYourCarThreeTimes("TK");
                case Tag.EnablingCompleted:
                    return Loc.Enabling_completed;
                case Tag.KeyMismatch:
                    return Loc.Key_mismatch;
                case Tag.DoNotRemove:
                    return Loc.Please__do_not_remove_the_key;
                case Tag.RemoveAndResniff:
                    return Loc.Remove_the_key__start_the_car_more_times_and_reinsert_it;
                // The retry step reuses the server-busy resource as its prompt text.
                case Tag.ClickToRetry:
                    return Loc.CRACK_SERVER_BUSY;
                case Tag.NotDuplicable:
                    return Loc.Not_duplicable;
                default:
                    throw new ArgumentOutOfRangeException(nameof(action));
            }
        }

        /// <summary>
        /// Builds one prompt listing acceptable key types joined by "/", e.g. TK5 and CK100 give
        /// "TK5/CK100". Types with no target string are dropped, so an array holding only such
        /// types still formats the prompt with an empty list.
        /// </summary>
        private static string Insert(Transponder[] transponders)
        {
            return string.Format(Loc.Insert__0_,
                string.Join("/",
                    transponders
                        .Select(transponder => new
                        {
                            transponder,
                            targetString = ToTargetString(transponder)
                        })
                        .Where(a => !string.IsNullOrWhiteSpace(a.targetString))
                        .Select(a => a.targetString)));
        }

        /// <summary>
        /// Returns null for transponder types that are never named in the insert prompt, a fixed
        /// label for Holden Commodore, and the enum name for the rest. Any unlisted value throws,
        /// so new enum members must be added here.
        /// </summary>
        private static string ToTargetString(Transponder transponder)
        {
            switch (transponder)
            {
                case Transponder.Unknown:
                case Transponder.Spurious:
                case Transponder.BMWRolling:
                case Transponder.TM10:
                case Transponder.TM20:
                case Transponder.TM01:
                case Transponder.MG00:
                case Transponder.MG10:
                case Transponder.MG20:
                case Transponder.MG30:
                case Transponder.MGDaewoo:
                case Transponder.MGKia:
                case Transponder.PH00:
                case Transponder.PH10:
                case Transponder.PH20:
                case Transponder.TX00:
                case Transponder.TexasCrypto1:
                case Transponder.TexasCrypto2:
                case Transponder.TexasCryptoMercury:
                case Transponder.TexasCryptoPlusMutualAuth:
                case Transponder.TexasCryptoPlusDST80:
                case Transponder.TexasCryptoPlusNoMutualAuth:
                    return null;
                case Transponder.HoldenCommodore:
                    return "Holden Commodore";
                case Transponder.TK5:
                case Transponder.TK24:
                case Transponder.TK40:
                case Transponder.TK50:
                case Transponder.TK60:
                case Transponder.TK100:
                case Transponder.TKM:
                case Transponder.TKG:
                case Transponder.GK100:
                case Transponder.GKM:
                case Transponder.CK50:
                case Transponder.CK100:
                case Transponder.CKG:
                    return transponder.ToString();
                default:
                    throw new ArgumentOutOfRangeException(nameof(transponder), transponder, null);
            }
        }
    }
}
