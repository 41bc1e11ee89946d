/*
 * Defines two contracts. The first is a data-access interface whose lookups return untyped
 * DataTable results, settings as strings, and status flags or IDs from saves. The second is a
 * small view-model interface for choosing and saving sites.
 */
using System.Data;
using eBayAPIManager.ebaySvc;
using DataObject;
namespace DatabaseManager
{
	public interface IDatabaseManager
	{
		DataTable GetAdTemplateByTitle(string adTemplateTitle);
		DataTable GetProductById(long productID);
		DataTable GetListingVariations(long listingID);
		DataTable GetListingByUUID(string uuid);
		DataTable GetListingByeBayItemID(string itemID);
		/// <summary>
		/// Both flags default to false, so a call with no arguments passes false for each filter.
		/// </summary>
		DataTable GetAllSellerAccounts(bool includeOLdAccounts = false, bool includeIgnoredAccounts = false);
		DataTable GetAllConsignors();
		DataTable GetAllConsignorPolicies();
		DataTable GetPaymentProfileByID(SiteCodeType site, long value, string userID);
		DataTable GetReturnPolicyProfileByID(SiteCodeType site, long value, string userID);
		DataTable GetShippingProfileByID(SiteCodeType site, long value, string userID);
		/// <summary>
		/// The enum overload needs an explicit site argument, even if it is null. The string
		/// overload below lets the site be left out.
		/// </summary>
		string GetSettingValue(SettingNameEnum settingName, SiteCodeType? siteCode);
		string GetSettingValue(string settingName, SiteCodeType? siteCode = null);
		bool SaveAdTemplate(long templateID, string title, string htmlContent);
		long FindOrCreateStorageLocationID(string country, string postalCode, string location);
	}
	public interface IManageSitesViewModel
	{
		void SelectSite(string site);
		/// <summary>
		/// The handler is passed in by the caller and receives progress messages during the save.
		/// </summary>
		void SaveAsync(Common.IProgressMessageHandler progressMessageHandler, bool updateDoNotAddAdditionalSitesOnImport);
	}
}
