// ReSharper disable IdentifierTypo

using VALLATIA.Portable.Messages;

namespace VALLATIA.Portable.Model.Keys
{
  /// <summary>
  /// Values run 0 to 35 without gaps; some lines declare several, such as TM10, TM20 and TM01 as 5,
  /// 6 and 7.
  /// </summary>
  public enum Firmware
  {
    /// <summary>
    /// Unknown is 0, the value of an unset Firmware field.
    /// </summary>
    Unknown = 0,
    Spurious = 1,
    Unconfigured = 2,
    Cerino = 3,

    HoldenCommodore = 4,

    TM10 = 5, TM20 = 6, TM01 = 7,
    PH00 = 8,

    BMWRolling = 9,

    PH100 = 10,
    PH10ADuplicable = 11, PH10AUnduplicable = 12,
    PH10BDuplicable = 13, PH10BUnduplicable = 14,
    PH10C = 15,
    PH10D = 16,
    PH10E = 17,
    PH10F = 18,
    PH10G = 19,
    PH10H = 20,
    PH20 = 21, PH20Sniffer = 22, PH20Full = 23,

    MG00 = 24, MG10 = 25, MG10Sniffer = 26, MG10Full = 27,

    MG10Kia = 28,
    MG10Daewoo = 29,

    MG20 = 30,
    MG30 = 31,

    TX00 = 32,
    TexasCrypto = 33,
    TexasCryptoPlusMutualAuth = 34,
    DST80 = 35
  }

}

namespace VALLATIA.Portable.Model.Key
{
  /// <summary>
  /// Byte codes grouped by family rather than by value; the trailing comments give each code in
  /// decimal, e.g. 0x23 is 35. The codes are distinct, but a byte not listed, such as 0x54, still
  /// casts to KeyType, has no name and falls to a switch's default branch.
  /// </summary>
  public enum KeyType : byte
  {
    SokymatRF64LIW = 0x23, // 35

    MegamosRF64NoLIWNoPMC = 0x13, // 19
    TemicRF40NoLIWNoPMC = 0x12, // 18
    TemicRF32NoLIWNoPMC = 0x11, // 17

    PhilipsRF64PMC = 0x33, // 51
    PhilipsRF40PMC = 0x32, // 50
    PhilipsRF32PMC = 0x31, // 49

    BMWRollingPhilips7935 = 0x34, // 52

    PhilipsHT2_7936_4146 = 0xC6, // 198

    TKHT2Full = 0xC7, // 199
    TKHT2Sniffer = 0xC8, // 200
    TKHT2Unconfigured = 0xC9, // 201

    GK100CK100HT2Closed = 0xCA, // 202
    GK100CK100HT2Full = 0xCB, // 203
    GK100CK100HT2Sniffer = 0xCC, // 204
    GK100CK100Unconfigured = 0xCD, // 205

    Megamos10 = 0x48, // 72

    GKMClosed = 0x50, // 80
    GKMSniffer = 0x51, // 81
    GKMFull = 0x52, // 82
    GKMUnconfigured = 0x53, // 83

    TKMClosed = 0x55, // 85
    TKMSniffer = 0x56, // 86
    TKMFull = 0x57, // 87
    TKMUnconfigured = 0x58, // 88

    MegamosDaewoo = 0x59, // 89
    MegamosKia = 0x5A, // 90

    Megamos128 = 0x5F, // 95

    Megamos20 = 0x8E, // 142

    Temic01 = 0x8C, // 140

    PhilipsHT1_793510 = 0x44, // 68
    PhilipsHT1_79351A = 0x40, // 64
    PhilipsHT1_79351B = 0x41, // 65
    PhilipsHT1_79351C = 0x42, // 66
    PhilipsHT1_79351D = 0x45, // 69
    PhilipsHT1_79351E = 0x4A, // 74
    PhilipsHT1_79351F = 0x47, // 71
    /// <summary>
    /// Not in letter order: 79351H is 0x4E and 79351G is 0x4F.
    /// </summary>
    PhilipsHT1_79351H = 0x4E, // 78
    PhilipsHT1_79351G = 0x4F, // 79

    PhilipsHonda = 0x49, // 73

    Internal = 0x1B, // 27

    TexasCryptoPlusMutualAuth = 0x77, // 119
    TexasCryptoPlusDST80 = 0x78, // 120
    TK100DST80Virgin = 0x79, // 121
    TexasCryptoPlusNoMutualAuth = 0x7F, // 127
    /// <summary>
    /// Declared out of value order: TexasTx00 (0x7A) comes after TexasCryptoPlusNoMutualAuth
    /// (0x7F), and no member takes 0x7B.
    /// </summary>
    TexasTx00 = 0x7A, // 122

    TexasCrypto1 = 0x7C, // 124
    TexasCrypto2 = 0x7D, // 125
    TexasCryptoMercury = 0x7E, // 126

    HoldenCommodore = 0xFD, // 253

    /// <summary>
    /// No transponder could be read.
    /// </summary>
    Invalid = 0x00,

    /// <summary>
    /// The Axone and Viper families, read with the Philips antenna, take 0xE0 to 0xE7.
    /// </summary>
    Axone1 = 0xE0, Axone2 = 0xE1, Axone3 = 0xE2, Axone4 = 0xE3,
    Viper1 = 0xE4, Viper2 = 0xE5, Viper3 = 0xE6, Viper4 = 0xE7
  }
}

namespace VALLATIA.Portable.Model.Keys
{

  /// <summary>
  /// Codes 0x01 to 0x06, with InvalidCommand set apart at 0xFF; no member is 0, so a default
  /// KeyValidity has no name.
  /// </summary>
  public enum KeyValidity : byte
  {
    Valid = 0x01,

    MissingKey = 0x02,
    InvalidOrIncompleteSniffData = 0x03,
    InvalidKey = 0x04,
    WrongIde = 0x05,
    TexasPlusMutualAuth = 0x06,
    InvalidCommand = 0xFF
  }

  /// <summary>
  /// Values run 0 to 35 without gaps, numbered apart from Firmware and KeyType: HoldenCommodore is
  /// 2 here, 4 in Firmware and 0xFD in KeyType, so (Firmware)Transponder.HoldenCommodore is
  /// Unconfigured.
  /// </summary>
  public enum Transponder
  {
    Unknown = 0,
    Spurious = 1,
    HoldenCommodore = 2,

    BMWRolling = 3,

    TM10 = 4,
    TM20 = 5,
    TM01 = 6,

    MG00 = 7,
    MG10 = 8,
    MG20 = 9,
    MG30 = 10,

    MGDaewoo = 11,
    MGKia = 12,

    /// <summary>
    /// One value each here, where Firmware splits PH10 into many variants.
    /// </summary>
    PH00 = 13, PH10 = 14, PH20 = 15,

    TX00 = 16,
    TexasCrypto1 = 17,
    TexasCrypto2 = 18,
    TexasCryptoMercury = 19,

    TexasCryptoPlusMutualAuth = 20,
    TexasCryptoPlusDST80 = 21,
    TexasCryptoPlusNoMutualAuth = 22,

    TK5 = 23,
    TK24 = 24,
    TK40 = 25,
    TK50 = 26,
    TK60 = 27,
    TK100 = 28,

    TKM = 29,
    TKG = 30,

    GK100 = 31,
    GKM = 32,

    CK50 = 33,
    CK100 = 34,
    CKG = 35
  }
}
