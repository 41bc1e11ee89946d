/*
 * Parses a shipping-template JSON response into EtsyShippingTemplate objects, with the same shape
 * as the payment-template parser. The public factory accepts either a wrapper holding a results
 * array or a single template object, and a private builder maps one object's fields. Only the
 * template id is required; the user, processing-day range, label and origin country are nullable
 * and become null when absent.
 */
using Common.DataObject;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace EtsyAPIManager.Model
{
  public class EtsyShippingTemplate : BaseDOType
  {
    private long _shippingTemplateId;
    public long ShippingTemplateId
    {
      get { return _shippingTemplateId; }
      set { this.SetNotifyingProperty(ref _shippingTemplateId, value, "ShippingTemplateId"); }
    }

    private string _title;
    public string Title
    {
      get { return _title; }
      set { this.SetNotifyingProperty(ref _title, value, "Title"); }
    }

    private long? _userId;
    public long? UserId
    {
      get { return _userId; }
      set { this.SetNotifyingProperty(ref _userId, value, "UserId"); }
    }

    /// <summary>
    /// The minimum and maximum are copied independently from min_processing_days and
    /// max_processing_days. ProcessingDaysDisplayLabel is a separate string and is not built from
    /// them.
    /// </summary>
    private long? _minProcessingDays;
    public long? MinProcessingDays
    {
      get { return _minProcessingDays; }
      set { this.SetNotifyingProperty(ref _minProcessingDays, value, "MinProcessingDays"); }
    }

    private long? _maxProcessingDays;
    public long? MaxProcessingDays
    {
      get { return _maxProcessingDays; }
      set { this.SetNotifyingProperty(ref _maxProcessingDays, value, "MaxProcessingDays"); }
    }

    private string _processingDaysDisplayLabel;
    public string ProcessingDaysDisplayLabel
    {
      get { return _processingDaysDisplayLabel; }
      set { this.SetNotifyingProperty(ref _processingDaysDisplayLabel, value, "ProcessingDaysDisplayLabel"); }
    }

    private long? _originCountryId;
    public long? OriginCountryId
    {
      get { return _originCountryId; }
      set { this.SetNotifyingProperty(ref _originCountryId, value, "OriginCountryId"); }
    }

    /// <summary>
    /// <para>CreateFromApiResponse produces one or more EtsyShippingTemplate objects from a json representation of it.</para>
    /// <para>The method produces a list of EtsyShippingTemplate objects because the "results" node may be an array containing 0 or more nodes.</para>
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    public static List<EtsyShippingTemplate> CreateFromApiResponse(JObject response)
    {
      if (response.Type == JTokenType.Null)
        return null;

      var shippingTemplateList = new List<EtsyShippingTemplate>();

      // With {"results":[{...}]} each element becomes a template, and [] gives an empty list. If
      // results is missing or not an array, the response itself is parsed as one template, which
      // throws unless it carries shipping_template_id at the top level.
      if (response["results"] != null && response["results"].Type == JTokenType.Array)
      {
        foreach (JObject shippingTemplate in (JArray)response["results"])
        {
          var template = CreateShippingTemplateFromJObject(shippingTemplate);
          shippingTemplateList.Add(template);
        }
      }
      else
      {
        var template = CreateShippingTemplateFromJObject(response);
        shippingTemplateList.Add(template);
      }
      return shippingTemplateList;
    }

    /// <summary>
    /// Only the shipping_template_id cast is non-nullable and throws on a missing or null value.
    /// Every other field here tolerates absence.
    /// </summary>
    private static EtsyShippingTemplate CreateShippingTemplateFromJObject(JObject shippingTemplate)
    {
      EtsyShippingTemplate toReturn = new EtsyShippingTemplate()
      {
        ShippingTemplateId = (long)shippingTemplate["shipping_template_id"],
        Title = (string)shippingTemplate["title"],
        UserId = (long?)shippingTemplate["user_id"],
        MinProcessingDays = (long?)shippingTemplate["min_processing_days"],
        MaxProcessingDays = (long?)shippingTemplate["max_processing_days"],
        ProcessingDaysDisplayLabel = (string)shippingTemplate["processing_days_display_label"],
        OriginCountryId = (long?)shippingTemplate["origin_country_id"]
      };

      return toReturn;
    }
  }
}
