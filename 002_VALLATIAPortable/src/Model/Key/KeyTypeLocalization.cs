/*
 * Maps each KeyType to the text label shown for it, built from fixed text, localized fragments
 * from Loc and a code in parentheses. TexasAES is the only case that reads the optional H1
 * argument, which can refine its label; every other case ignores h1. A value with no case goes to
 * a default label that shows the raw value in hex, so a KeyType without its own case still gets
 * text instead of an exception.
 */
using System;
using VALLATIA.Portable.Extensions;
using VALLATIA.Portable.Model.Message.KeyInfo;
using VALLATIA.Portable.Properties;

namespace VALLATIA.Portable.Model.Key
{
    public static class KeyTypeLocalization
    {
        /// <summary>
        /// This is a pure lookup with no state or side effects, and h1 defaults to null so callers
        /// that only have the type can call GetData(type).
        /// </summary>
        public static String GetData(KeyType type, H1 h1 = null)
        {
            switch (type)
            {
                case KeyType.SokymatRF64LIW: return "TRANSP. SOKYMAT (23)";
                case KeyType.MegamosRF64NoLIWNoPMC: return "TRANSP. MEGAMOS MG00 (13)";
                case KeyType.TemicRF40NoLIWNoPMC: return "TRANSP. TEMIC TM20 (12)";
                case KeyType.TemicRF32NoLIWNoPMC: return "TRANSP. TEMIC TM10 (11)";
                case KeyType.PhilipsRF64PMC: return "TRANSP. PHILIPS PH00 (33)";
                case KeyType.PhilipsRF40PMC: return "TRANSP. PHILIPS (32)";
                case KeyType.PhilipsRF32PMC: return "TRANSP. PHILIPS (31)";
                case KeyType.BMWRollingPhilips7935: return "BMW rolling / BMW Virgin (34)";
                case KeyType.PhilipsHT2_7936_4146: return "CRYPTO PHILIPS PH 20 (46)";
                // Loc fragments are resource strings, so these labels change with the loaded
                // resources while the prefix and the code in parentheses stay fixed.
                case KeyType.TKHT2Full: return "BRANOLIO " + Loc.TK60_TK100_PHASE_2 + " (C7)";
                case KeyType.TKHT2Sniffer: return "BRANOLIO " + Loc.TK60_100_VIRGIN + " (C8)";
                case KeyType.TKHT2Unconfigured: return "BRANOLIO " + Loc.UNCONFIGURED_TK100 + " (C9)";
                // The four GK100/CK100 states share one text and differ only in the code in
                // parentheses, so that code is what tells them apart on screen; GKM and the two
                // TEXAS CRYPTO 3 cases follow the same pattern.
                case KeyType.GK100CK100HT2Closed:return "BRANOLIO GK100/CK100 (CA)";
                case KeyType.GK100CK100HT2Full:return "BRANOLIO GK100/CK100 (CB)";
                case KeyType.GK100CK100HT2Sniffer:return "BRANOLIO GK100/CK100 (CC)";
                case KeyType.GK100CK100Unconfigured:return "BRANOLIO GK100/CK100 (CD)";
                case KeyType.Megamos10: return "CRYPTO MEGAMOS MG10 (48)";
                case KeyType.GKMClosed: return "BRANOLIO GKM (50)";
                case KeyType.GKMSniffer: return "BRANOLIO GKM (51)";
                case KeyType.GKMFull: return "BRANOLIO GKM (52)";
                case KeyType.GKMUnconfigured: return "BRANOLIO GKM (53)";
                case KeyType.TKMClosed: return "BRANOLIO TKM (55)";
                case KeyType.TKMSniffer: return "BRANOLIO " + Loc.CRYPTO_MEGAMOS_PHASE_1 + " (56)";
                case KeyType.TKMFull: return "BRANOLIO " + Loc.CRYPTO_MEGAMOS_PHASE_2 + " (57)";
                case KeyType.TKMUnconfigured: return "BRANOLIO " + Loc.CRYPTO_MEGAMOS_VIRGIN + " (58)";
                case KeyType.MegamosDaewoo: return "CRYPTO MEGAMOS DAEWOO (59)";
                case KeyType.MegamosKia: return "CRYPTO MEGAMOS KIA (5A)";
                case KeyType.Megamos20: return "CRYPTO MEGAMOS MG20 (8E)";
                case KeyType.Megamos128: return "MEGAMOS AES (ID88)";
                case KeyType.Temic01: return "CRYPTO TEMIC TM01 (8C)";
                case KeyType.PhilipsHT1_793510:return "CRYPTO PHILIPS PH10 (44)";
                case KeyType.PhilipsHT1_79351A: return "CRYPTO PHILIPS PH1A (40)";
                case KeyType.PhilipsHT1_79351B: return "CRYPTO PHILIPS PH1B (41)";
                case KeyType.PhilipsHT1_79351C: return "CRYPTO PHILIPS PH1C (42)";
                case KeyType.PhilipsHT1_79351D: return "CRYPTO PHILIPS PH1D (45)";
                case KeyType.PhilipsHT1_79351E: return "CRYPTO PHILIPS PH1E (4A)";
                case KeyType.PhilipsHT1_79351F: return "CRYPTO PHILIPS PH1F (47)";
                case KeyType.PhilipsHT1_79351G:return "CRYPTO PHILIPS PH1G (4F)";
                case KeyType.PhilipsHT1_79351H: return "CRYPTO PHILIPS PH1H (49)";
                case KeyType.HitagPRO_49:return "HITAG-PRO (ID49)";
                case KeyType.HitagAES_4A:return "HITAG-AES (ID4A)";
                case KeyType.Internal: return "INTERNAL (1B)";
                case KeyType.TexasCryptoPlusMutualAuth:return "TEXAS CRYPTO 3 (77)";
                case KeyType.TexasCryptoPlusNoMutualAuth:return "TEXAS CRYPTO 3 (7F)";
                case KeyType.TexasTx00: return "TRANSP. TEXAS TX00-4C (4C)";
                case KeyType.TexasCrypto1:return "TEXAS CRYPTO 1 TPXX (4D)";
                case KeyType.TexasCrypto2:return "TEXAS CRYPTO 2 TC04-64 (4D-64)";
                case KeyType.TexasCryptoPlusToyotaG: return "TP80 (78)";
                case KeyType.TexasCryptoMercury: return "TEXAS CRYPTO 1 TC08-6a (4D-6a)";
                case KeyType.HoldenCommodore:return "HOLDEN COMMODORE";
                // Several labels from here on carry no code in parentheses, so their text alone
                // identifies the type.
                case KeyType.TK100DST80Virgin: return "TKG";
                case KeyType.PhilipsHonda: return "ID47 PCF7938/39";
                case KeyType.PhilipsRFD100: return "RFD100";
                case KeyType.PhilipsMavik: return "BRANOLIO MAVIK (C4)";
                case KeyType.MegamosMavik: return "BRANOLIO MAVIK (54)";
                case KeyType.MegamosUnconfigured: return "TKM";
                // If h1 is an H1TexasAES whose IsToyotaH() returns true, the label becomes TOYOTA
                // H. For example, a null h1, or an H1 of another subtype, makes 'as' yield null,
                // so ?. yields null and ?? gives false, and both fall through to TEXAS AES.
                case KeyType.TexasAES:
                    if (h1 != null)
                    {
                        var texash1 = h1 as H1TexasAES;
                        if(texash1?.IsToyotaH()??false)
                        {
                           return "TOYOTA H";
                        }
                    }
                    return "TEXAS AES";
                // Values without a case, such as an undefined number cast to KeyType, are cast to
                // byte and formatted with ToHexCouple after the Unknown prefix; the byte cast
                // keeps only the low byte of any wider value.
                default: return "Unknown: " + ((byte)type).ToHexCouple();
            }
        }
    }
}
