using System.Collections.Generic;
using Newtonsoft.Json;

namespace Common.eBayRestApiModels
{
    /// <summary>
    /// The Sell Feed API's answer to getTasks: one page of the seller's feed tasks.
    /// </summary>
    public class TaskCollection
    {
        [JsonProperty("tasks")]
        public List<Task> Tasks { get; set; }
    }

    /// <summary>
    /// One feed task (an upload or a download of a feed file) and how far it got.
    /// </summary>
    public class Task
    {
        [JsonProperty("taskId")]
        public string TaskId { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("feedType")]
        public string FeedType { get; set; }

        [JsonProperty("schemaVersion")]
        public string SchemaVersion { get; set; }

        /// <summary>
        /// ISO 8601 text, as the API sends it.
        /// </summary>
        [JsonProperty("creationDate")]
        public string CreationDate { get; set; }

        [JsonProperty("completionDate")]
        public string CompletionDate { get; set; }

        [JsonProperty("uploadSummary")]
        public UploadSummary UploadSummary { get; set; }
    }

    /// <summary>
    /// How many records of an uploaded feed file succeeded and failed.
    /// </summary>
    public class UploadSummary
    {
        [JsonProperty("successCount")]
        public int? SuccessCount { get; set; }

        [JsonProperty("failureCount")]
        public int? FailureCount { get; set; }
    }

    /// <summary>
    /// A feed task's statuses that the code names; the name is compared with a task's Status.
    /// </summary>
    public enum FeedStatusEnum
    {
        Acknowledged,
        Completed,
        CompletedWithErrors,
        InProcess,
        PendingSubModel,
        Scheduled
    }
}
