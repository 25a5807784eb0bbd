/*
 * Maps a JSON object holding an account balance, an available balance and a transaction list onto
 * properties, using the snake_case names given to Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace VALLATIA.Portable.Model.Server
{
    public class TokenData
    {
        #region Properties

        [JsonProperty("token_account_balance")]
        public int TokenAccountBalance { get; set; }

        [JsonProperty("token_available_balance")]
        public int TokenAvailableBalance { get; set; }

        [JsonProperty("token_transactions")]
        public List<Transaction> TokenTransactions { get; set; }

        #endregion
    }
}
