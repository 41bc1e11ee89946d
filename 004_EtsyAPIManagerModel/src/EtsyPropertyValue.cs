/*
 * Converts a product's property_values JSON array into EtsyPropertyValue objects. Each keeps the
 * property id, name and optional scale, and turns the entry's value_ids and values arrays into
 * single strings through the FlattenToCSV extension from Common. EtsyProduct passes each product's
 * array here.
 */
using Common;
using Common.DataObject;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace EtsyAPIManager.Model
{
  public class EtsyPropertyValue : BaseDOType
  {
    private long _propertyId;
    public long PropertyId
    {
      get { return _propertyId; }
      set { this.SetNotifyingProperty(ref _propertyId, value, "PropertyId"); }
    }

    private string _propertyName;
    public string PropertyName
    {
      get { return _propertyName; }
      set { this.SetNotifyingProperty(ref _propertyName, value, "PropertyName"); }
    }

    private long? _scaleId;
    public long? ScaleId
    {
      get { return _scaleId; }
      set { this.SetNotifyingProperty(ref _scaleId, value, "ScaleId"); }
    }

    private string _scaleName;
    public string ScaleName
    {
      get { return _scaleName; }
      set { this.SetNotifyingProperty(ref _scaleName, value, "ScaleName"); }
    }

    private string _valueIds;
    public string ValueIds
    {
      get { return _valueIds; }
      set { this.SetNotifyingProperty(ref _valueIds, value, "ValueIds"); }
    }

    private string _values;
    public string Values
    {
      get { return _values; }
      set { this.SetNotifyingProperty(ref _values, value, "Values"); }
    }

    public static List<EtsyPropertyValue> CreateFromApiResponse(JArray property_values)
    {
      // A null array gives null, not an empty list, so EtsyProduct may end up with a null
      // PropertyValues. An empty array gives an empty list.
      if (property_values == null)
        return null;
      
      List<EtsyPropertyValue> to_return = new List<EtsyPropertyValue>();
      
      foreach (JObject pv in property_values)
      {
        // property_id must be present as a number or the long cast throws. scale_id and scale_name
        // may be absent and then become null.
        EtsyPropertyValue toAdd = new EtsyPropertyValue()
        {
          PropertyId = (long)pv["property_id"],
          PropertyName = (string)pv["property_name"],
          ScaleId = (long?)pv["scale_id"],
          ScaleName = (string)pv["scale_name"],
          ValueIds = ((JArray)pv["value_ids"]).FlattenToCSV(),
          Values = ((JArray)pv["values"]).FlattenToCSV()
        };
        to_return.Add(toAdd);
      }
      return to_return;
    }
  }
}
