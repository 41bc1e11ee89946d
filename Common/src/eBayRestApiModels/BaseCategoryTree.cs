using Newtonsoft.Json;

namespace Common.eBayRestApiModels
{
    /// <summary>
    /// The Taxonomy API's answer to get_default_category_tree_id: which category tree a
    /// marketplace uses, and its version.
    /// </summary>
    public class BaseCategoryTree
    {
        [JsonProperty("categoryTreeId")]
        public string CategoryTreeId { get; set; }

        [JsonProperty("categoryTreeVersion")]
        public string CategoryTreeVersion { get; set; }
    }
}
