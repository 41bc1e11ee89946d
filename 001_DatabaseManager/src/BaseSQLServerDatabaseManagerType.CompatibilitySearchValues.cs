/*
 * Reads and writes eBay compatibility search values and description-template data through SQL text
 * built at run time with numbered placeholders. The compatibility lookups filter one table by site
 * and vehicle type, then by a chain of earlier choices. They return either one distinct column as
 * a list of strings or whole rows as a DataTable. Throughout, slot k of the array from
 * GetDbParameters is paired with placeholder @p(k+1), so the start numbers given to
 * GetParameterNames and SetParameterValues must describe the same slots. The two Save methods load
 * a site's stored rows, merge an eBay description-template response into them row by row, and pass
 * the table to SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using Common;
using eBayAPIManager.ebaySvc;

namespace DatabaseManager
{
    public abstract partial class BaseSQLServerDatabaseManagerType : IDatabaseManager
    {
        /// <summary>
        /// Returns the distinct PropertyValue1 values for one site and vehicle type, in ascending
        /// order. In the boat queries of this class PropertyValue1 holds the make, and the later
        /// boat lookups filter on it. A NULL in the column becomes a null list entry, because a
        /// DBNull cast with "as string" yields null. No matching rows gives an empty list.
        /// </summary>
        public List<string> GetAllMakesForUSBoats(SiteCodeType siteCode, string compatibleVehicleType)
        {
            string selectSQL = string.Format("SELECT DISTINCT PropertyValue1 FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 ORDER BY PropertyValue1",
                                                                    TableNamesEnum.eBayCompatibilitySearchValues.ToString());
            // Slot 0 binds @p1 and slot 1 binds @p2. The site is sent as its enum name text, since
            // SiteID is compared as text.
            DbParameter[] parGetFitmentColumns = GetDbParameters(2);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;

            DataTable dtGetFitmentColumns = ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
            List<string> MakList = new List<string>();

            foreach (DataRow dr in dtGetFitmentColumns.Rows)
            {
                MakList.Add(dr[0] as string);
            }

            return MakList;
        }

        /// <summary>
        /// In the car-style queries the columns are used as PropertyValue1 = year, 2 = make, 3 =
        /// model, 4 = trim or submodel, and 5 = engine. This query returns the distinct models
        /// (PropertyValue3) for one make (PropertyValue2), in ascending order.
        /// </summary>
        public List<string> GetAllModelsForMake(SiteCodeType siteCode, string compatibleVehicleType, string make)
        {
            string selectSQL = string.Format("SELECT DISTINCT PropertyValue3 FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue2 = @p3 ORDER BY PropertyValue3",
                                                                    TableNamesEnum.eBayCompatibilitySearchValues.ToString());
            DbParameter[] parGetFitmentColumns = GetDbParameters(3);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;

            DataTable dtGetFitmentColumns = ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
            List<string> modelList = new List<string>();

            foreach (DataRow dr in dtGetFitmentColumns.Rows)
            {
                modelList.Add(dr[0] as string);
            }

            return modelList;
        }

        /// <summary>
        /// This is the boat-style counterpart of GetAllModelsForMake. Here PropertyValue1 is the
        /// make and PropertyValue2 the engine type, so the filtered and returned columns differ
        /// from the car query although both signatures take the same arguments.
        /// </summary>
        public List<string> GetAllEngineTypesForMake(SiteCodeType siteCode, string compatibleVehicleType, string make)
        {
            string selectSQL = string.Format("SELECT DISTINCT PropertyValue2 FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue1 = @p3 ORDER BY PropertyValue2",
                                                    TableNamesEnum.eBayCompatibilitySearchValues.ToString());
            DbParameter[] parGetFitmentColumns = GetDbParameters(3);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;

            DataTable dtGetFitmentColumns = ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
            List<string> modelList = new List<string>();

            foreach (DataRow dr in dtGetFitmentColumns.Rows)
            {
                modelList.Add(dr[0] as string);
            }

            return modelList;
        }

        /// <summary>
        /// Returns the years (PropertyValue1) for one make and model, newest first. The sort is on
        /// text, so "2019" precedes "2005"; years of equal width come out in numeric order.
        /// </summary>
        public List<string> GetAllYearsForMakeAndModel(SiteCodeType siteCode, string compatibleVehicleType, string make, string model)
        {
            string selectSQL = string.Format("SELECT DISTINCT PropertyValue1 FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue2 = @p3 AND PropertyValue3 = @p4 ORDER BY PropertyValue1 DESC",
                                                                    TableNamesEnum.eBayCompatibilitySearchValues.ToString());
            DbParameter[] parGetFitmentColumns = GetDbParameters(4);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = model;

            DataTable dtGetFitmentColumns = ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
            List<string> yearsList = new List<string>();

            foreach (DataRow dr in dtGetFitmentColumns.Rows)
            {
                yearsList.Add(dr[0] as string);
            }

            return yearsList;
        }

        /// <summary>
        /// For boats the year sits in PropertyValue3, filtered by make (PropertyValue1) and engine
        /// type (PropertyValue2), and is sorted descending as text.
        /// </summary>
        public List<string> GetAllYearsForMakeAndEngineType(SiteCodeType siteCode, string compatibleVehicleType, string make, string engineType)
        {
            string selectSQL = string.Format("SELECT DISTINCT PropertyValue3 FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue1 = @p3 AND PropertyValue2 = @p4 ORDER BY PropertyValue3 DESC",
                                                    TableNamesEnum.eBayCompatibilitySearchValues.ToString());
            DbParameter[] parGetFitmentColumns = GetDbParameters(4);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = engineType;

            DataTable dtGetFitmentColumns = ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
            List<string> yearsList = new List<string>();

            foreach (DataRow dr in dtGetFitmentColumns.Rows)
            {
                yearsList.Add(dr[0] as string);
            }

            return yearsList;
        }

        /// <summary>
        /// Returns the distinct trims (PropertyValue4) for a make, a model and any of the given
        /// years, in ascending order.
        /// </summary>
        public List<string> GetAllTrimsForMakeModelAndYears(SiteCodeType siteCode, string compatibleVehicleType, string make, string model, List<string> years)
        {
            // A null years list is treated as zero years, so no year slots are allocated or
            // filled.
            int yearsCount = years == null ? 0 : years.Count;
            // The four fixed filters take @p1 to @p4, so the year list starts at @p5. For example,
            // three years give GetParameterNames(5, 3) = "@p5, @p6, @p7" inside the IN clause.
            string selectSQL = string.Format("SELECT DISTINCT PropertyValue4 FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue2 = @p3 AND PropertyValue3 = @p4 AND PropertyValue1 IN ({1}) ORDER BY PropertyValue4",
                                                        TableNamesEnum.eBayCompatibilitySearchValues.ToString(), GetParameterNames(5, yearsCount));

            // Four fixed slots plus one per year. Three years give 7 slots, indexes 0 to 6,
            // binding @p1 to @p7.
            DbParameter[] parGetFitmentColumns = GetDbParameters(4 + yearsCount);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = model;
            // Slot 4 is @p5, the first year placeholder written into the SQL above.
            SetParameterValues(parGetFitmentColumns, 4, years);

            DataTable dtGetFitmentColumns = ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
            List<string> trimsList = new List<string>();

            foreach (DataRow dr in dtGetFitmentColumns.Rows)
            {
                trimsList.Add(dr[0] as string);
            }

            return trimsList;
        }

        /// <summary>
        /// Returns the distinct engines (PropertyValue5) for a make, a model, any of the given
        /// years and one trim.
        /// </summary>
        public List<string> GetAllEnginesForMakeModelYearsAndTrim(SiteCodeType siteCode, string compatibleVehicleType, string make, string model, List<string> years, string trim)
        {
            int yearsCount = years == null ? 0 : years.Count;
            // The IN list appears before PropertyValue4 in the text, but @p5 is already taken by
            // trim, so the years start at @p6. Placeholders are matched by name, so their order in
            // the text does not matter.
            string selectSQL = string.Format("SELECT DISTINCT PropertyValue5 FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue2 = @p3 AND PropertyValue3 = @p4 AND PropertyValue1 IN ({1}) AND PropertyValue4 = @p5 ORDER BY PropertyValue5",
                                                    TableNamesEnum.eBayCompatibilitySearchValues.ToString(), GetParameterNames(6, yearsCount));

            DbParameter[] parGetFitmentColumns = GetDbParameters(5 + yearsCount);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = model;
            // Trim fills slot 4 (@p5) and the years begin at slot 5 (@p6), matching
            // GetParameterNames(6, ...) above.
            parGetFitmentColumns[4].Value = trim;
            SetParameterValues(parGetFitmentColumns, 5, years);

            DataTable dtGetFitmentColumns = ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
            List<string> enginesList = new List<string>();

            foreach (DataRow dr in dtGetFitmentColumns.Rows)
            {
                enginesList.Add(dr[0] as string);
            }

            return enginesList;
        }

        /// <summary>
        /// This is a boat query. It returns the distinct models (PropertyValue5) for a make
        /// (PropertyValue1), an engine type (PropertyValue2), any of the given years
        /// (PropertyValue3) and an engine (PropertyValue4).
        /// </summary>
        public List<string> GetAllModelsForMakeEngineTypeYearsAndEngine(SiteCodeType siteCode, string compatibleVehicleType, string make, string engineType, List<string> years, string engine)
        {
            int yearsCount = years == null ? 0 : years.Count;
            string selectSQL = string.Format("SELECT DISTINCT PropertyValue5 FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue1 = @p3 AND PropertyValue2 = @p4 AND PropertyValue3 IN ({1}) AND PropertyValue4 = @p5 ORDER BY PropertyValue5",
                                                    TableNamesEnum.eBayCompatibilitySearchValues.ToString(), GetParameterNames(6, yearsCount));

            // Engine takes slot 4 (@p5), so the years occupy slots 5 onward (@p6 onward). Two
            // years give 7 slots in all.
            DbParameter[] parGetFitmentColumns = GetDbParameters(5 + yearsCount);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = engineType;
            parGetFitmentColumns[4].Value = engine;
            SetParameterValues(parGetFitmentColumns, 5, years);

            DataTable dtGetFitmentColumns = ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
            List<string> modelsList = new List<string>();

            foreach (DataRow dr in dtGetFitmentColumns.Rows)
            {
                modelsList.Add(dr[0] as string);
            }

            return modelsList;
        }

        /// <summary>
        /// This is a boat query. It returns the distinct engines (PropertyValue4) for a make, an
        /// engine type and any of the given years (PropertyValue3), in ascending order.
        /// </summary>
        public List<string> GetAllEnginesForMakeEngineTypeAndYears(SiteCodeType siteCode, string compatibleVehicleType, string make, string engineType, List<string> years)
        {
            int yearsCount = years == null ? 0 : years.Count;
            string selectSQL = string.Format("SELECT DISTINCT PropertyValue4 FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue1 = @p3 AND PropertyValue2 = @p4 AND PropertyValue3 IN ({1}) ORDER BY PropertyValue4",
                                                    TableNamesEnum.eBayCompatibilitySearchValues.ToString(), GetParameterNames(5, yearsCount));

            DbParameter[] parGetFitmentColumns = GetDbParameters(4 + yearsCount);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = engineType;
            SetParameterValues(parGetFitmentColumns, 4, years);

            DataTable dtGetFitmentColumns = ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
            List<string> modelsList = new List<string>();

            foreach (DataRow dr in dtGetFitmentColumns.Rows)
            {
                modelsList.Add(dr[0] as string);
            }

            return modelsList;
        }

        /// <summary>
        /// Uses the same filter and returned column (PropertyValue4) as
        /// GetAllTrimsForMakeModelAndYears, so both methods give the same list for the same
        /// arguments.
        /// </summary>
        public List<string> GetAllSubmodelsForMakeModelAndYears(SiteCodeType siteCode, string compatibleVehicleType, string make, string model, List<string> years)
        {
            int yearsCount = years == null ? 0 : years.Count;
            string selectSQL = string.Format("SELECT DISTINCT PropertyValue4 FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue2 = @p3 AND PropertyValue3 = @p4 AND PropertyValue1 IN ({1}) ORDER BY PropertyValue4",
                                                        TableNamesEnum.eBayCompatibilitySearchValues.ToString(), GetParameterNames(5, yearsCount));

            DbParameter[] parGetFitmentColumns = GetDbParameters(4 + yearsCount);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = model;
            SetParameterValues(parGetFitmentColumns, 4, years);

            DataTable dtGetFitmentColumns = ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
            List<string> submodelsList = new List<string>();

            foreach (DataRow dr in dtGetFitmentColumns.Rows)
            {
                submodelsList.Add(dr[0] as string);
            }

            return submodelsList;
        }

        /// <summary>
        /// Returns every column of the matching rows for a make and model, with the years as an
        /// optional extra filter. It returns null without querying when make or model is null,
        /// empty or whitespace.
        /// </summary>
        public DataTable GetAlleBayCompatibilitySearchValues(SiteCodeType siteCode, string compatibleVehicleType, string make, string model, List<string> years)
        {
            if (string.IsNullOrWhiteSpace(make))
                return null;

            if (string.IsNullOrWhiteSpace(model))
                return null;

            string selectSQL = string.Format("SELECT * FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue2 = @p3 AND PropertyValue3 = @p4", TableNamesEnum.eBayCompatibilitySearchValues.ToString());

            int yearsCount = 0;
            // With a null or empty year list no year condition is appended, so rows of every year
            // match and only four slots are created.
            if (years != null && years.Count > 0)
            {
                selectSQL += string.Format(" AND PropertyValue1 IN ({0})", GetParameterNames(5, years.Count));
                yearsCount = years.Count;
            }

            DbParameter[] parGetFitmentColumns = GetDbParameters(4 + yearsCount);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = model;
            // SetParameterValues returns at once for a null list and writes nothing for an empty
            // one, so this call is harmless when no year filter was added.
            SetParameterValues(parGetFitmentColumns, 4, years);

            return ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
        }

        public DataTable GetAlleBayCompatibilitySearchValuesForUSBoats(SiteCodeType siteCode, string compatibleVehicleType, string make, string engineType, List<string> years)
        {
            if (string.IsNullOrWhiteSpace(make))
                return null;

            if (string.IsNullOrWhiteSpace(engineType))
                return null;

            if (years == null || years.Count == 0)
                return null;

            string selectSQL = string.Format("SELECT * FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue1 = @p3 AND PropertyValue2 = @p4 AND PropertyValue3 IN ({1})", TableNamesEnum.eBayCompatibilitySearchValues.ToString(), GetParameterNames(5, years.Count));

            DbParameter[] parGetFitmentColumns = GetDbParameters(4 + years.Count);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = engineType;
            SetParameterValues(parGetFitmentColumns, 4, years);

            return ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
        }

        /// <summary>
        /// Returns the distinct values of any one named column, filtered by site, vehicle type and
        /// a dictionary of column names to accepted values. The result is sorted ascending on that
        /// column.
        /// </summary>
        public List<string> GetDistincteBayCompatibilitySearchValuesForProperty(SiteCodeType siteCode, string compatibleVehicleType, string propertyNameToReturn, Dictionary<string, List<string>> propertyNameAndValuesFilter)
        {
            // A null, empty or whitespace column name gives an empty list without touching the
            // database.
            if (string.IsNullOrWhiteSpace(propertyNameToReturn))
                return new List<string>();

            // Column names come from the caller, so they are wrapped by QuoteIdentifier rather
            // than sent as parameters. Only values can be bound as parameters.
            string selectSQL = string.Format("SELECT DISTINCT {0} FROM {1} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2", QuoteIdentifier(propertyNameToReturn), TableNamesEnum.eBayCompatibilitySearchValues.ToString());
            // Holds the next free placeholder number; @p1 and @p2 are already taken by site and
            // vehicle type.
            int parameterNumber = 3;

            if (propertyNameAndValuesFilter != null)
            {
                foreach (string propertyName in propertyNameAndValuesFilter.Keys)
                {
                    // A null value list in the dictionary throws NullReferenceException at
                    // values.Count.
                    List<string> values = propertyNameAndValuesFilter[propertyName];
                    // One value becomes an equality test and several become an IN list. An empty
                    // list adds no condition, so that column is not filtered.
                    if (values.Count == 1)
                        selectSQL += string.Format(" AND {0} = @p{1}", QuoteIdentifier(propertyName), parameterNumber++);
                    else if (values.Count > 1)
                    {
                        selectSQL += string.Format(" AND {0} IN ({1})", QuoteIdentifier(propertyName), GetParameterNames(parameterNumber, values.Count));
                        parameterNumber += values.Count;
                    }
                }
            }

            selectSQL += " ORDER BY " + QuoteIdentifier(propertyNameToReturn);

            // After the loop parameterNumber is one past the last placeholder used. For example,
            // the filter {A: [x], B: [y, z]} gives "A = @p3" and "B IN (@p4, @p5)", which leaves 6
            // and so 5 slots.
            DbParameter[] parGetFitmentColumns = GetDbParameters(parameterNumber - 1);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;

            // Reset to 2, the slot index of @p3. The second pass must visit the keys in the same
            // order as the first, and it does because the dictionary is not changed between the
            // two loops.
            parameterNumber = 2;
            if (propertyNameAndValuesFilter != null)
            {
                foreach (string propertyName in propertyNameAndValuesFilter.Keys)
                {
                    List<string> values = propertyNameAndValuesFilter[propertyName];
                    // In the example, x goes to slot 2 (@p3), then y and z go to slots 3 and 4
                    // (@p4, @p5). An empty list writes nothing and advances by 0, matching the
                    // clause it did not add.
                    SetParameterValues(parGetFitmentColumns, parameterNumber, values);
                    parameterNumber += values.Count;
                }
            }

            DataTable dtGetFitmentColumns = ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
            List<string> modelList = new List<string>();

            foreach (DataRow dr in dtGetFitmentColumns.Rows)
            {
                modelList.Add(dr[0] as string);
            }

            return modelList;
        }

        /// <summary>
        /// Returns whole rows for the same kind of column-to-values filter, with no ORDER BY. The
        /// filter dictionary must not be null, because its Keys are read without a check.
        /// </summary>
        public DataTable GetAlleBayCompatibilitySearchValues(SiteCodeType siteCode, string compatibleVehicleType, Dictionary<string, List<string>> propertyNameAndValuesFilter)
        {
            string selectSQL = string.Format("SELECT * FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2", TableNamesEnum.eBayCompatibilitySearchValues.ToString());

            int parameterNumber = 3;

            foreach (string propertyName in propertyNameAndValuesFilter.Keys)
            {
                List<string> values = propertyNameAndValuesFilter[propertyName];
                if (values.Count == 1)
                    selectSQL += string.Format(" AND {0} = @p{1}", QuoteIdentifier(propertyName), parameterNumber++);
                else if (values.Count > 1)
                {
                    selectSQL += string.Format(" AND {0} IN ({1})", QuoteIdentifier(propertyName), GetParameterNames(parameterNumber, values.Count));
                    parameterNumber += values.Count;
                }
            }

            // The parameter count is parameterNumber - 1, worked out the same way as in
            // GetDistincteBayCompatibilitySearchValuesForProperty.
            DbParameter[] parProperties = GetDbParameters(parameterNumber - 1);
            parProperties[0].Value = siteCode.ToString();
            parProperties[1].Value = compatibleVehicleType;

            parameterNumber = 2;
            foreach (string propertyName in propertyNameAndValuesFilter.Keys)
            {
                List<string> values = propertyNameAndValuesFilter[propertyName];
                SetParameterValues(parProperties, parameterNumber, values);
                parameterNumber += values.Count;
            }

            return ExecuteSelectSQL(selectSQL, parProperties);
        }

        /// <summary>
        /// Returns whole rows for a make, a model, at least one year and a trim. It returns null as
        /// soon as any of these is missing or blank.
        /// </summary>
        public DataTable GetAlleBayCompatibilitySearchValues(SiteCodeType siteCode, string compatibleVehicleType, string make, string model, List<string> years, string trim)
        {
            if (string.IsNullOrWhiteSpace(make))
                return null;

            if (string.IsNullOrWhiteSpace(model))
                return null;

            if (years == null || years.Count == 0)
                return null;

            if (string.IsNullOrWhiteSpace(trim))
                return null;

            // Trim is @p5, so the year list starts at @p6.
            string selectSQL = string.Format("SELECT * FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue2 = @p3 AND PropertyValue3 = @p4 AND PropertyValue1 IN ({1}) AND PropertyValue4 = @p5", TableNamesEnum.eBayCompatibilitySearchValues.ToString(), GetParameterNames(6, years.Count));

            DbParameter[] parGetFitmentColumns = GetDbParameters(5 + years.Count);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = model;
            parGetFitmentColumns[4].Value = trim;
            SetParameterValues(parGetFitmentColumns, 5, years);

            return ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
        }

        public DataTable GetAlleBayCompatibilitySearchValuesForUSBoats(SiteCodeType siteCode, string compatibleVehicleType, string make, string engineType, List<string> years, string engine)
        {
            if (string.IsNullOrWhiteSpace(make))
                return null;

            if (string.IsNullOrWhiteSpace(engineType))
                return null;

            if (years == null || years.Count == 0)
                return null;

            if (string.IsNullOrWhiteSpace(engine))
                return null;

            string selectSQL = string.Format("SELECT * FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue1 = @p3 AND PropertyValue2 = @p4 AND PropertyValue3 IN ({1}) AND PropertyValue4 = @p5", TableNamesEnum.eBayCompatibilitySearchValues.ToString(), GetParameterNames(6, years.Count));

            DbParameter[] parGetFitmentColumns = GetDbParameters(5 + years.Count);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = engineType;
            parGetFitmentColumns[4].Value = engine;
            SetParameterValues(parGetFitmentColumns, 5, years);

            return ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
        }

        public DataTable GetAlleBayCompatibilitySearchValues(SiteCodeType siteCode, string compatibleVehicleType, string make, string model, List<string> years, string trim, string engine)
        {
            if (string.IsNullOrWhiteSpace(make))
                return null;

            if (string.IsNullOrWhiteSpace(model))
                return null;

            if (years == null || years.Count == 0)
                return null;

            if (string.IsNullOrWhiteSpace(trim))
                return null;

            if (string.IsNullOrWhiteSpace(engine))
                return null;

            // For example, two years give "PropertyValue1 IN (@p7, @p8)" and 8 slots in total.
            string selectSQL = string.Format("SELECT * FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue2 = @p3 AND PropertyValue3 = @p4 AND PropertyValue1 IN ({1}) AND PropertyValue4 = @p5 AND PropertyValue5 = @p6", TableNamesEnum.eBayCompatibilitySearchValues.ToString(), GetParameterNames(7, years.Count));

            DbParameter[] parGetFitmentColumns = GetDbParameters(6 + years.Count);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = model;
            parGetFitmentColumns[4].Value = trim;
            parGetFitmentColumns[5].Value = engine;
            SetParameterValues(parGetFitmentColumns, 6, years);

            return ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
        }

        public DataTable GetAlleBayCompatibilitySearchValuesForUSBoats(SiteCodeType siteCode, string compatibleVehicleType, string make, string engineType, List<string> years, string engine, string model)
        {
            if (string.IsNullOrWhiteSpace(make))
                return null;

            if (string.IsNullOrWhiteSpace(engineType))
                return null;

            if (years == null || years.Count == 0)
                return null;

            if (string.IsNullOrWhiteSpace(engine))
                return null;

            if (string.IsNullOrWhiteSpace(model))
                return null;

            string selectSQL = string.Format("SELECT * FROM {0} WHERE SiteID = @p1 AND CompatibleVehicleType = @p2 AND PropertyValue1 = @p3 AND PropertyValue2 = @p4 AND PropertyValue3 IN ({1}) AND PropertyValue4 = @p5 AND PropertyValue5 = @p6", TableNamesEnum.eBayCompatibilitySearchValues.ToString(), GetParameterNames(7, years.Count));

            DbParameter[] parGetFitmentColumns = GetDbParameters(6 + years.Count);
            parGetFitmentColumns[0].Value = siteCode.ToString();
            parGetFitmentColumns[1].Value = compatibleVehicleType;
            parGetFitmentColumns[2].Value = make;
            parGetFitmentColumns[3].Value = engineType;
            parGetFitmentColumns[4].Value = engine;
            parGetFitmentColumns[5].Value = model;
            SetParameterValues(parGetFitmentColumns, 6, years);

            return ExecuteSelectSQL(selectSQL, parGetFitmentColumns);
        }

        /// <summary>
        /// Returns all description-template groups stored for one site, sorted by GroupName.
        /// </summary>
        public DataTable GetAllDescTemplateGroups(SiteCodeType siteCode)
        {
            string selectSQL = string.Format("SELECT * FROM {0} WHERE SiteID = @p1 ORDER BY GroupName", TableNamesEnum.eBayDescTemplateGroups.ToString());
            DbParameter[] parProperties = GetDbParameters(1);
            parProperties[0].Value = siteCode.ToString();
            return ExecuteSelectSQL(selectSQL, parProperties);
        }

        /// <summary>
        /// Merges the template groups from an eBay response into the stored rows for one site, then
        /// saves the table. It returns the SaveChanges result, or false after an exception has been
        /// passed to HandleException.
        /// </summary>
        public bool SaveeBayDescTemplateGroups(out MySqlResponseType mySqlResponse, SiteCodeType siteCode, GetDescriptionTemplatesResponseType getDescriptionTemplatesResponse)
        {
            // The out value is created before anything can fail, so the caller receives a response
            // object on every path, including the exception path.
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = Common.DataObject.EntityNameEnum.eBayDescriptionTemplateGroupList;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());

            DateTime startTime = DateTime.UtcNow;

            try
            {
                string selectSQL = string.Format("SELECT * FROM {0} WHERE SiteID = @p1", TableNamesEnum.eBayDescTemplateGroups.ToString());
                DbParameter[] parProperties = GetDbParameters(1);
                parProperties[0].Value = siteCode.ToString();
                DataTable dtDescTemplateGroups = ExecuteSelectSQL(selectSQL, parProperties);
                // The primary key on (SiteId, GroupId) stops two rows with the same site and group
                // from being added to the in-memory table.
                dtDescTemplateGroups.PrimaryKey = new DataColumn[] { dtDescTemplateGroups.Columns["SiteId"], dtDescTemplateGroups.Columns["GroupId"] };
                // Every group found in the response sets IsDeleted to false on its row. The
                // returned column is kept so that the same column is handed to
                // RemoveDeletedColumnFromTable before saving.
                DataColumn colIsDeleted = AddDeletedColumnToTable(dtDescTemplateGroups);

                // With no ThemeGroup array, no row is touched, and the table goes to
                // RemoveDeletedColumnFromTable and SaveChanges as loaded.
                if (getDescriptionTemplatesResponse.ThemeGroup != null)
                {
                    foreach (ThemeGroupType themeGroup in getDescriptionTemplatesResponse.ThemeGroup)
                    {
                        UpdateDescTemplateGroupData(siteCode, dtDescTemplateGroups, themeGroup);
                    }
                }

                RemoveDeletedColumnFromTable(dtDescTemplateGroups, colIsDeleted);

                return SaveChanges(dtDescTemplateGroups, TableNamesEnum.eBayDescTemplateGroups.ToString(), "");
            }
            catch (Exception ex)
            {
                // If HandleException returns, control falls through to the final return false.
                HandleException(ex);
            }
            finally
            {
                // Runs on success and on failure, so the elapsed milliseconds are always recorded,
                // including when the method returns from inside the try.
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startTime).TotalMilliseconds;
            }

            return false;
        }

        /// <summary>
        /// Finds or creates the row for one theme group, then copies its site, id and name into it.
        /// A new row is attached to the table only after its fields are filled.
        /// </summary>
        private void UpdateDescTemplateGroupData(SiteCodeType siteCode, DataTable dtDescTemplateGroups, ThemeGroupType themeGroup)
        {
            // The site and group id are placed in quotes inside a DataTable filter expression, so
            // they are compared as text.
            DataRow[] existingRows = dtDescTemplateGroups.Select(string.Format("SiteId = '{0}' AND GroupId = '{1}'", siteCode.ToString(), themeGroup.GroupID));
            DataRow dataRow;
            bool rowIsNew = false;
            // Only the first match is used. The primary key on SiteId and GroupId allows at most
            // one.
            if (existingRows.Length != 0)
                dataRow = existingRows[0];
            else
            {
                dataRow = dtDescTemplateGroups.NewRow();
                rowIsNew = true;
            }

            // Clearing the flag marks this stored row as still present in the eBay response.
            dataRow[@"IsDeleted"] = false;
            // For an existing row, AcceptChanges commits the flag change, so the flag alone does
            // not leave the row Modified. Only what SetFieldValue does afterwards decides whether
            // the row counts as changed. A new row is still detached from the table, so this step
            // is skipped for it.
            if (rowIsNew == false)
                dataRow.AcceptChanges();

            SetFieldValue(dataRow, "SiteId", siteCode.ToString());
            SetFieldValue(dataRow, "GroupId", themeGroup.GroupID);
            SetFieldValue(dataRow, "GroupName", themeGroup.GroupName);

            // Adding the row after its fields are filled means it enters the table in the Added
            // state with its full key already set.
            if (rowIsNew == true)
                dtDescTemplateGroups.Rows.Add(dataRow);
        }

        /// <summary>
        /// Lists every stored template from every site with a display label. For example, site US,
        /// template 123 in group Modern named Blue gives ID "US:123" and Name "[US] Modern -&gt;
        /// Blue". A template with no matching group row still appears through the LEFT OUTER JOIN,
        /// with "NONE" as its group. ORDER BY Name resolves to the composed alias, so rows sort by
        /// site, then group, then template name.
        /// </summary>
        public DataTable GetAllDescTemplatesSummary()
        {
            string selectSQL = @"SELECT (dt.SiteID + ':' + dt.ID) AS ID, ('[' + dt.SiteID + '] ' + ISNULL(dg.GroupName, 'NONE') + ' -> ' + dt.Name) AS Name FROM eBayDescTemplates dt LEFT OUTER JOIN eBayDescTemplateGroups dg ON dg.SiteID = dt.SiteID AND dg.GroupID = dt.GroupID ORDER BY Name";
            return ExecuteSelectSQL(selectSQL);
        }

        /// <summary>
        /// Returns only the ID, GroupID and Name columns for one site, sorted by name, so the
        /// template XML is not read.
        /// </summary>
        public DataTable GetAllDescTemplatesReturningBasicFieldsOnly(SiteCodeType siteCode)
        {
            string selectSQL = string.Format("SELECT ID, GroupID, Name FROM {0} WHERE SiteID = @p1 ORDER BY Name", TableNamesEnum.eBayDescTemplates.ToString());
            DbParameter[] parProperties = GetDbParameters(1);
            parProperties[0].Value = siteCode.ToString();
            return ExecuteSelectSQL(selectSQL, parProperties);
        }

        /// <summary>
        /// Follows the same merge pattern as SaveeBayDescTemplateGroups, keyed on (SiteId, Id), for
        /// the description templates in the same response.
        /// </summary>
        public bool SaveeBayDescTemplates(out MySqlResponseType mySqlResponse, SiteCodeType siteCode, GetDescriptionTemplatesResponseType getDescriptionTemplatesResponse)
        {
            mySqlResponse = new MySqlResponseType();
            mySqlResponse.PerformanceDataObject.EntityName = Common.DataObject.EntityNameEnum.eBayDescriptionTemplateList;
            mySqlResponse.PerformanceDataObject.AddInput("Site", siteCode.ToString());

            DateTime startTime = DateTime.UtcNow;

            try
            {
                string selectSQL = string.Format("SELECT * FROM {0} WHERE SiteID = @p1", TableNamesEnum.eBayDescTemplates.ToString());
                DbParameter[] parProperties = GetDbParameters(1);
                parProperties[0].Value = siteCode.ToString();
                DataTable dtDescTemplates = ExecuteSelectSQL(selectSQL, parProperties);
                dtDescTemplates.PrimaryKey = new DataColumn[] { dtDescTemplates.Columns["SiteId"], dtDescTemplates.Columns["Id"] };
                DataColumn colIsDeleted = AddDeletedColumnToTable(dtDescTemplates);

                // Each template in the response is merged into the loaded table one at a time.
                foreach (DescriptionTemplateType descriptionTemplate in getDescriptionTemplatesResponse.DescriptionTemplate)
                {
                    UpdateDescTemplateData(siteCode, dtDescTemplates, descriptionTemplate);
                }

                RemoveDeletedColumnFromTable(dtDescTemplates, colIsDeleted);

                return SaveChanges(dtDescTemplates, TableNamesEnum.eBayDescTemplates.ToString(), "");
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                mySqlResponse.PerformanceDataObject.TotalExecutionTimeInMS = (DateTime.UtcNow - startTime).TotalMilliseconds;
            }

            return false;
        }

        /// <summary>
        /// Finds or creates the row for one template using the same steps as
        /// UpdateDescTemplateGroupData, then copies the id, group, image URL, name, XML and type
        /// into it.
        /// </summary>
        private void UpdateDescTemplateData(SiteCodeType siteCode, DataTable dtDescTemplates, DescriptionTemplateType descriptionTemplate)
        {
            DataRow[] existingRows = dtDescTemplates.Select(string.Format("SiteId = '{0}' AND Id = '{1}'", siteCode.ToString(), descriptionTemplate.ID));
            DataRow dataRow;
            bool rowIsNew = false;
            if (existingRows.Length != 0)
                dataRow = existingRows[0];
            else
            {
                dataRow = dtDescTemplates.NewRow();
                rowIsNew = true;
            }

            dataRow[@"IsDeleted"] = false;
            if (rowIsNew == false)
                dataRow.AcceptChanges();

            SetFieldValue(dataRow, "SiteId", siteCode.ToString());
            SetFieldValue(dataRow, "Id", descriptionTemplate.ID);
            SetFieldValue(dataRow, "GroupId", descriptionTemplate.GroupID);
            SetFieldValue(dataRow, "ImageURL", descriptionTemplate.ImageURL);
            SetFieldValue(dataRow, "Name", descriptionTemplate.Name);
            SetFieldValue(dataRow, "TemplateXML", descriptionTemplate.TemplateXML);
            // The template type is stored as its enum name text.
            SetFieldValue(dataRow, "Type", descriptionTemplate.Type.ToString());

            if (rowIsNew == true)
                dtDescTemplates.Rows.Add(dataRow);
        }

        private static string GetParameterNames(int firstParameterNumber, int count)
        {
            StringBuilder parameterNames = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                    parameterNames.Append(", ");
                parameterNames.Append("@p").Append(firstParameterNumber + i);
            }

            return parameterNames.ToString();
        }

        /// <summary>
        /// Wraps a column name in square brackets and doubles any closing bracket inside it, so
        /// "Prop]1" becomes "[Prop]]1]". A null name throws NullReferenceException.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Copies values[i] into parameters[firstIndex + i]. The array must have at least
        /// firstIndex + values.Count slots, or IndexOutOfRangeException is thrown. A null list
        /// leaves the array unchanged.
        /// </summary>
        private static void SetParameterValues(DbParameter[] parameters, int firstIndex, List<string> values)
        {
            if (values == null)
                return;

            for (int i = 0; i < values.Count; i++)
            {
                parameters[firstIndex + i].Value = values[i];
            }
        }
    }
}
