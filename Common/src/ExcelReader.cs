using System;
using System.Data;
using System.IO;
using System.Linq;
using ExcelDataReader;

namespace Common
{
    /// <summary>
    /// Reads a worksheet of an Excel file (.xls or .xlsx) through ExcelDataReader.
    /// </summary>
    public static class ExcelReader
    {
        /// <summary>
        /// Loads one worksheet into a DataTable named after it. The first row gives the column
        /// names; every later row that holds a value becomes a DataRow. Cells keep the type that
        /// Excel gives them (string, double, bool, DateTime), and an empty cell is DBNull.
        /// </summary>
        /// <exception cref="ArgumentException">when the file has no sheet of that name</exception>
        public static DataTable LoadXLS(string file, string sheet)
        {
            using (FileStream stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                while (reader.Name != sheet)
                {
                    if (!reader.NextResult())
                        throw new ArgumentException("The file " + file + " has no sheet named " + sheet + ".");
                }

                DataTable table = new DataTable(sheet);
                if (!reader.Read())
                    return table;

                for (int i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add(Convert.ToString(reader.GetValue(i)), typeof(object));
                }

                object[] values = new object[reader.FieldCount];
                while (reader.Read())
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = reader.GetValue(i);
                    }
                    if (values.All(value => value == null))
                        continue;

                    table.Rows.Add(values.Select(value => value ?? DBNull.Value).ToArray());
                }
                return table;
            }
        }
    }
}
