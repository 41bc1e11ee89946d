/*
 * Newtonsoft.Json shapes for a Taxonomy API aspects response: AspectMetadata holds the list of
 * aspects, and each aspect has a name, one constraint object and its allowed values. JsonProperty
 * ties each property to its camel-case field. Fields absent from the JSON leave lists and objects
 * null and AspectRequired false.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Common.eBayRestApiModels
{
    /// <summary>
    /// The item aspects (item specifics) of a leaf category, from the Taxonomy API.
    /// </summary>
    public class AspectMetadata
    {
        [JsonProperty("aspects")]
        public List<Aspect> Aspects { get; set; }
    }

    public class Aspect
    {
        [JsonProperty("localizedAspectName")]
        public string LocalizedAspectName { get; set; }

        [JsonProperty("aspectConstraint")]
        public AspectConstraint AspectConstraint { get; set; }

        [JsonProperty("aspectValues")]
        public List<AspectValue> AspectValues { get; set; }
    }

    public class AspectConstraint
    {
        [JsonProperty("aspectDataType")]
        public string AspectDataType { get; set; }

        [JsonProperty("aspectMode")]
        public string AspectMode { get; set; }

        [JsonProperty("aspectRequired")]
        public bool AspectRequired { get; set; }

        [JsonProperty("itemToAspectCardinality")]
        public string ItemToAspectCardinality { get; set; }
    }

    public class AspectValue
    {
        [JsonProperty("localizedValue")]
        public string LocalizedValue { get; set; }
    }
}
