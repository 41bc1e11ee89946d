/*
 * Json.NET model for a program entry: programType, plus every other JSON property collected into
 * AdditionalProperties so that nothing is dropped.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace eBayAPIManager
{
    public class Program
    {
        /// <summary>
        /// DisallowNull allows the property to be absent but makes Json.NET reject an explicit null
        /// on read; null is skipped on write.
        /// </summary>
        [JsonProperty("programType", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string ProgramType { get; set; }

        private IDictionary<string, object> _additionalProperties;

        [JsonExtensionData]
        public IDictionary<string, object> AdditionalProperties
        {
            // Created on first read, so the getter returns null only after a caller assigns null.
            get { return _additionalProperties ?? (_additionalProperties = new Dictionary<string, object>()); }
            set { _additionalProperties = value; }
        }
    }
}
