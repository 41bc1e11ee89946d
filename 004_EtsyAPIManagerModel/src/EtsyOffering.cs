/*
 * Maps a JSON array of offerings into EtsyOffering objects, one per element. Each holds an id, a
 * price split into an integer amount and divisor plus currency text, and an optional quantity and
 * flags. Each setter passes its value and name to the inherited SetNotifyingProperty.
 * EtsyProduct.CreateFromApiResponse calls the static factory with each product's offerings array.
 */
using Common.DataObject;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace EtsyAPIManager.Model
{
  public class EtsyOffering : BaseDOType
  {
    private long _offeringId;
    public long OfferingId
    {
      get { return _offeringId; }
      set { this.SetNotifyingProperty(ref _offeringId, value, "OfferingId"); }
    }

    private int _amount;
    public int Amount
    {
      get { return _amount; }
      set { this.SetNotifyingProperty(ref _amount, value, "Amount"); }
    }

    /// <summary>
    /// Kept as the raw integer read next to Amount; nothing in this class divides the two.
    /// </summary>
    private int _divisor;
    public int Divisor
    {
      get { return _divisor; }
      set { this.SetNotifyingProperty(ref _divisor, value, "Divisor"); }
    }

    private string _currencyCode;
    public string CurrencyCode
    {
      get { return _currencyCode; }
      set { this.SetNotifyingProperty(ref _currencyCode, value, "CurrencyCode"); }
    }

    private string _currencyFormattedShort;
    public string CurrencyFormattedShort
    {
      get { return _currencyFormattedShort; }
      set { this.SetNotifyingProperty(ref _currencyFormattedShort, value, "CurrencyFormattedShort"); }
    }

    private string _currencyFormattedLong;
    public string CurrencyFormattedLong
    {
      get { return _currencyFormattedLong; }
      set { this.SetNotifyingProperty(ref _currencyFormattedLong, value, "CurrencyFormattedLong"); }
    }

    private string _currencyFormattedRaw;
    public string CurrencyFormattedRaw
    {
      get { return _currencyFormattedRaw; }
      set { this.SetNotifyingProperty(ref _currencyFormattedRaw, value, "CurrencyFormattedRaw"); }
    }

    /// <summary>
    /// Nullable, so a missing or JSON-null quantity stays distinct from zero.
    /// </summary>
    private int? _quantity;
    public int? Quantity
    {
      get { return _quantity; }
      set { this.SetNotifyingProperty(ref _quantity, value, "Quantity"); }
    }

    private bool? _isEnabled;
    public bool? IsEnabled
    {
      get { return _isEnabled; }
      set { this.SetNotifyingProperty(ref _isEnabled, value, "IsEnabled"); }
    }

    private bool? _isDeleted;
    public bool? IsDeleted
    {
      get { return _isDeleted; }
      set { this.SetNotifyingProperty(ref _isDeleted, value, "IsDeleted"); }
    }

    /// <summary>
    /// Expects a non-null array whose elements are all JSON objects. A null array fails in foreach,
    /// since there is no guard here, and a non-object element fails the JObject cast. An empty
    /// array yields an empty list.
    /// </summary>
    public static List<EtsyOffering> CreateFromApiResponse(JArray offerings)
    {
      var offeringList = new List<EtsyOffering>();
      foreach (JObject offering in offerings)
      {
        // The non-nullable casts throw when offering_id or a price field is missing or null, and a
        // missing price object fails on the second indexer. The nullable casts turn absent
        // quantity and flags into null rather than zero or false.
        EtsyOffering toAdd = new EtsyOffering()
        {
          OfferingId = (long)offering["offering_id"],
          Amount = (int)offering["price"]["amount"],
          Divisor = (int)offering["price"]["divisor"],
          CurrencyCode = (string)offering["price"]["currency_code"],
          CurrencyFormattedShort = (string)offering["price"]["currency_formatted_short"],
          CurrencyFormattedLong = (string)offering["price"]["currency_formatted_long"],
          CurrencyFormattedRaw = (string)offering["price"]["currency_formatted_raw"],
          Quantity = (int?)offering["quantity"],
          IsEnabled = (bool?)offering["is_enabled"],
          IsDeleted = (bool?)offering["is_deleted"]
        };
        offeringList.Add(toAdd);
      }
      return offeringList;
    }
  }
}
