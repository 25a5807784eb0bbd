/*
 * Six roles numbered implicitly 0 to 5, with Other last.
 */
namespace VALLATIA.Portable.Server
{
  public enum WhoAmI
  {
    WhoAmI_Hardware_store_owner,
    WhoAmI_Key_Specialist,
    WhoAmI_Lock_manufacturer,
    WhoAmI_Generic_distributor,
    WhoAmI_Specialized_distributor,
    WhoAmI_Other
  }
}
