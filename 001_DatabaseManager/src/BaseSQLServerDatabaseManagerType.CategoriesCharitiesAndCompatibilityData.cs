/*
 * Reads and writes eBay reference data kept in SQL tables, one site code at a time: category
 * condition values, category mappings, category specifics, charities and vehicle compatibility
 * search data. Each query is built from a table name taken from Common.TableNamesEnum plus
 * positional parameters from GetDbParameters, then run through ExecuteSelectSQL. Most save paths
 * follow one pattern. They load the site's stored rows into a DataTable, set an in-memory key and
 * add a temporary IsDeleted column with AddDeletedColumnToTable. Then they upsert each incoming
 * object, call RemoveDeletedColumnFromTable and hand the table to SaveChanges. The public save
 * methods record their inputs and elapsed milliseconds on a MySqlResponseType, and they catch
 * exceptions and pass them to HandleException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Common;
using Common.DataObject;
using DataObject;
using eBayAPIManager.ebaySvc;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Finds a category's condition list by walking up the category tree until a features row
        /// with non-blank ConditionValues turns up, then parses that text into name/value pairs. It
        /// returns null for a blank categoryId, when the walk runs out of rows, or when the text it
        /// ends on is blank.
        /// </summary>
        public NameValueDOType[] GetConditionValues(eBayAPIManager.ebaySvc.SiteCodeType siteCode, string categoryId)
        {
            if (String.IsNullOrWhiteSpace(categoryId))
            {
                return null;
            }

            // Stays null unless the parsing block runs, so every early exit from the loop below
            // leads to a null result.
            NameValueDOType[] conditionValues = null;

            // Holds the ConditionValues text of the most recently read features row; only its
            // value after the loop decides the result.
            string cvText = String.Empty;
            // Each pass reads one category. The loop ends on a missing features row, on non-blank
            // text, after category "0" has been read, or when the category has no details row.
            // Example: 123 has blank text and parent 45; 45 has blank text and is its own parent,
            // so "0" is read next and the loop stops there whatever it holds.
            while (true)
            {
                string sqlCommandString = Common.TableNamesEnum.eBayCategoryFeatures.ToString();
                string commandText = "SELECT * FROM " + sqlCommandString + " WHERE SiteID = @p1 AND CategoryID = @p2";

                // GetDbParameters(n) supplies the objects bound to @p1 to @pn in order, so index 0
                // fills @p1; the site code is bound as its enum name text.
                DbParameter[] parameters = GetDbParameters(2);
                parameters[0].Value = siteCode.ToString();
                parameters[1].Value = categoryId;

                DataTable dtCategoryFeatures = ExecuteSelectSQL(commandText, parameters);

                // With no features row the search stops; cvText then still holds the blank text of
                // an earlier pass, or String.Empty on the first, so null is returned.
                if (dtCategoryFeatures == null || dtCategoryFeatures.Rows.Count == 0)
                {
                    break;
                }

                // Only the first matching row is read, and `as string` gives null for a NULL cell,
                // which IsNullOrWhiteSpace treats as blank.
                cvText = dtCategoryFeatures.Rows[0]["ConditionValues"] as string;
                // Category "0" is the last fallback: once it has been read the loop stops even
                // when its text is blank.
                if (!String.IsNullOrWhiteSpace(cvText) || categoryId.Equals("0"))
                {
                    break;
                }

                // Only CategoryParentID from the first details row is used to choose the next
                // category to try.
                DataTable dtCategoryDetails = GetCategoryDetailsForSite(siteCode, categoryId, false);

                if (dtCategoryDetails == null || dtCategoryDetails.Rows.Count == 0)
                {
                    break;
                }

                string parentId = dtCategoryDetails.Rows[0]["CategoryParentID"] as string;
                // A category that is its own parent is treated as the top of its branch, so the
                // next pass reads "0" instead of rereading the same category forever.
                if (parentId.Equals(categoryId))
                {
                    categoryId = "0";
                }
                else
                {
                    categoryId = parentId;
                }
            }

            if (!String.IsNullOrWhiteSpace(cvText))
            {
                // The text is split on "||" into sections, and only the first section whose prefix
                // matches "IDsAndNames=" (case-insensitively) is used. Example:
                // "IDsAndNames=10,New;|;30,Used||Other=x" gives the sections
                // "IDsAndNames=10,New;|;30,Used" and "Other=x". The first of these then yields the
                // pairs "10,New" and "30,Used".
                string[] conditionValArr = cvText.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);

                string[] idNameArr = null;

                foreach (string str in conditionValArr)
                {
                    if (str.StartsWith("IDsAndNames=", StringComparison.CurrentCultureIgnoreCase))
                    {
                        idNameArr = str.Substring("IDsAndNames=".Length).Split(new[] { ";|;" }, StringSplitOptions.RemoveEmptyEntries);
                        break;
                    }
                }

                // One output entry per ID/name pair, filled in the order the pairs appear in the
                // text.
                conditionValues = new NameValueDOType[idNameArr.Length];
                int cntr = 0;
                foreach (string str in idNameArr)
                {
                    // Each pair splits on commas with empty pieces dropped; the first piece is the
                    // ID, the second the name, and later pieces are not used. For "10,New" this
                    // gives Name "New [10]" and Value "10".
                    string[] idName = str.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    NameValueDOType nvt = new NameValueDOType
                    {
                        Name = idName[1] + " [" + idName[0] + "]",
                        Value = idName[0]
                    };

                    conditionValues[cntr++] = nvt;
                }
            }

            // Null in each of the cases described above; otherwise one entry per parsed pair.
            return conditionValues;
        }

        #region Category Mappings

        /// <summary>
        /// Saves the category mappings.
        /// </summary>
        /// <param name="siteCode">The site code.</param>
        /// <param name="dataObjs">The eBay category mapping Data Objects.</param>
        public MySqlResponseType SaveCategoryMappingsAsync(eBayAPIManager.ebaySvc.SiteCodeType siteCode,
            List<eBayCategoryMappingsDOType> dataObjs)
        {
            // Runs the save on the calling thread and returns its response unchanged.
            return SaveCategoryMappings(siteCode, dataObjs);
        }

        /// <summary>
        /// Saves the category mappings.
        /// </summary>
        /// <param name="siteCode">The site code.</param>
        /// <param name="dataObjs">The eBay category mapping Data Objects.</param>
        public MySqlResponseType SaveCategoryMappings(eBayAPIManager.ebaySvc.SiteCodeType siteCode,
            List<eBayCategoryMappingsDOType> dataObjs)
        {
            MySqlResponseType mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.eBayCategoryMappings;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());
            // dataObjs.Count is read before the try block, so a null list throws to the caller
            // instead of being caught below.
            mySqlResponse.PerformanceDataObject.AddInput("Number of Category Mappings", dataObjs.Count.ToString());

            // Set mySqlResponse
            DateTime executionStartTime = DateTime.UtcNow;

            try
            {
                // Loads every stored mapping for the site, so all of them are in memory while the
                // incoming list is merged in.
                string commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCategoryMappings.ToString() +
                    " WHERE SiteID = @p1";

                DbParameter[] parameters = GetDbParameters(1);
                parameters[0].Value = siteCode.ToString();

                DataTable dataTable = ExecuteSelectSQL(commandText, parameters);

                DataColumn[] dataColumn = new DataColumn[2];
                dataColumn[0] = dataTable.Columns["SiteID"];
                dataColumn[1] = dataTable.Columns["OldCategoryID"];
                // The composite key (SiteID, OldCategoryID) matches the filter used in
                // UpdateDataTable_eBayCategoryMappings and makes the in-memory table reject a
                // second row with the same pair.
                dataTable.PrimaryKey = dataColumn;

                // Add the IsDeleted column to support deleting rows in the DataTable.
                DataColumn isDeletedColumn = AddDeletedColumnToTable(dataTable);

                // Save the category mappings
                foreach (eBayCategoryMappingsDOType eBayCategoryMappingDO in dataObjs)
                {
                    // Each object updates the stored row with the same OldCategoryID or appends a
                    // new one. Stored rows not named in dataObjs are never visited here, so their
                    // IsDeleted value stays as AddDeletedColumnToTable set it.
                    UpdateDataTable_eBayCategoryMappings(siteCode, dataTable, eBayCategoryMappingDO);
                }

                // Called once, after every matched or new row has had IsDeleted cleared, and
                // before SaveChanges writes the table.
                RemoveDeletedColumnFromTable(dataTable, isDeletedColumn);

                SaveChanges(dataTable, Common.TableNamesEnum.eBayCategoryMappings.ToString());
            }
            catch (Exception ex)
            {
                // Unlike the bool-returning save methods, this one also records the exception on
                // the response, which is still returned to the caller.
                mySqlResponse.AddExceptionMessage(ex);
                HandleException(ex);
            }
            finally
            {
                // The finally block stamps the elapsed time whether the save succeeded or threw.
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - executionStartTime).TotalMilliseconds;
            }

            return mySqlResponse;
        }

        /// <summary>
        /// Updates the dataase with data from a eBayCategoryMappingDOType.
        /// </summary>
        /// <param name="siteCode">The site code.</param>
        /// <param name="dataTable">The data table.</param>
        /// <param name="eBayCategoryMappingDO">The eBay category mapping DO.</param>
        private void UpdateDataTable_eBayCategoryMappings(eBayAPIManager.ebaySvc.SiteCodeType siteCode, DataTable dataTable,
            eBayCategoryMappingsDOType eBayCategoryMappingDO)
        {
            // Rows are matched by site and OldCategoryID through a DataTable.Select filter. Single
            // quotes in the ID are doubled so the filter expression still parses, and a null ID is
            // matched as an empty string.
            string oldCategoryID = eBayCategoryMappingDO.OldCategoryID;

            // Acquire a DataRow from the DataTable, adding one if one does not already exist.
            DataRow[] dataRows = dataTable.Select(String.Format("SiteID = '{0}' AND OldCategoryID = '{1}'",
                siteCode.ToString(), (oldCategoryID ?? String.Empty).Replace("'", "''")));
            DataRow dataRow;
            bool addItem = false;

            // Only the first match is used; the primary key set by the caller allows at most one.
            if (dataRows.Length > 0)
            {
                dataRow = dataRows[0];
            }
            else
            {
                dataRow = dataTable.NewRow();
                addItem = true;
            }

            // Every row this object touches is flagged as kept, whether it was found or created.
            dataRow["IsDeleted"] = false;

            if (!addItem)
            {
                // On an existing row, AcceptChanges makes the IsDeleted write count as unchanged,
                // so the row can end up Modified only through the field writes below.
                dataRow.AcceptChanges();
            }

            // Populate the DataRow properties
            SetFieldValue(dataRow, "SiteID", siteCode.ToString());
            SetFieldValue(dataRow, "OldCategoryID", eBayCategoryMappingDO.OldCategoryID);
            SetFieldValue(dataRow, "NewCategoryID", eBayCategoryMappingDO.NewCategoryID);

            // A new row joins the table only after its key fields are set, because Rows.Add checks
            // the primary key when it is called.
            if (addItem)
            {
                dataTable.Rows.Add(dataRow);
            }
        }

        /// <summary>
        /// Gets the mapped category.
        /// </summary>
        /// <param name="siteCode">The site code.</param>
        /// <param name="categoryID">The category ID.</param>
        /// <returns></returns>
        public string GetLatestMappedCategory(eBayAPIManager.ebaySvc.SiteCodeType siteCode, string categoryID)
        {
            // Follows the mapping chain one hop per query until no further mapping exists.
            // Example: mappings 100→200 and 200→300 give 300 for input 100. An input with no
            // mapping comes back unchanged, and a null or blank input is returned as is without
            // any query.
            string latestMappedCategory = categoryID;
            string newCategoryId = categoryID;
            while (!String.IsNullOrWhiteSpace(newCategoryId))
            {
                newCategoryId = GetMappedCategory(siteCode, newCategoryId);
                if (!String.IsNullOrWhiteSpace(newCategoryId))
                {
                    latestMappedCategory = newCategoryId;
                }
            }

            return latestMappedCategory;
        }

        /// <summary>
        /// Gets the mapped category.
        /// </summary>
        /// <param name="siteCode">The site code.</param>
        /// <param name="categoryID">The category ID.</param>
        /// <returns></returns>
        private string GetMappedCategory(eBayAPIManager.ebaySvc.SiteCodeType siteCode, string categoryID)
        {
            // Returns the first NewCategoryID stored for the site and old ID, or String.Empty when
            // there is none. That empty result is what ends the loop in GetLatestMappedCategory,
            // and a NULL cell also converts to an empty string through Convert.ToString.
            string commandText = "SELECT NewCategoryID FROM " + Common.TableNamesEnum.eBayCategoryMappings.ToString() +
                " WHERE SiteID = @p1 AND OldCategoryID = @p2";

            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = categoryID;

            DataTable dataTable = ExecuteSelectSQL(commandText, parameters);

            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return String.Empty;
            }

            return Convert.ToString(dataTable.Rows[0][0]);
        }

        #endregion

        #region CategorySpecifics Member Functions

        /// <summary>
        /// Saves the category specifics.
        /// </summary>
        /// <param name="mySqlResponse">The mySqlResponse.</param>
        /// <param name="dtCategorySpecificsNames">The dt category specifics names.</param>
        /// <param name="dtCategorySpecificsValues">The dt category specifics values.</param>
        /// <returns></returns>
        public bool SaveCategorySpecifics(out MySqlResponseType mySqlResponse,
            DataTable dtCategorySpecificsNames, DataTable dtCategorySpecificsValues)
        {
            // The caller supplies both tables already filled. Unlike SaveCategoryMappings, an
            // exception is not added to the response, so failure shows only in the return value.
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.eBayCategorySpecificsDisplayNames;
            mySqlResponse.PerformanceDataObject.AddInput("Number of Names", dtCategorySpecificsNames.Rows.Count.ToString());
            // Both tables must be non-null, since their row counts are read before the try block.
            mySqlResponse.PerformanceDataObject.AddInput("Number of Values", dtCategorySpecificsValues.Rows.Count.ToString());

            // Set mySqlResponse
            DateTime executionStartTime = DateTime.UtcNow;
            // success starts false, so any exception below leads to a false result.
            bool success = false;

            try
            {
                // Names are saved first and values only if that succeeded, so a failed names save
                // leaves the values table unsaved.
                success = SaveCategorySpecificsNames(dtCategorySpecificsNames);

                if (success)
                {
                    success = SaveCategorySpecificsValues(dtCategorySpecificsValues);
                }
            }
            catch (Exception ex)
            {
                success = false;
                HandleException(ex);

            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - executionStartTime).TotalMilliseconds;
            }

            return success;
        }

        /// <summary>
        /// Gets the category specific names.
        /// </summary>
        /// <param name="mySqlResponse">The mySqlResponse.</param>
        /// <param name="siteCode">The site code.</param>
        /// <param name="categoryID">The category ID.</param>
        /// <returns></returns>
        public DataTable GetCategorySpecificsNames(out MySqlResponseType mySqlResponse,
            eBayAPIManager.ebaySvc.SiteCodeType siteCode, string categoryID)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.eBayCategorySpecificsDisplayNames;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());
            mySqlResponse.PerformanceDataObject.AddInput("Category ID", String.IsNullOrWhiteSpace(categoryID) ? "Not specified" : categoryID);

            // Set mySqlResponse
            DateTime executionStartTime = DateTime.UtcNow;

            try
            {
                string commandText = String.Empty;
                DbParameter[] parameters = null;

                // A blank categoryID widens the query to every name stored for the site; the
                // response input then records "Not specified".
                if (String.IsNullOrWhiteSpace(categoryID))
                {
                    commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCategorySpecificsNames.ToString() +
                        " WHERE SiteID = @p1";
                    parameters = GetDbParameters(1);
                    parameters[0].Value = siteCode.ToString();
                }
                else
                {
                    commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCategorySpecificsNames.ToString() +
                        " WHERE SiteID = @p1 AND CategoryID = @p2";
                    parameters = GetDbParameters(2);
                    parameters[0].Value = siteCode.ToString();
                    parameters[1].Value = categoryID;
                }

                DataTable dataTable = ExecuteSelectSQL(commandText, parameters);
                // The returned table is given the source table's name, the same string
                // SaveCategorySpecificsNames later passes to SaveChanges.
                dataTable.TableName = Common.TableNamesEnum.eBayCategorySpecificsNames.ToString();
                // Returning inside try still runs the finally block, so the elapsed time is
                // stamped before the caller gets the table.
                return dataTable;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - executionStartTime).TotalMilliseconds;
            }

            // Reached only after an exception has been passed to HandleException.
            return null;
        }

        /// <summary>
        /// Saves the category specific names.
        /// </summary>
        /// <param name="dtCategorySpecifics">The eBay category specifics.</param>
        /// <returns></returns>
        private bool SaveCategorySpecificsNames(DataTable dtCategorySpecifics)
        {
            // Delete all marked rows
            DataColumn isDeletedColumn = dtCategorySpecifics.Columns["IsDeleted"];
            // Requires an IsDeleted column whose values convert to Boolean. Rows flagged true are
            // marked with DataRow.Delete before the table goes to SaveChanges, and all other rows
            // keep their current state; the result is whatever SaveChanges returns.
            foreach (DataRow dataRow in dtCategorySpecifics.Rows)
            {
                if (Convert.ToBoolean(dataRow[isDeletedColumn]))
                {
                    dataRow.Delete();
                }
            }

            return SaveChanges(dtCategorySpecifics, Common.TableNamesEnum.eBayCategorySpecificsNames.ToString());
        }

        /// <summary>
        /// Gets the category specific values.
        /// </summary>
        /// <param name="mySqlResponse">The mySqlResponse.</param>
        /// <param name="siteCode">The site code.</param>
        /// <param name="categoryID">The category ID.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public DataTable GetCategorySpecificsValues(out MySqlResponseType mySqlResponse,
            eBayAPIManager.ebaySvc.SiteCodeType siteCode, string categoryID, string name)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.eBayCategorySpecificsDisplayValues;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());
            mySqlResponse.PerformanceDataObject.AddInput("Category ID", String.IsNullOrWhiteSpace(categoryID) ? "Not specified" : categoryID);

            // Set mySqlResponse
            DateTime executionStartTime = DateTime.UtcNow;

            try
            {
                string commandText = String.Empty;
                DbParameter[] parameters = null;

                // There are three filter levels: site only when categoryID is blank, site and
                // category when name is blank, and all three otherwise. name is ignored whenever
                // categoryID is blank.
                if (String.IsNullOrWhiteSpace(categoryID))
                {
                    commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCategorySpecificsValues.ToString() +
                        " WHERE SiteID = @p1";
                    parameters = GetDbParameters(1);
                    parameters[0].Value = siteCode.ToString();
                }
                else if (String.IsNullOrWhiteSpace(name))
                {
                    commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCategorySpecificsValues.ToString() +
                        " WHERE SiteID = @p1 AND CategoryID = @p2";
                    parameters = GetDbParameters(2);
                    parameters[0].Value = siteCode.ToString();
                    parameters[1].Value = categoryID;
                }
                else
                {
                    commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCategorySpecificsValues.ToString() +
                        " WHERE SiteID = @p1 AND CategoryID = @p2 AND [Name] = @p3";
                    parameters = GetDbParameters(3);
                    parameters[0].Value = siteCode.ToString();
                    parameters[1].Value = categoryID;
                    parameters[2].Value = name;
                }

                // The ORDER BY is appended after whichever WHERE clause was chosen, so every
                // result is sorted by name, then value.
                commandText += " ORDER BY [Name], [Value]";
                DataTable dataTable = ExecuteSelectSQL(commandText, parameters);
                // Named after the source table, the same string SaveCategorySpecificsValues passes
                // to SaveChanges.
                dataTable.TableName = Common.TableNamesEnum.eBayCategorySpecificsValues.ToString();
                return dataTable;

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - executionStartTime).TotalMilliseconds;
            }

            // Reached only after an exception has been passed to HandleException.
            return null;
        }

        /// <summary>
        /// Saves the category specific values.
        /// </summary>
        /// <param name="dtCategorySpecificsValues">The dt category specifics values.</param>
        /// <returns></returns>
        private bool SaveCategorySpecificsValues(DataTable dtCategorySpecificsValues)
        {
            // Delete all marked rows
            DataColumn isDeletedColumn = dtCategorySpecificsValues.Columns["IsDeleted"];
            // Same deletion marking as SaveCategorySpecificsNames, applied to the values table,
            // which must also carry a Boolean-convertible IsDeleted column.
            foreach (DataRow dataRow in dtCategorySpecificsValues.Rows)
            {
                if (Convert.ToBoolean(dataRow[isDeletedColumn]))
                {
                    dataRow.Delete();
                }
            }

            return SaveChanges(dtCategorySpecificsValues, Common.TableNamesEnum.eBayCategorySpecificsValues.ToString());
        }

        /// <summary>
        /// Gets the child CIS values.
        /// </summary>
        /// <param name="siteCode">The site code.</param>
        /// <param name="categoryID">The category ID.</param>
        /// <param name="parentName">Name of the parent.</param>
        /// <param name="parentValue">The parent value.</param>
        /// <returns></returns>
        public DataTable GetChildCISValues(eBayAPIManager.ebaySvc.SiteCodeType siteCode, string categoryID, string parentName, string parentValue)
        {
            // Returns the values whose ParentName and ParentValue match the given parent, sorted
            // by Value. All four arguments are bound as given, with no blank check.
            string commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCategorySpecificsValues.ToString() +
                " WHERE SiteID = @p1 AND CategoryID = @p2 AND ParentName = @p3 AND ParentValue = @p4 ORDER BY Value";

            DbParameter[] parameters = GetDbParameters(4);
            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = categoryID;
            parameters[2].Value = parentName;
            parameters[3].Value = parentValue;
            return ExecuteSelectSQL(commandText, parameters);
        }

        #endregion

        #region Charity Member Functions

        /// <summary>
        /// Gets all charity IDs and names for site.
        /// </summary>
        /// <param name="siteCode">The site code.</param>
        /// <returns></returns>
        public DataTable GetAllCharityIDsAndNamesForSite(eBayAPIManager.ebaySvc.SiteCodeType siteCode)
        {
            // Reads for eBayMotors are answered from the US rows. SaveCharities does not apply
            // this substitution and stores under whatever site code it receives.
            if (siteCode == eBayAPIManager.ebaySvc.SiteCodeType.eBayMotors)
            {
                siteCode = eBayAPIManager.ebaySvc.SiteCodeType.US;
            }

            // Only the ID and name columns are returned, sorted by name.
            string commandText = "SELECT CharityID, Name FROM " + Common.TableNamesEnum.eBayCharities.ToString() +
                " WHERE SiteID = @p1 ORDER BY Name";

            DbParameter[] parameters = GetDbParameters(1);
            parameters[0].Value = siteCode.ToString();
            return ExecuteSelectSQL(commandText, parameters);
        }

        /// <summary>
        /// Saves the charities.
        /// </summary>
        /// <param name="mySqlResponse">The mySqlResponse.</param>
        /// <param name="siteCode">The site code.</param>
        /// <param name="eBayCharityDOs">The eBay charity Data Objects.</param>
        /// <returns></returns>
        public bool SaveCharities(out MySqlResponseType mySqlResponse,
            eBayAPIManager.ebaySvc.SiteCodeType siteCode, List<eBayCharityDOType> eBayCharityDOs)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.eBayCharity;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());
            // eBayCharityDOs.Count is read before the try block, so a null list throws to the
            // caller.
            mySqlResponse.PerformanceDataObject.AddInput("Number of Charities to save", eBayCharityDOs.Count.ToString());

            // Set mySqlResponse
            DateTime executionStartTime = DateTime.UtcNow;
            bool success = false;

            try
            {
                string commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCharities.ToString() +
                    " WHERE SiteID = @p1";

                DbParameter[] parameters = GetDbParameters(1);
                parameters[0].Value = siteCode.ToString();

                DataTable dataTable = ExecuteSelectSQL(commandText, parameters);

                DataColumn[] dataColumn = new DataColumn[2];
                dataColumn[0] = dataTable.Columns["SiteID"];
                dataColumn[1] = dataTable.Columns["CharityID"];
                // The key (SiteID, CharityID) matches the filter in UpdateDataTable_Charities and
                // stops Rows.Add from accepting a second row for the same charity.
                dataTable.PrimaryKey = dataColumn;

                // Add the IsDeleted column to support deleting rows in the DataTable.
                DataColumn isDeletedColumn = AddDeletedColumnToTable(dataTable);

                // Save the charities
                foreach (eBayCharityDOType eBayCharityDO in eBayCharityDOs)
                {
                    // Stored charities absent from eBayCharityDOs are not visited, so their
                    // IsDeleted value stays as AddDeletedColumnToTable set it.
                    UpdateDataTable_Charities(siteCode, dataTable, eBayCharityDO);
                }

                RemoveDeletedColumnFromTable(dataTable, isDeletedColumn);

                // success reflects only SaveChanges; an exception anywhere above leaves it false.
                success = SaveChanges(dataTable, Common.TableNamesEnum.eBayCharities.ToString());
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - executionStartTime).TotalMilliseconds;
            }

            return success;
        }

        /// <summary>
        /// Updates the dataase with data from a eBayCharityType.
        /// </summary>
        /// <param name="siteCode">The site code.</param>
        /// <param name="dataTable">The data table.</param>
        /// <param name="eBayCharityDO">The eBay charity DO.</param>
        private void UpdateDataTable_Charities(eBayAPIManager.ebaySvc.SiteCodeType siteCode, DataTable dataTable,
            eBayCharityDOType eBayCharityDO)
        {
            // Matches on site and CharityID in the same way as the category mappings: quotes are
            // doubled for the filter and a null ID is matched as an empty string.
            string charityID = eBayCharityDO.CharityID;

            // Acquire a DataRow from the DataTable, adding one if one does not already exist.
            DataRow[] dataRows = dataTable.Select(String.Format("SiteID = '{0}' AND CharityID = '{1}'",
                siteCode.ToString(), (charityID ?? String.Empty).Replace("'", "''")));
            DataRow dataRow;
            bool addItem = false;

            if (dataRows.Length > 0)
            {
                dataRow = dataRows[0];
            }
            else
            {
                dataRow = dataTable.NewRow();
                addItem = true;
            }

            dataRow["IsDeleted"] = false;

            if (!addItem)
            {
                // Resets an existing row to Unchanged, so the Modified test further down reflects
                // only the field writes that follow.
                dataRow.AcceptChanges();
            }

            // Populate the DataRow properties
            SetFieldValue(dataRow, "SiteID", siteCode.ToString());
            SetFieldValue(dataRow, "CharityID", eBayCharityDO.CharityID);
            SetFieldValue(dataRow, "CharityDomain1", eBayCharityDO.CharityDomain1);
            SetFieldValue(dataRow, "CharityDomain2", eBayCharityDO.CharityDomain2);
            SetFieldValue(dataRow, "CharityDomain3", eBayCharityDO.CharityDomain3);
            SetFieldValue(dataRow, "CharityRegion", eBayCharityDO.CharityRegion);
            SetFieldValue(dataRow, "Description", eBayCharityDO.Description);
            SetFieldValue(dataRow, "ExternalID", eBayCharityDO.ExternalID);
            SetFieldValue(dataRow, "LogoURL", eBayCharityDO.LogoURL);
            SetFieldValue(dataRow, "LogoURLSelling", eBayCharityDO.LogoURLSelling);
            SetFieldValue(dataRow, "Mission", eBayCharityDO.Mission);
            SetFieldValue(dataRow, "Name", eBayCharityDO.Name);
            SetFieldValue(dataRow, "ShowMultipleDonationAmountInCheckout", eBayCharityDO.ShowMultipleDonationAmountInCheckout);
            SetFieldValue(dataRow, "PopularityIndex", eBayCharityDO.PopularityIndex);
            SetFieldValue(dataRow, "EIN", eBayCharityDO.EIN);

            // Update the LastUpdatedOn for modified records and all new records.
            if (!addItem)
            {
                // An existing row gets a new LastUpdatedOn only when the field writes left it
                // Modified, while a new row always gets one. So a stored charity whose writes left
                // it Unchanged keeps its earlier timestamp.
                if (dataRow.RowState == DataRowState.Modified)
                {
                    SetFieldValue(dataRow, "LastUpdatedOn", DateTime.UtcNow);
                }
            }
            else
            {
                SetFieldValue(dataRow, "LastUpdatedOn", DateTime.UtcNow);
            }

            // The row is added after all fields, LastUpdatedOn included, are set, so the key check
            // in Rows.Add sees the final SiteID and CharityID.
            if (addItem)
            {
                dataTable.Rows.Add(dataRow);
            }
        }

        #endregion

        #region Compatibility

        /// <summary>
        /// Saves the version.
        /// </summary>
        /// <returns></returns>
        public bool SaveeBayCompatibilitySearchDataVersion(out MySqlResponseType mySqlResponse, eBayAPIManager.ebaySvc.SiteCodeType siteCode,
            string compatibleVehicleType, string namesVersionPerApi, string valuesVersionPerApi)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.eBayCompatibilitySearchDataVersion;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());
            mySqlResponse.PerformanceDataObject.AddInput("Compatible Vehicle Type", compatibleVehicleType);
            mySqlResponse.PerformanceDataObject.AddInput("Names Version Per Api", namesVersionPerApi);
            mySqlResponse.PerformanceDataObject.AddInput("Values Version Per Api", valuesVersionPerApi);

            // Set mySqlResponse
            DateTime executionStartTime = DateTime.UtcNow;
            // success starts false, so any exception below leads to a false result.
            bool success = false;

            try
            {
                // Reads only the row for this site and vehicle type; the key set below makes the
                // in-memory table hold at most one row for that pair.
                string commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCompatibilitySearchDataVersion.ToString() +
                    " WHERE SiteID = @p1 AND CompatibleVehicleType = @p2";

                DbParameter[] parameters = GetDbParameters(2);
                parameters[0].Value = siteCode.ToString();
                parameters[1].Value = compatibleVehicleType;

                DataTable dataTable = ExecuteSelectSQL(commandText, parameters);

                DataColumn[] dataColumn = new DataColumn[2];
                dataColumn[0] = dataTable.Columns["SiteID"];
                dataColumn[1] = dataTable.Columns["CompatibleVehicleType"];
                dataTable.PrimaryKey = dataColumn;

                // No IsDeleted column is added here, because only the single row for this pair is
                // read or written.
                UpdateDataTable_eBayCompatibilitySearchDataVersion(siteCode, compatibleVehicleType, dataTable, namesVersionPerApi, valuesVersionPerApi);

                success = SaveChanges(dataTable, Common.TableNamesEnum.eBayCompatibilitySearchDataVersion.ToString());
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - executionStartTime).TotalMilliseconds;
            }

            return success;
        }

        /// <summary>
        /// Updates the dataase with the compatibility search data versions.
        /// </summary>
        /// <param name="siteCode">The site code.</param>
        /// <param name="compatibleVehicleType">Type of the compatible vehicle.</param>
        /// <param name="dataTable">The data table.</param>
        /// <param name="namesVersionPerApi">The names version.</param>
        /// <param name="valuesVersionPerApi">The values version.</param>
        private void UpdateDataTable_eBayCompatibilitySearchDataVersion(eBayAPIManager.ebaySvc.SiteCodeType siteCode, string compatibleVehicleType,
            DataTable dataTable, string namesVersionPerApi, string valuesVersionPerApi)
        {
            DataRow dataRow;

            // Acquire a DataRow from the DataTable, adding one if one does not already exist.
            bool addItem = false;

            // The caller's query already narrows the table to this site and vehicle type, so the
            // first row, if any, is the one to overwrite; otherwise a new row is built.
            if (dataTable.Rows.Count > 0)
            {
                dataRow = dataTable.Rows[0];
            }
            else
            {
                dataRow = dataTable.NewRow();
                addItem = true;
            }

            if (!addItem)
            {
                // Resets the loaded row to Unchanged, so only the writes below can mark it
                // Modified.
                dataRow.AcceptChanges();
            }

            // Populate the DataRow properties
            SetFieldValue(dataRow, "SiteID", siteCode.ToString());
            SetFieldValue(dataRow, "CompatibleVehicleType", compatibleVehicleType);
            // Both versions are overwritten together on every save.
            SetFieldValue(dataRow, "NamesVersion", namesVersionPerApi);
            SetFieldValue(dataRow, "ValuesVersion", valuesVersionPerApi);

            if (addItem)
            {
                dataTable.Rows.Add(dataRow);
            }
        }

        /// <summary>
        /// Get the stored version for compatibilities.
        /// </summary>
        /// <returns></returns>
        public string[] GetCompatibilitiesDataVersion(eBayAPIManager.ebaySvc.SiteCodeType siteCode, string compatibleVehicleType)
        {
            string commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCompatibilitySearchDataVersion.ToString() +
                " WHERE SiteID = @p1 AND CompatibleVehicleType = @p2";

            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = compatibleVehicleType;

            DataTable dataTable = ExecuteSelectSQL(commandText, parameters);

            // Returns null when nothing is stored for the pair, so callers can tell "never saved"
            // from a stored empty version.
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                return null;
            }

            // Index 0 holds the names version and index 1 the values version; NULL cells convert
            // to empty strings.
            return new string[] { Convert.ToString(dataTable.Rows[0]["NamesVersion"]), Convert.ToString(dataTable.Rows[0]["ValuesVersion"]) };
        }

        /// <summary>
        /// Saves the compatibility names.
        /// </summary>
        /// <param name="siteCode">The site code.</param>
        /// <param name="compatibleVehicleType">Type of the compatible vehicle.</param>
        /// <param name="dataObjs">The data objs.</param>
        /// <returns></returns>
        public bool SaveeBayCompatibilitySearchNames(out MySqlResponseType mySqlResponse, eBayAPIManager.ebaySvc.SiteCodeType siteCode,
            string compatibleVehicleType, List<eBayCompatibilitySearchNamesDOType> dataObjs)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.eBayCompatibilitySearchNames;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());
            mySqlResponse.PerformanceDataObject.AddInput("Compatible Vehicle Type", compatibleVehicleType);
            mySqlResponse.PerformanceDataObject.AddInput("Number of Compatibility Names", dataObjs.Count.ToString());

            // Set mySqlResponse
            DateTime executionStartTime = DateTime.UtcNow;
            bool success = false;

            try
            {
                // Exceptions from the helper are caught here and become a false result; the
                // response gets only inputs and timing.
                success = SaveeBayCompatibilitySearchNamesForCompatibleVehicleType(siteCode, compatibleVehicleType, dataObjs);
            }
            catch (Exception ex)
            {
                success = false;
                HandleException(ex);

            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - executionStartTime).TotalMilliseconds;
            }

            return success;
        }

        /// <summary>
        /// Saves the compatibility names.
        /// </summary>
        private bool SaveeBayCompatibilitySearchNamesForCompatibleVehicleType(eBayAPIManager.ebaySvc.SiteCodeType siteCode,
            string compatibleVehicleType, List<eBayCompatibilitySearchNamesDOType> dataObjs)
        {
            // Reads the stored names for this site and vehicle type; because the query already
            // narrows to that pair, rows are matched by Name alone below.
            string commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCompatibilitySearchNames.ToString() +
                " WHERE SiteID = @p1 AND CompatibleVehicleType = @p2";

            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = compatibleVehicleType;

            DataTable dtCompatibilityNames = ExecuteSelectSQL(commandText, parameters);

            // No primary key is set on this table, so matching relies only on the Select filter.
            DataColumn deletedColumn = AddDeletedColumnToTable(dtCompatibilityNames);

            foreach (var dataObj in dataObjs)
            {
                // Single quotes in Name are doubled for the filter expression, and a null Name is
                // matched as an empty string.
                DataRow[] dataRows = dtCompatibilityNames.Select(String.Format("Name = '{0}'",
                    (dataObj.Name ?? String.Empty).Replace("'", "''")));
                DataRow dataRow;
                bool addItem = false;

                if (dataRows != null && dataRows.Length > 0)
                {
                    dataRow = dataRows[0];
                }
                else
                {
                    dataRow = dtCompatibilityNames.NewRow();
                    addItem = true;
                }

                // Marks the row as kept and, for an existing row, accepts that change so only the
                // field writes below can mark it Modified.
                dataRow[deletedColumn] = false;
                if (!addItem)
                {
                    dataRow.AcceptChanges();
                }

                SetFieldValue(dataRow, "SiteID", siteCode.ToString());
                SetFieldValue(dataRow, "CompatibleVehicleType", compatibleVehicleType);
                SetFieldValue(dataRow, "Name", dataObj.Name);
                SetFieldValue(dataRow, "DisplayName", dataObj.DisplayName);
                // DisplaySequence is the column GetCompatibilitySearchNames sorts by.
                SetFieldValue(dataRow, "DisplaySequence", dataObj.DisplaySequence);

                if (addItem)
                {
                    dtCompatibilityNames.Rows.Add(dataRow);
                }
            }

            // Called after every incoming name has cleared its row's flag, and before SaveChanges.
            RemoveDeletedColumnFromTable(dtCompatibilityNames, deletedColumn);

            // Save names
            return SaveChanges(dtCompatibilityNames, Common.TableNamesEnum.eBayCompatibilitySearchNames.ToString());
        }

        /// <summary>
        /// Returns the stored names for the pair ordered by DisplaySequence, the order saved by
        /// SaveeBayCompatibilitySearchNamesForCompatibleVehicleType.
        /// </summary>
        public DataTable GetCompatibilitySearchNames(eBayAPIManager.ebaySvc.SiteCodeType siteCode, string compatibleVehicleType)
        {
            string commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCompatibilitySearchNames.ToString() +
                " WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 ORDER BY DisplaySequence";

            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = compatibleVehicleType;
            return ExecuteSelectSQL(commandText, parameters);
        }

        /// <summary>
        /// Saves the compatibility values.
        /// </summary>
        /// <param name="siteCode">The site code.</param>
        /// <param name="compatibleVehicleType">Type of the compatible vehicle.</param>
        /// <param name="listOfPropertyNamesAndValues">The property names and values.</param>
        /// <returns></returns>
        public bool SaveeBayCompatibilitySearchValues(out MySqlResponseType mySqlResponse, eBayAPIManager.ebaySvc.SiteCodeType siteCode,
            string compatibleVehicleType, List<string> listOfPropertyNamesAndValues)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = EntityNameEnum.eBayCompatibilitySearchValues;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());
            mySqlResponse.PerformanceDataObject.AddInput("Compatible Vehicle Type", compatibleVehicleType);
            // listOfPropertyNamesAndValues.Count is read before the try block, so a null list
            // throws to the caller.
            mySqlResponse.PerformanceDataObject.AddInput("Number of Compatibility Values", listOfPropertyNamesAndValues.Count.ToString());

            // Set mySqlResponse
            DateTime executionStartTime = DateTime.UtcNow;
            bool success = false;

            try
            {
                // A thrown exception leaves success false; the response gets only inputs and
                // timing.
                success = SaveeBayCompatibilitySearchValuesForCompatibleVehicleType(siteCode, compatibleVehicleType, listOfPropertyNamesAndValues);
            }
            catch (Exception ex)
            {
                HandleException(ex);

            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - executionStartTime).TotalMilliseconds;
            }

            return success;
        }

        /// <summary>
        /// Saves the compatibility values.
        /// </summary>
        private bool SaveeBayCompatibilitySearchValuesForCompatibleVehicleType(eBayAPIManager.ebaySvc.SiteCodeType siteCode,
            string compatibleVehicleType, List<string> listOfPropertyNamesAndValues)
        {
            string commandText = "SELECT * FROM " + Common.TableNamesEnum.eBayCompatibilitySearchValues.ToString() +
                " WHERE SiteID = @p1 AND CompatibleVehicleType = @p2";

            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = compatibleVehicleType;

            DataTable dtCompatibilityValues = ExecuteSelectSQL(commandText, parameters);

            DataColumn deletedColumn = AddDeletedColumnToTable(dtCompatibilityValues);
            DataColumn propertyValues = dtCompatibilityValues.Columns["PropertyValues"];
            // PropertyValues is the in-memory key, so the table cannot hold two rows with the same
            // concatenated value string.
            dtCompatibilityValues.PrimaryKey = new[] { propertyValues };

            // Each entry is a "||"-separated list of name=value pairs. The key string is the site
            // code, then the vehicle type, then every value in order, joined with no separators,
            // and the names before "=" are not used. Example: site US, type V and entry
            // "P=a||Q=b||R=c" give the key "USVabc".
            foreach (string str in listOfPropertyNamesAndValues)
            {
                string compatibilityPropertyValues = siteCode.ToString();
                compatibilityPropertyValues += compatibleVehicleType;

                string[] propertyNameValueArr = str.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string propertyNameValue in propertyNameValueArr)
                {
                    string[] pName_pValue = propertyNameValue.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    // Splitting on "=" with empty pieces dropped makes index 1 the text after the
                    // first "=", up to any next "=".
                    compatibilityPropertyValues += pName_pValue[1];
                }

                // Quotes are doubled only for the Select filter; the stored key keeps the original
                // text.
                string newPropertyValues = compatibilityPropertyValues.Replace("'", "''");
                DataRow[] dataRows = dtCompatibilityValues.Select(String.Format("PropertyValues = '{0}'",
                    newPropertyValues));
                DataRow dataRow;
                bool addItem = false;

                // A row with the same key is kept as it is: its flag is cleared and that change
                // accepted, but its property columns are not rewritten.
                if (dataRows != null && dataRows.Length > 0)
                {
                    dataRow = dataRows[0];
                    dataRow["IsDeleted"] = false;
                    dataRow.AcceptChanges();
                }
                else
                {
                    // A new row gets the site, vehicle type, each property value and the key
                    // string.
                    dataRow = dtCompatibilityValues.NewRow();
                    addItem = true;
                    dataRow["IsDeleted"] = false;
                    if (!addItem)
                    {
                        dataRow.AcceptChanges();
                    }

                    SetFieldValue(dataRow, "SiteID", siteCode.ToString());
                    SetFieldValue(dataRow, "CompatibleVehicleType", compatibleVehicleType);

                    // Populate the DataRow properties
                    int propertyValueIndex = 1;
                    // Values fill PropertyValue1, PropertyValue2 and so on in entry order; in the
                    // example, a, b and c go to PropertyValue1 to PropertyValue3. The number of
                    // pairs in an entry decides how many of these columns are written.
                    foreach (string propertyNameValue in propertyNameValueArr)
                    {
                        string[] pName_pValue = propertyNameValue.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                        SetFieldValue(dataRow, "PropertyValue" + propertyValueIndex++, pName_pValue[1]);
                    }

                    // The unescaped key is stored so that a later save rebuilds the same string
                    // and matches this row.
                    SetFieldValue(dataRow, "PropertyValues", compatibilityPropertyValues);

                    if (addItem)
                    {
                        dtCompatibilityValues.Rows.Add(dataRow);
                    }
                }
            }

            // Called after every incoming entry has cleared or set its row's flag, and before
            // SaveChanges.
            RemoveDeletedColumnFromTable(dtCompatibilityValues, deletedColumn);

            // Save values
            return SaveChanges(dtCompatibilityValues, Common.TableNamesEnum.eBayCompatibilitySearchValues.ToString());
        }

        /// <summary>
        /// Get all makes in the table.
        /// </summary>
        /// <param name="siteCode">The site code.</param>
        /// <param name="compatibleVehicleType">Type of the compatible vehicle.</param>
        /// <returns></returns>
        public List<string> GetAllMakes(eBayAPIManager.ebaySvc.SiteCodeType siteCode, string compatibleVehicleType)
        {
            // Reads the distinct values of PropertyValue2, the column filled from the second pair
            // of each saved entry, sorted ascending.
            string commandText = "SELECT DISTINCT PropertyValue2 FROM " + Common.TableNamesEnum.eBayCompatibilitySearchValues.ToString() +
                " WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 ORDER BY PropertyValue2";

            DbParameter[] parameters = GetDbParameters(2);
            parameters[0].Value = siteCode.ToString();
            parameters[1].Value = compatibleVehicleType;
            DataTable dtMakes = ExecuteSelectSQL(commandText, parameters);

            List<string> makes = new List<string>();
            foreach (DataRow makeRow in dtMakes.Rows)
            {
                // `as string` yields null for a NULL cell, so such a cell adds a null entry to the
                // list.
                makes.Add(makeRow[0] as string);
            }

            // An empty list is returned when the pair has no stored values.
            return makes;
        }

        #endregion
    }
}
