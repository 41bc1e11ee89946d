using System;
using Common;
using Microsoft.Azure.Cosmos;
using Newtonsoft.Json;

namespace DatabaseManager.CosmosDb
{
    /// <summary>
    /// A document of the CustomerData collection: one refresh of a seller account's access token,
    /// kept per customer.
    /// </summary>
    public class RefreshAccessTokenApiCallsLog
    {
        public RefreshAccessTokenApiCallsLog(string customerId, eBaySellerAccountDO eBaySellerAccount)
        {
            CustomerId = customerId;
            eBayUserId = eBaySellerAccount?.eBayUserId;
            RefreshedAt = DateTime.UtcNow;
        }

        /// <summary>
        /// The CustomerData container that the desktop program opened; while it is null, Save
        /// keeps nothing.
        /// </summary>
        public static Container CustomerDataContainer { get; set; }

        [JsonProperty("id")]
        public string Id { get; } = Guid.NewGuid().ToString();

        /// <summary>
        /// The partition key.
        /// </summary>
        public string CustomerId { get; }

        public string DocumentType { get; } = DocumentTypeEnum.RefreshAccessTokenApiCallsLog.ToString();

        public string eBayUserId { get; }

        public DateTime RefreshedAt { get; }

        /// <summary>
        /// Writes the document to the CustomerData container.
        /// </summary>
        public void Save()
        {
            CustomerDataContainer?.UpsertItemAsync(this, new PartitionKey(CustomerId)).GetAwaiter().GetResult();
        }
    }
}
