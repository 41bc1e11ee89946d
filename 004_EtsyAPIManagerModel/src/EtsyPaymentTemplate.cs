/*
 * Turns a shop payment-template JSON response into EtsyPaymentTemplate objects. The public factory
 * decides whether the payload is a wrapper with a results array or a single template object. It
 * hands each template object to a private builder that reads its fields. The builder requires the
 * two ids and leaves every allow flag and the PayPal address nullable, so absent values come back
 * as null. Properties are stored through the inherited SetNotifyingProperty.
 */
using Common.DataObject;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace EtsyAPIManager.Model
{
  /// <summary>
  /// EtsyPaymentTemplate models a shop payment template.
  /// </summary>
  public class EtsyPaymentTemplate : BaseDOType
  {
    private long _paymentTemplateId;
    public long PaymentTemplateId
    {
      get { return _paymentTemplateId; }
      set { this.SetNotifyingProperty(ref _paymentTemplateId, value, "PaymentTemplateId"); }
    }

    private long _userId;
    public long UserId
    {
      get { return _userId; }
      set { this.SetNotifyingProperty(ref _userId, value, "UserId"); }
    }

    private bool? _allowBt;
    public bool? AllowBt
    {
      get { return _allowBt; }
      set { this.SetNotifyingProperty(ref _allowBt, value, "AllowBt"); }
    }
    private bool? _allowCheck;
    public bool? AllowCheck
    {
      get { return _allowCheck; }
      set { this.SetNotifyingProperty(ref _allowCheck, value, "AllowCheck"); }
    }

    private bool? _allowMO;
    public bool? AllowMO
    {
      get { return _allowMO; }
      set { this.SetNotifyingProperty(ref _allowMO, value, "AllowMO"); }
    }

    private bool? _allowOther;
    public bool? AllowOther
    {
      get { return _allowOther; }
      set { this.SetNotifyingProperty(ref _allowOther, value, "AllowOther"); }
    }

    private bool? _allowPaypal;
    public bool? AllowPaypal
    {
      get { return _allowPaypal; }
      set { this.SetNotifyingProperty(ref _allowPaypal, value, "AllowPaypal"); }
    }

    private bool? _allowCC;
    public bool? AllowCC
    {
      get { return _allowCC; }
      set { this.SetNotifyingProperty(ref _allowCC, value, "AllowCC"); }
    }

    private string _paypalEmail;
    public string PaypalEmail
    {
      get { return _paypalEmail; }
      set { this.SetNotifyingProperty(ref _paypalEmail, value, "PaypalEmail"); }
    }

    /// <summary>
    /// <para>CreateFromApiResponse produces one or more EtsyPaymentTemplate objects from a json representation of it.</para>
    /// <para>The method produces a list of EtsyPaymentTemplate objects because the "results" node may be an array containing 0 or more nodes.</para>
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    public static List<EtsyPaymentTemplate> CreateFromApiResponse(JObject response)
    {
      if (response.Type == JTokenType.Null)
        return null;

      var paymentTemplateList = new List<EtsyPaymentTemplate>();

      // Example: {"count":2,"results":[{...},{...}]} yields two templates, and an empty results
      // array yields an empty list. A results key that is absent or not an array, such as JSON
      // null, sends the whole response to the builder as one template. Its top-level ids must then
      // be present or the long casts throw.
      if (response["results"] != null && response["results"].Type == JTokenType.Array)
      {
        // Each results element is cast to JObject, so a non-object element throws.
        foreach (JObject paymentInfo in (JArray)response["results"])
        {
          var info = CreateInstanceFromJObject(paymentInfo);
          paymentTemplateList.Add(info);
        }
      }
      else
      {
        var info = CreateInstanceFromJObject(response);
        paymentTemplateList.Add(info);
      }
      return paymentTemplateList;
    }

    /// <summary>
    /// The long casts on payment_template_id and user_id throw if either is missing or JSON null.
    /// The bool? and string casts return null for absent keys, so a false flag and an unknown flag
    /// stay different.
    /// </summary>
    private static EtsyPaymentTemplate CreateInstanceFromJObject(JObject paymentInfo)
    {
      EtsyPaymentTemplate toReturn = new EtsyPaymentTemplate()
      {
        PaymentTemplateId = (long)paymentInfo["payment_template_id"],
        UserId = (long)paymentInfo["user_id"],
        AllowBt = (bool?)paymentInfo["allow_bt"],
        AllowCheck = (bool?)paymentInfo["allow_check"],
        AllowMO = (bool?)paymentInfo["allow_mo"],
        AllowOther = (bool?)paymentInfo["allow_other"],
        AllowPaypal = (bool?)paymentInfo["allow_paypal"],
        AllowCC = (bool?)paymentInfo["allow_cc"],
        PaypalEmail = (string)paymentInfo["paypal_email"]
      };

      return toReturn;
    }
  }
}
