/*
 * Builds EtsyProduct objects from a JSON array of products. It reads the id and SKU directly and
 * hands the nested property_values and offerings arrays to EtsyPropertyValue and EtsyOffering, so
 * one call yields the full product tree.
 */
using Common;
using Common.DataObject;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace EtsyAPIManager.Model
{
  public class EtsyProduct : BaseDOType
  {
    private long _productId;
    public long ProductId
    {
      get { return _productId; }
      set { this.SetNotifyingProperty(ref _productId, value, "ProductId"); }
    }

    private string _sku;
    public string Sku
    {
      get { return _sku; }
      set { this.SetNotifyingProperty(ref _sku, value, "Sku"); }
    }

    private List<EtsyPropertyValue> _propertyValues;
    public List<EtsyPropertyValue> PropertyValues
    {
      get { return _propertyValues; }
      set { this.SetNotifyingProperty(ref _propertyValues, value, "PropertyValues"); }
    }

    private List<EtsyOffering> _offerings;
    public List<EtsyOffering> Offerings
    {
      get { return _offerings; }
      set { this.SetNotifyingProperty(ref _offerings, value, "Offerings"); }
    }

    private bool? _isDeleted;
    public bool? IsDeleted
    {
      get { return _isDeleted; }
      set { this.SetNotifyingProperty(ref _isDeleted, value, "IsDeleted"); }
    }

    public static List<EtsyProduct> CreateFromApiResponse(JArray products)
    {
      var to_return = new List<EtsyProduct>();

      // Elements are cast to JObject, and product_id is required: the long cast throws when it is
      // absent.
      foreach (JObject product in products)
      {
        EtsyProduct toAdd = new EtsyProduct()
        {
          ProductId = (long)product["product_id"],
          Sku = (string)product["sku"]
        };
        // A missing property_values key casts to a null JArray, which EtsyPropertyValue turns into
        // a null list rather than an empty one.
        JArray pvArray = (JArray)product["property_values"];
        toAdd.PropertyValues = EtsyPropertyValue.CreateFromApiResponse(pvArray);
        // There is no such null handling here: a product without an offerings array makes
        // EtsyOffering's loop fail.
        toAdd.Offerings = EtsyOffering.CreateFromApiResponse((JArray)product["offerings"]);
        toAdd.IsDeleted = (bool?)product["is_deleted"];
        to_return.Add(toAdd);
      }
      return to_return;
    }
  }
}
