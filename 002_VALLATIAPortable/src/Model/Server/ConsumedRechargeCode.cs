using Newtonsoft.Json;

namespace VALLATIA.Portable.Model.Server
{
    public class ConsumedRechargeCode
    {
        /// <summary>
        /// Both values map to snake_case JSON names, so renaming the C# properties leaves the wire
        /// format unchanged.
        /// </summary>
        [JsonProperty("recharge_amount")] public int RechargeAmount { get; set; }
        [JsonProperty("balance")] public int Balance { get; set; }
    }
}
