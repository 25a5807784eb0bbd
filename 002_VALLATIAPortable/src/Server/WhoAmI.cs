/*
 * User role choices, numbered from 0, with WhoAmI_Other last at 5.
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
