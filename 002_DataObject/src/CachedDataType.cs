/*
 * Builds, once in the static constructor, a one-column DataView of shipping package type names for
 * use as a shared selection source. The names come from every ShippingPackageCodeType value except
 * None and CustomCode, sorted, with None then inserted as the first row.
 */
using eBayAPIManager.ebaySvc;
using System;
using System.Collections.Generic;
using System.Data;

namespace DataObject
{
    public static class CachedDataType
    {
        private static DataView _availablePackageTypes;

        public static DataView AvailablePackageTypes
        {
            get => _availablePackageTypes;
            // The public setter lets other code replace the shared view for every reader. The
            // static constructor has already run before this property is first read or set.
            set => _availablePackageTypes = value;
        }

        static CachedDataType()
        {
            BuildAvailablePackageTypes();
        }// constructor

        private static void BuildAvailablePackageTypes()
        {
            var types = new List<string>();

            foreach (ShippingPackageCodeType type in Enum.GetValues(typeof(ShippingPackageCodeType)))
            {
                switch (type)
                {
                    case ShippingPackageCodeType.None:
                        // None is skipped here so that it is not sorted into the middle of the
                        // list; it is re-added at index 0 below. CustomCode is left out of the
                        // list entirely.
                        continue;
                    case ShippingPackageCodeType.CustomCode:
                        continue;
                    default:
                        types.Add(type.ToString());
                        break;
                } //switch
            }

            // The default string comparison sorts by enum name, not by numeric enum value.
            types.Sort();

            // move 'none' to the top. Will be default value
            // ********************************************
            types.Insert(0, ShippingPackageCodeType.None.ToString());


            // convert to datatable
            // ********************************************

            var dataTable = new DataTable();
            // Code that reads or binds these rows must use this exact column name,
            // "ShippingPackage".
            var column = new DataColumn("ShippingPackage");
            dataTable.Columns.Add(column);

            foreach (var type in types)
            {
                var newRow = dataTable.NewRow();
                newRow[column] = type;
                dataTable.Rows.Add(newRow);
            }


            // return value
            // ********************************************
            AvailablePackageTypes = dataTable.AsDataView();
        }// Method    
    }// class
}
