using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Data.Common;
using System.Text;
using Common;
using Common.DataObject;

namespace DatabaseManager
{
	/// <summary>
	/// Use this class as a base for Micorosoft SQL Server type databases.
	/// The beauty of using this as a base class is that you get the error handling and instance methods, 
	/// properties, and persistence knowledge all for free. 
	/// If at some point in the future you decide to not use SQL Server as the database platform, then 
	/// create another class that derives from IDatabaseManager and implement all of the methods of that class.
	/// </summary>
	public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
	{
		/// <summary>
		/// Save the ShippingProfile object to the ShippingProfile, ShippingPolicyInfoService, ...etc tables.
		/// </summary>
		/// <param name="mySqlResponse"></param>
		/// <param name="siteCode"></param>
		/// <param name="eBayUserID"></param>
		/// <param name="shippingProfile"></param>
		/// <returns></returns>
		private bool SaveShippingProfile(out MySqlResponseType mySqlResponse, eBayAPIManager.ebaySvc.SiteCodeType siteCode, string eBayUserID, eBayAPIManager.SellerProfilesManagementService.ShippingPolicyProfile shippingProfile)
		{
			// Motors profiles are stored and looked up under the US site ID. The reassigned
			// siteCode is also the key passed to every service row saved below, so the profile row
			// and its service rows stay on the same site.
			if (siteCode == eBayAPIManager.ebaySvc.SiteCodeType.eBayMotors)
			{
				siteCode = eBayAPIManager.ebaySvc.SiteCodeType.US;
			}

			mySqlResponse = new MySqlResponseType();
			mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.ShippingProfile;

			DateTime start = DateTime.UtcNow;
			bool succeeded = false;
			try
			{
				//Write the data to the ShippingProfile table.
				string selectSql = "SELECT * FROM " + TableNamesEnum.eBayShippingProfiles.ToString() + " WHERE eBayUserID = @p1 AND SiteID = @p2 AND ProfileID = @p3";
				DbParameter[] dbParameters = GetDbParameters(3);
				dbParameters[0].Value = eBayUserID;
				dbParameters[1].Value = siteCode.ToString();
				dbParameters[2].Value = shippingProfile.profileId;
				DataTable shippingProfileDT = ExecuteSelectSQL(selectSql, dbParameters);
				bool rowAdded = false;
				DataRow shippingProfileRow;
				if ((shippingProfileDT != null) && (shippingProfileDT.Rows.Count > 0))
				{
					shippingProfileRow = shippingProfileDT.Rows[0];
				}
				else
				{
					shippingProfileRow = shippingProfileDT.NewRow();
					rowAdded = true;
				}

				//Making the System.Object.ReferenceEquals(OldRowValue, DBNull.Value) evaluate to false so that the System.Data.DataRowState flag
				//is set to "CurrentModified" so that all of the fields are written to the DB.
				if (!rowAdded)
				{
					shippingProfileRow.AcceptChanges();
				}

				SetFieldValue(shippingProfileRow, "eBayUserID", eBayUserID);
				SetFieldValue(shippingProfileRow, "SiteID", siteCode.ToString());
				SetFieldValue(shippingProfileRow, "ProfileID", shippingProfile.profileId);
				SetFieldValue(shippingProfileRow, "ProfileName", shippingProfile.profileName);
				SetFieldValue(shippingProfileRow, "GivenName", shippingProfile.profileName);
				SetFieldValue(shippingProfileRow, "ProfileVersion", shippingProfile.profileVersionSpecified ? (long?)shippingProfile.profileVersion : null);
				SetFieldValue(shippingProfileRow, "ProfileDesc", shippingProfile.profileDesc);
				SetFieldValue(shippingProfileRow, "DeletedDate", shippingProfile.deletedDateSpecified ? (DateTime?)shippingProfile.deletedDate : null);

				bool DefaultCategoryGroupNameIsSet = false;
				StringBuilder CategoryGroupNamesAsCSVSb = new StringBuilder();
				// Example: groups "A" and "B", with "B" flagged as default, give
				// CategoryGroupNamesAsCSV "A,B" and DefaultCategoryGroupName "B". If several
				// groups are flagged as default, the last one wins.
				foreach (eBayAPIManager.SellerProfilesManagementService.CategoryGroup CatGroup in shippingProfile.categoryGroups)
				{
					CategoryGroupNamesAsCSVSb.Append(CatGroup.name);
					CategoryGroupNamesAsCSVSb.Append(",");

					if (CatGroup.@default)
					{
						DefaultCategoryGroupNameIsSet = true;
						SetFieldValue(shippingProfileRow, "DefaultCategoryGroupName", CatGroup.name);
					}
				}

				// An empty string is written rather than leaving the field alone, so an existing
				// row loses a default that no longer exists.
				if (!DefaultCategoryGroupNameIsSet)
				{
					SetFieldValue(shippingProfileRow, "DefaultCategoryGroupName", string.Empty);
				}

				//remove the last ","
				if (CategoryGroupNamesAsCSVSb.Length > 0)
				{
					// Drops the single trailing comma, so "A,B," becomes "A,B". With no groups the
					// builder stays empty and "" is stored.
					CategoryGroupNamesAsCSVSb = CategoryGroupNamesAsCSVSb.Remove(CategoryGroupNamesAsCSVSb.Length - 1, 1);
				}
				SetFieldValue(shippingProfileRow, "CategoryGroupNamesAsCSV", CategoryGroupNamesAsCSVSb.ToString());

				if (null != shippingProfile.shippingPolicyInfo)
				{
					SetFieldValue(shippingProfileRow, "DispatchTimeMax", shippingProfile.shippingPolicyInfo.dispatchTimeMaxSpecified ? (int?)(shippingProfile.shippingPolicyInfo.dispatchTimeMax) : null);
					SetFieldValue(shippingProfileRow, "DispatchTimeReason", shippingProfile.shippingPolicyInfo.dispatchTimeReason);
					SetFieldValue(shippingProfileRow, "ShippingOption", shippingProfile.shippingPolicyInfo.shippingOption);
					// A missing location array is stored as an empty string, not null.
					SetFieldValue(shippingProfileRow, "ExcludeShipToLocationsAsCSV", shippingProfile.shippingPolicyInfo.excludeShipToLocation != null ? Common.UtilsType.StringArrayToCSV(shippingProfile.shippingPolicyInfo.excludeShipToLocation, false, true, ",") : string.Empty);
					SetFieldValue(shippingProfileRow, "ShipToLocationsAsCSV", shippingProfile.shippingPolicyInfo.shipToLocations != null ? Common.UtilsType.StringArrayToCSV(shippingProfile.shippingPolicyInfo.shipToLocations, false, true, ",") : string.Empty);

					//domestic shipping details.
					SetFieldValue(shippingProfileRow, "DomesticShippingType", shippingProfile.shippingPolicyInfo.domesticShippingType);
					SetFieldValue(shippingProfileRow, "DomesticPackagingHandlingCosts", shippingProfile.shippingPolicyInfo.packagingHandlingCosts != null ? shippingProfile.shippingPolicyInfo.packagingHandlingCosts.Value : (double?)null);
					SetFieldValue(shippingProfileRow, "DomesticRateTable", shippingProfile.shippingPolicyInfo.domesticRateTable);
					// Without discount info both fields are set to null explicitly, so an updated
					// row does not keep its previous discount values. The international fields
					// below follow the same rule.
					if (shippingProfile.shippingPolicyInfo.shippingProfileDiscountInfo != null)
					{
						SetFieldValue(shippingProfileRow, "DomesticShippingDiscountProfileID", shippingProfile.shippingPolicyInfo.shippingProfileDiscountInfo.domesticFlatCalcDiscountProfileIdSpecified ? (long?)shippingProfile.shippingPolicyInfo.shippingProfileDiscountInfo.domesticFlatCalcDiscountProfileId : null);
						SetFieldValue(shippingProfileRow, "ApplyDomesticPromoShippingProfile", shippingProfile.shippingPolicyInfo.shippingProfileDiscountInfo.applyDomesticPromoShippingProfileSpecified ? (bool?)shippingProfile.shippingPolicyInfo.shippingProfileDiscountInfo.applyDomesticPromoShippingProfile : null);
					}
					else
					{
						SetFieldValue(shippingProfileRow, "DomesticShippingDiscountProfileID", (long?)null);
						SetFieldValue(shippingProfileRow, "ApplyDomesticPromoShippingProfile", (bool?)null);
					}

					//international shipping details.
					SetFieldValue(shippingProfileRow, "InternationalShippingType", shippingProfile.shippingPolicyInfo.intlShippingType);
					SetFieldValue(shippingProfileRow, "InternationalPackagingHandlingCosts", shippingProfile.shippingPolicyInfo.internationalPackagingHandlingCosts != null ? shippingProfile.shippingPolicyInfo.internationalPackagingHandlingCosts.Value : (double?)null);
					SetFieldValue(shippingProfileRow, "InternationalRateTable", shippingProfile.shippingPolicyInfo.intlRateTable);
					if (shippingProfile.shippingPolicyInfo.shippingProfileDiscountInfo != null)
					{
						SetFieldValue(shippingProfileRow, "InternationalShippingDiscountProfileID", shippingProfile.shippingPolicyInfo.shippingProfileDiscountInfo.intlFlatCalcDiscountProfileIdSpecified ? (long?)shippingProfile.shippingPolicyInfo.shippingProfileDiscountInfo.intlFlatCalcDiscountProfileId : null);
						SetFieldValue(shippingProfileRow, "ApplyInternationalPromoShippingProfile", shippingProfile.shippingPolicyInfo.shippingProfileDiscountInfo.applyIntlPromoShippingProfileSpecified ? (bool?)shippingProfile.shippingPolicyInfo.shippingProfileDiscountInfo.applyIntlPromoShippingProfile : null);
					}
					else
					{
						SetFieldValue(shippingProfileRow, "InternationalShippingDiscountProfileID", (long?)null);
						SetFieldValue(shippingProfileRow, "ApplyInternationalPromoShippingProfile", (bool?)null);
					}

					SetFieldValue(shippingProfileRow, "CurrencyID", shippingProfile.shippingPolicyInfo.shippingPolicyCurrency.ToString());
					// The other optional flags store null when unspecified, but GlobalShipping is
					// stored as false.
					SetFieldValue(shippingProfileRow, "GlobalShipping", (shippingProfile.shippingPolicyInfo.GlobalShippingSpecified ? shippingProfile.shippingPolicyInfo.GlobalShipping : false));
				}
				else
				{
					// Without shippingPolicyInfo the values set above are discarded and the row is
					// deleted instead of saved. The method returns here, so no service rows are
					// written or removed for this profile.
					shippingProfileRow.CancelEdit();

					//without policy info the profile is removed.
					shippingProfileRow.Delete();
					succeeded = SaveChanges(shippingProfileDT, TableNamesEnum.eBayShippingProfiles.ToString(), "");
					return succeeded;
				}

				// Attaching a new row only after its fields are set makes it an insert. On the
				// delete path it is never attached.
				if (rowAdded)
				{
					shippingProfileDT.Rows.Add(shippingProfileRow);
				}

				// The profile row is saved first, and service rows are written only when this save
				// succeeds.
				succeeded = SaveChanges(shippingProfileDT, TableNamesEnum.eBayShippingProfiles.ToString(), "");

				//if succeeded then save the sub rows
				if (succeeded)
				{
					//Write the domestic ShippingPolicyInfoService object
					if (shippingProfile.shippingPolicyInfo.domesticShippingPolicyInfoService != null)
					{
						// The domestic loop stops at the first failed service, and the
						// international list is then skipped. Services already written stay
						// written, because nothing in this method rolls them back.
						foreach (eBayAPIManager.SellerProfilesManagementService.ShippingPolicyInfoService shippingPolicyInfoService in shippingProfile.shippingPolicyInfo.domesticShippingPolicyInfoService)
						{
							// Passing true here and false for the international list is what tells
							// the two kinds of service row apart.
							succeeded = SaveShippingPolicyInfoService(out MySqlResponseType _, eBayUserID, siteCode, shippingProfile.profileId, true, shippingPolicyInfoService);
							if (!succeeded)
							{
								break;
							}
						}
					}

					//Write the international ShippingPolicyInfoService object
					if ((succeeded == true) && (shippingProfile.shippingPolicyInfo.intlShippingPolicyInfoService != null))
					{
						foreach (eBayAPIManager.SellerProfilesManagementService.ShippingPolicyInfoService shippingPolicyInfoService in shippingProfile.shippingPolicyInfo.intlShippingPolicyInfoService)
						{
							succeeded = SaveShippingPolicyInfoService(out MySqlResponseType _, eBayUserID, siteCode, shippingProfile.profileId, false, shippingPolicyInfoService);
							if (!succeeded)
							{
								break;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
			finally
			{
				// This runs on the early return and after an exception, so the timing is recorded
				// on every path.
				mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = DateTime.UtcNow.Subtract(start).TotalMilliseconds;
			}

			return succeeded;
		}

		/// <summary>
		/// Get all of the domestic shipping services for the specified site.
		/// </summary>
		/// <param name="siteCode"></param>
		/// <returns></returns>
		public DataTable GetDomesticShippingServices(eBayAPIManager.ebaySvc.SiteCodeType siteCode)
		{
			string productVersion = this.GetSqlServerProductVersion;
			// Worked values: Min and Max both NULL give ''; Min 1 and Max 1 give "(1 business
			// day)"; Min 3 and Max 3 give "(3 business days)"; Min 2 and Max 5 give "(2 to 5
			// business days)".
			string durationText = "CASE WHEN ShippingTimeMin IS NULL AND ShippingTimeMax IS NULL THEN '' WHEN ShippingTimeMax = 1 AND ShippingTimeMax = ShippingTimeMin THEN '(' + CAST(ShippingTimeMax AS varchar(11)) + ' business day)' WHEN ShippingTimeMax = ShippingTimeMin THEN '(' + CAST(ShippingTimeMax AS varchar(11)) + ' business days)' ELSE '(' + ISNULL(CAST(ShippingTimeMin AS varchar(11)), '') + ' to ' + ISNULL(CAST(ShippingTimeMax AS varchar(11)), '') + ' business days)' END";
			string selectSql;
			// Product versions starting "9." or "10." build DescriptionEx with '+', all others
			// with CONCAT. With '+', a NULL Description or ShippingService makes the whole
			// DescriptionEx NULL, while CONCAT treats NULL parts as empty strings.
			if (productVersion.StartsWith("9.") || productVersion.StartsWith("10."))
			{
				// Domestic means InternationalService IS NULL, which is how
				// UpdateDataTable_eBayShippingServices stores an unspecified flag. Rows stored
				// with InternationalService false match neither this list nor the international
				// one. ValidForSellingFlow = 'true' likewise leaves out rows where that flag is
				// null.
				selectSql = "SELECT *, (Description + ' ' +" + durationText + "+ ' [' + ShippingService + ']') As DescriptionEx FROM " + TableNamesEnum.eBayShippingService.ToString() + " WHERE SiteID = @p1 AND InternationalService IS NULL AND ValidForSellingFlow = 'true' ORDER BY DescriptionEx";
			}
			else
			{
				selectSql = "SELECT *, CONCAT(Description, ' '," + durationText + ", ' [', ShippingService, ']') As DescriptionEx FROM " + TableNamesEnum.eBayShippingService.ToString() + " WHERE SiteID = @p1 AND InternationalService IS NULL AND ValidForSellingFlow = 'true' ORDER BY DescriptionEx";
			}

			DbParameter[] dbParameters = GetDbParameters(1);
			dbParameters[0].Value = siteCode.ToString();

			return this.ExecuteSelectSQL(selectSql, dbParameters);
		}

		/// <summary>
		/// Get all of the international shipping services for the specified site.
		/// </summary>
		/// <param name="siteCode"></param>
		/// <returns></returns>
		public DataTable GetInternationalShippingServices(eBayAPIManager.ebaySvc.SiteCodeType siteCode)
		{
			// Unlike the domestic list, this asks the server for SERVERPROPERTY('ProductVersion')
			// on every call and reads the first column of the first row.
			string productVersion = "SELECT SERVERPROPERTY('ProductVersion')";
			string productVersionResult = Convert.ToString(this.ExecuteSelectSQL(productVersion).Rows[0][0]);

			string durationText = "CASE WHEN ShippingTimeMin IS NULL AND ShippingTimeMax IS NULL THEN '' WHEN ShippingTimeMax = 1 AND ShippingTimeMax = ShippingTimeMin THEN '(' + CAST(ShippingTimeMax AS varchar(11)) + ' business day)' WHEN ShippingTimeMax = ShippingTimeMin THEN '(' + CAST(ShippingTimeMax AS varchar(11)) + ' business days)' ELSE '(' + ISNULL(CAST(ShippingTimeMin AS varchar(11)), '') + ' to ' + ISNULL(CAST(ShippingTimeMax AS varchar(11)), '') + ' business days)' END";
			string selectSql;
			if (productVersionResult.StartsWith("9.") || productVersionResult.StartsWith("10."))
			{
				// Only services whose InternationalService and ValidForSellingFlow flags are both
				// true are listed.
				selectSql = "SELECT *, (Description + ' ' +" + durationText + "+ ' [' + ShippingService + ']') As DescriptionEx FROM " + TableNamesEnum.eBayShippingService.ToString() + " WHERE SiteID = @p1 AND InternationalService = 'true' AND ValidForSellingFlow = 'true' ORDER BY DescriptionEx";
			}
			else
			{
				selectSql = "SELECT *, CONCAT(Description, ' '," + durationText + ", ' [', ShippingService, ']') As DescriptionEx FROM " + TableNamesEnum.eBayShippingService.ToString() + " WHERE SiteID = @p1 AND InternationalService = 'true' AND ValidForSellingFlow = 'true' ORDER BY DescriptionEx";
			}

			DbParameter[] dbParameters = GetDbParameters(1);
			dbParameters[0].Value = siteCode.ToString();

			return this.ExecuteSelectSQL(selectSql, dbParameters);
		}

		/// <summary>
		/// Save the eBay shipping services to the database.
		/// </summary>
		/// <param name="mySqlResponse"></param>
		/// <param name="siteCode"></param>
		/// <param name="shippingServiceDetails"></param>
		/// <returns></returns>
		public bool SaveeBayShippingServices(out MySqlResponseType mySqlResponse, eBayAPIManager.ebaySvc.SiteCodeType siteCode, eBayAPIManager.ebaySvc.ShippingServiceDetailsType[] shippingServiceDetails)
		{
			mySqlResponse = new MySqlResponseType();
			mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.ShippingService;
			mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());

			DateTime start = DateTime.UtcNow;
			bool succeeded = false;
			try
			{
				// A null list counts as success and leaves the stored catalogue unchanged.
				if (shippingServiceDetails == null)
				{
					return true;
				}

				//get all of the shipping services for the specified eBay site.
				string selectSql = "SELECT * FROM " + TableNamesEnum.eBayShippingService.ToString() + " WHERE SiteID = @p1";
				DbParameter[] dbParameters = GetDbParameters(1);
				dbParameters[0].Value = siteCode.ToString();
				DataTable dataTable = this.ExecuteSelectSQL(selectSql, dbParameters);
				// The key is the (SiteID, ShippingServiceID) pair. Setting it fails if the fetched
				// rows hold the same pair twice.
				dataTable.PrimaryKey = new DataColumn[2] { dataTable.Columns["SiteID"], dataTable.Columns["ShippingServiceID"] };
				// The column has to exist before the loop, because each service found in the feed
				// sets IsDeleted to false on its row. It is removed again before SaveChanges.
				DataColumn isDeletedColumn = AddDeletedColumnToTable(dataTable);
				//update the data table with the information taken from eBay.
				foreach (eBayAPIManager.ebaySvc.ShippingServiceDetailsType buyerItemFilterType in shippingServiceDetails)
				{
					this.UpdateDataTable_eBayShippingServices(siteCode, dataTable, buyerItemFilterType);
				}

				RemoveDeletedColumnFromTable(dataTable, isDeletedColumn);

				//update the database with the DataTable
				succeeded = this.SaveChanges(dataTable, TableNamesEnum.eBayShippingService.ToString(), "");
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
			finally
			{
				mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = DateTime.UtcNow.Subtract(start).TotalMilliseconds;
			}

			return succeeded;
		}

		/// <summary>
		/// Load all of the eBay ShippingServices into the DataTable.
		/// </summary>
		/// <param name="siteCode"></param>
		/// <param name="dataTable"></param>
		private void UpdateDataTable_eBayShippingServices(eBayAPIManager.ebaySvc.SiteCodeType siteCode, DataTable dataTable, eBayAPIManager.ebaySvc.ShippingServiceDetailsType shippingServiceDetails)
		{
			// The site code is quoted because it is compared as text. ShippingServiceID is numeric
			// and is left unquoted.
			DataRow[] dataRows = dataTable.Select(string.Format("SiteID = '{0}' AND ShippingServiceID = {1}", siteCode.ToString(), shippingServiceDetails.ShippingServiceID));
			DataRow dataRow;
			bool isAdd = false;

			if ((dataRows != null) && (dataRows.Length > 0))
			{
				dataRow = dataRows[0];
			}
			else
			{
				dataRow = dataTable.NewRow();
				isAdd = true;
			}

			///IMPORTANT: This is one of the key points where OOP the dataRow is the - objRemote in other languages.
			/// This concept still holds true even when setting it to a a DataTable and other reference type objects.
			///Example: SomeForm objRemote;
			///         SomeForm objLocal = objRemote;  //The state of objLocal is completely dependent on the state of objRemote.
			/// In several parts of this class this concept is used to reduce code duplication.

			dataRow["IsDeleted"] = false;
			// If the user has updated this table remotely (on the DB) then make sure the DataRow registered the change.
			if (!isAdd)
			{
				/// MAGIC HAPPENS HERE.
				dataRow.AcceptChanges();
			}

			SetFieldValue(dataRow, "SiteID", siteCode.ToString());
			SetFieldValue(dataRow, "ShippingServiceID", shippingServiceDetails.ShippingServiceID);
			SetFieldValue(dataRow, "Description", shippingServiceDetails.Description);
			SetFieldValue(dataRow, "ExpeditedService", shippingServiceDetails.ExpeditedServiceSpecified ? (bool?)shippingServiceDetails.ExpeditedService : null);
			SetFieldValue(dataRow, "InternationalService", shippingServiceDetails.InternationalServiceSpecified ? (bool?)shippingServiceDetails.InternationalService : null);
			SetFieldValue(dataRow, "ShippingService", shippingServiceDetails.ShippingService);
			SetFieldValue(dataRow, "ShippingTimeMax", shippingServiceDetails.ShippingTimeMaxSpecified ? (int?)shippingServiceDetails.ShippingTimeMax : null);
			SetFieldValue(dataRow, "ShippingTimeMin", shippingServiceDetails.ShippingTimeMinSpecified ? (int?)shippingServiceDetails.ShippingTimeMin : null);
			// An unspecified code is stored as an empty string, while the other optional fields
			// here store null.
			SetFieldValue(dataRow, "ShippingServiceCode", shippingServiceDetails.ShippingServiceCodeSpecified ? shippingServiceDetails.ShippingServiceCode.ToString() : string.Empty);
			SetFieldValue(dataRow, "DimensionsRequired", shippingServiceDetails.DimensionsRequiredSpecified ? (bool?)shippingServiceDetails.DimensionsRequired : null);
			SetFieldValue(dataRow, "ValidForSellingFlow", shippingServiceDetails.ValidForSellingFlowSpecified ? (bool?)shippingServiceDetails.ValidForSellingFlow : null);
			SetFieldValue(dataRow, "SurchargeApplicable", shippingServiceDetails.SurchargeApplicableSpecified ? (bool?)shippingServiceDetails.SurchargeApplicable : null);
			SetFieldValue(dataRow, "CODService", shippingServiceDetails.CODServiceSpecified ? (bool?)shippingServiceDetails.CODService : null);
			SetFieldValue(dataRow, "MappedToShippingServiceID", shippingServiceDetails.MappedToShippingServiceIDSpecified ? (int?)shippingServiceDetails.MappedToShippingServiceID : null);
			SetFieldValue(dataRow, "CostGroupFlat", shippingServiceDetails.CostGroupFlat.ToString());
			SetFieldValue(dataRow, "WeightRequired", shippingServiceDetails.WeightRequiredSpecified ? (bool?)shippingServiceDetails.WeightRequired : null);
			SetFieldValue(dataRow, "ShippingCategory", shippingServiceDetails.ShippingCategory);

			System.Text.StringBuilder csvStringBuilder;
			//serviceTypes
			csvStringBuilder = new System.Text.StringBuilder();
			if (shippingServiceDetails.ServiceType != null)
			{
				foreach (eBayAPIManager.ebaySvc.ShippingTypeCodeType item in shippingServiceDetails.ServiceType)
				{
					csvStringBuilder.Append(item.ToString());
					csvStringBuilder.Append(",");
				}
			}
			// Unlike CategoryGroupNamesAsCSV, these lists keep a trailing comma: two service types
			// give "Flat,Calculated,", and none gives "".
			SetFieldValue(dataRow, "ServiceTypes", csvStringBuilder.ToString());

			//shippingPackages
			csvStringBuilder = new System.Text.StringBuilder();
			if (shippingServiceDetails.ShippingPackage != null)
			{
				foreach (eBayAPIManager.ebaySvc.ShippingPackageCodeType item in shippingServiceDetails.ShippingPackage)
				{
					csvStringBuilder.Append(item.ToString());
					csvStringBuilder.Append(",");
				}
			}
			SetFieldValue(dataRow, "ShippingPackages", csvStringBuilder.ToString());

			//ShippingCarrier.
			csvStringBuilder = new System.Text.StringBuilder();
			if (shippingServiceDetails.ShippingCarrier != null)
			{
				foreach (eBayAPIManager.ebaySvc.ShippingCarrierCodeType item in shippingServiceDetails.ShippingCarrier)
				{
					csvStringBuilder.Append(item.ToString());
					csvStringBuilder.Append(",");
				}
			}
			SetFieldValue(dataRow, "ShippingCarriers", csvStringBuilder.ToString());

			//If this DataRow is a new one then this is where it is being added so that after it has been Updated/Modified it will be sent to the DB.
			if (isAdd)
			{
				// The new row joins the table only after all fields are set, so it reaches the
				// database as an insert.
				dataTable.Rows.Add(dataRow);
			}
		}

		/// <summary>
		/// Save the SitePropertiesDO object to the DB.
		/// </summary>
		/// <param name="mySqlResponse"></param>
		/// <param name="sitePropertiesDO"></param>
		public void SaveSiteProperties(out MySqlResponseType mySqlResponse, global::DataObject.SitePropertiesDOType sitePropertiesDO)
		{
			mySqlResponse = new MySqlResponseType();
			mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.Site;

			// A null object returns before the timer starts, so TotalExecutionTimeInMS is left
			// unset.
			if (sitePropertiesDO == null)
			{
				return;
			}

			DateTime start = DateTime.UtcNow;
			try
			{
				string selectSql = "SELECT * FROM " + TableNamesEnum.eBaySiteProperties.ToString() + " WHERE SiteID = @p1";
				DbParameter[] dbParameters = GetDbParameters(1);
				dbParameters[0].Value = sitePropertiesDO.SiteCode.ToString();
				DataTable dataTable = this.ExecuteSelectSQL(selectSql, dbParameters);
				// SiteID alone is the key, so each site has one properties row.
				dataTable.PrimaryKey = new DataColumn[1] { dataTable.Columns["SiteID"] };
				DataRow[] dataRows = dataTable.Select(string.Format("SiteID = '{0}'", sitePropertiesDO.SiteCode.ToString()));
				DataRow dataRow;
				bool isAdd = false;

				if ((dataRows != null) && (dataRows.Length > 0))
				{
					dataRow = dataRows[0];
				}
				else
				{
					dataRow = dataTable.NewRow();
					isAdd = true;
				}

				///IMPORTANT: This is one of the key points where OOP the dataRow is the - objRemote in other languages.
				/// This concept still holds true even when setting it to a a DataTable and other reference type objects.
				///Example: SomeForm objRemote;
				///         SomeForm objLocal = objRemote;  //The state of objLocal is completely dependent on the state of objRemote.
				/// In several parts of this class this concept is used to reduce code duplication.

				// If the user has updated this table remotely (on the DB) then make sure the DataRow registered the change.
				if (!isAdd)
				{
					/// MAGIC HAPPENS HERE.
					dataRow.AcceptChanges();
				}

				SetFieldValue(dataRow, "SiteID", sitePropertiesDO.SiteCode.ToString());
				SetFieldValue(dataRow, "LatestCategoryVersion", sitePropertiesDO.LatestCategoryVersion);
				SetFieldValue(dataRow, "MinimumReservePrice", sitePropertiesDO.MinimumReservePrice ?? 0);
				SetFieldValue(dataRow, "ReduceReserveAllowed", sitePropertiesDO.ReduceReserveAllowed);
				SetFieldValue(dataRow, "ReservePriceAllowed", sitePropertiesDO.ReservePriceAllowed);
				SetFieldValue(dataRow, "LastUpdatedOn", sitePropertiesDO.LastUpdatedOn);
				SetFieldValue(dataRow, "AttributeSystemVersion", sitePropertiesDO.AttributeSystemVersion);

				//If this DataRow is a new one then this is where it is being added so that after it has been Updated/Modified it will be sent to the DB.
				if (isAdd)
				{
					dataTable.Rows.Add(dataRow);
				}

				//update the database with the DataTable
				SaveChanges(dataTable, TableNamesEnum.eBaySiteProperties.ToString(), "");
			}
			catch (Exception ex)
			{
				// The method returns nothing, so callers learn of a failure only through the
				// exception message added to mySqlResponse.
				mySqlResponse.AddExceptionMessage(ex);
				this.HandleException(ex);
			}

			finally
			{
				mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = DateTime.UtcNow.Subtract(start).TotalMilliseconds;
			}
		}

		/// <summary>
		/// Get the Categories version for the specified site.
		/// </summary>
		/// <param name="mySqlResponse"></param>
		/// <param name="siteCode"></param>
		/// <returns></returns>
		public string GetCategoriesVersion(out MySqlResponseType mySqlResponse, eBayAPIManager.ebaySvc.SiteCodeType siteCode)
		{
			mySqlResponse = new MySqlResponseType();
			mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.Category;
			mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());

			DateTime start = DateTime.UtcNow;
			
			string returnValue = "-1";
			try
			{
				string selectSql = "SELECT * FROM " + TableNamesEnum.eBaySiteProperties.ToString() + " WHERE SiteID = @p1";
				DbParameter[] dbParameters = GetDbParameters(1);
				dbParameters[0].Value = siteCode.ToString();
				DataTable dataTable = this.ExecuteSelectSQL(selectSql, dbParameters);
				if ((dataTable != null) && (dataTable.Rows.Count > 0))
				{
					// Convert.ToString turns a DBNull version into "". A site row without a
					// version therefore returns "", while a missing row or an exception returns
					// "-1".
					returnValue = Convert.ToString(dataTable.Rows[0]["LatestCategoryVersion"]);
				}

				// The finally block still records the execution time on this return.
				return returnValue;
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
			
			finally
			{
				mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = DateTime.UtcNow.Subtract(start).TotalMilliseconds;
			}

			return returnValue;
		}

		/// <summary>
		/// Get the Folder by its ID.
		/// </summary>
		/// <param name="folderID"></param>
		/// <returns></returns>
		public DataTable GetFolderByID(long folderID)
		{
			string selectSql = "SELECT * FROM " + TableNamesEnum.Folders.ToString() + " WHERE FolderID = @p1";
			DbParameter[] dbParameters = GetDbParameters(1);
			dbParameters[0].Value = folderID;
			DataTable dt = ExecuteSelectSQL(selectSql, dbParameters);

			//This is very necessary since when we have a DataTable with zero rows we need to 
			//know what table it has come from.
			dt.TableName = TableNamesEnum.Folders.ToString();

			return dt;
		}

		/// <summary>
		/// Get the Folder by the Folder title and folder Type.
		/// </summary>
		/// <param name="folderType"></param>
		/// <param name="folderTitle"></param>
		/// <returns></returns>
		public DataTable GetFolderByTitle(global::DataObject.FolderTypeEnum folderType, string folderTitle)
		{
			string selectSql = "SELECT * FROM " + TableNamesEnum.Folders.ToString() + " WHERE FolderType = @p1 AND Title = @p2";
			DbParameter[] dbParameters = GetDbParameters(2);
			dbParameters[0].Value = folderType.ToString();
			dbParameters[1].Value = folderTitle;
			DataTable dt = ExecuteSelectSQL(selectSql, dbParameters);

			//This is very necessary since when we have a DataTable with zero rows we need to 
			//know what table it has come from.
			dt.TableName = TableNamesEnum.Folders.ToString();

			return dt;
		}

		/// <summary>
		/// Get all of the SubFolders by the Parent Folder ID.
		/// </summary>
		/// <param name="parentFolderID"></param>
		/// <returns></returns>
		public DataTable GetAllSubFoldersByParentFolderID(long parentFolderID)
		{
			string selectSql = "SELECT * FROM " + TableNamesEnum.Folders.ToString() + " WHERE ParentFolderID = @p1 ORDER BY DisplayOrder";
			DbParameter[] dbParameters = GetDbParameters(1);
			dbParameters[0].Value = parentFolderID;
			DataTable dt = ExecuteSelectSQL(selectSql, dbParameters);

			//This is very necessary since when we have a DataTable with zero rows we need to 
			//know what table it has come from.
			dt.TableName = TableNamesEnum.Folders.ToString();

			return dt;
		}

		/// <summary>
		/// Save the Folder object to the DB.
		/// </summary>
		/// <param name="folder"></param>
		/// <returns></returns>
		public bool SaveFolder(DataObject.FolderDO folder)
		{
			DataTable dataTable;
			if (folder.FolderId > 0)
			{
				dataTable = this.GetFolderByID(folder.FolderId);
			}
			else
			{
				// A FolderId of zero or less means the folder has never been saved.
				string columnsThatMustBeBlank = "FolderID = -1";
				dataTable = this.GetEmptyDataTable(TableNamesEnum.Folders, columnsThatMustBeBlank);
			}

			bool isAdd = false;
			DataRow dataRow;
			// A positive FolderId with no matching row is also inserted as a new folder.
			if (dataTable.Rows.Count == 0)
			{
				dataRow = dataTable.NewRow();
				isAdd = true;
			}
			else
			{
				dataRow = dataTable.Rows[0];
			}

			///IMPORTANT: This is one of the key points where OOP the dataRow is the - objRemote in other languages.
			/// This concept still holds true even when setting it to a a DataTable and other reference type objects.
			///Example: SomeForm objRemote;
			///         SomeForm objLocal = objRemote;  //The state of objLocal is completely dependent on the state of objRemote.
			/// In several parts of this class this concept is used to reduce code duplication.

			// If the user has updated this table remotely (on the DB) then make sure the DataRow registered the change.
			if (!isAdd)
			{
				/// MAGIC HAPPENS HERE.
				dataRow.AcceptChanges();
			}

			SetFieldValue(dataRow, "Title", folder.Title);
			SetFieldValue(dataRow, "FolderType", folder.FolderType.ToString());
			SetFieldValue(dataRow, "ParentFolderID", folder.ParentFolderID);
			SetFieldValue(dataRow, "IsSystem", folder.IsSystem);
			SetFieldValue(dataRow, "IsRuleBased", folder.IsRuleBased);
			SetFieldValue(dataRow, "DisplayOrder", folder.DisplayOrder);
			SetFieldValue(dataRow, "SQLStatement", folder.SQLStatement);
			SetFieldValue(dataRow, "CountSQLStatement", folder.CountSQLStatement);

			if (isAdd)
			{
				// DateCreated is set only on insert, so updates keep the original creation time.
				SetFieldValue(dataRow, "DateCreated", DateTime.UtcNow);
			}

			//If this DataRow is a new one then this is where it is being added so that after it has been Updated/Modified it will be sent to the DB.
			if (isAdd)
			{
				dataTable.Rows.Add(dataRow);
			}

			bool succeeded;
			if (isAdd)
			{
				succeeded = this.SaveChanges(dataTable, TableNamesEnum.Folders.ToString(), "FolderID");
				if (succeeded)
				{
					// After an insert the row must hold FolderID as a non-null Int64, or .Value
					// throws InvalidOperationException. The ID is written back into the folder
					// object, so a later SaveFolder call on the same object updates the row
					// instead of inserting another.
					folder.FolderId = (dataRow["FolderID"] as long?).Value;
				}
			}
			else
			{
				succeeded = this.SaveChanges(dataTable, TableNamesEnum.Folders.ToString(), "");
			}

			return succeeded;
		}
	}
}
