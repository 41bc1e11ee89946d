// Stands in for GenericParser of the GenericParsing library (not served here): the members that
// 005's ImportUsingCSV calls, with the reading handed on to the framework's TextFieldParser.
using System;
using System.IO;
using Microsoft.VisualBasic.FileIO;

namespace GenericParsing
{
    /// <summary>
    /// Reads a delimited text file row by row. With FirstRowHasHeader the first Read takes the
    /// header and the first data row together, and the header gives the column names.
    /// </summary>
    public class GenericParser : IDisposable
    {
        private StreamReader _source;
        private TextFieldParser _parser;
        private string[] _columnNames;
        private string[] _row;
        private int? _expectedColumnCount;

        public char? ColumnDelimiter { get; set; } = ',';
        public bool FirstRowHasHeader { get; set; }
        /// <summary>
        /// Kept for the callers; TextFieldParser sizes its own buffer.
        /// </summary>
        public int MaxBufferSize { get; set; }
        /// <summary>
        /// TextFieldParser knows only the double quote as qualifier: any value turns quoting on.
        /// </summary>
        public char? TextQualifier { get; set; } = '"';
        public bool FirstRowSetsExpectedColumnCount { get; set; }
        public bool TrimResults { get; set; }

        /// <summary>
        /// The number of columns of the row last read.
        /// </summary>
        public int ColumnCount
        {
            get { return _row == null ? 0 : _row.Length; }
        }

        /// <summary>
        /// The value of a column of the row last read.
        /// </summary>
        public string this[int columnIndex]
        {
            get { return _row[columnIndex]; }
        }

        /// <summary>
        /// Opens the file; a missing file throws here.
        /// </summary>
        public void SetDataSource(string strFileName)
        {
            _source = new StreamReader(strFileName);
        }

        /// <summary>
        /// The header's name of a column, or null when there is no header.
        /// </summary>
        public string GetColumnName(int columnIndex)
        {
            return _columnNames == null ? null : _columnNames[columnIndex];
        }

        /// <summary>
        /// Reads the next data row. Blank lines are skipped.
        /// </summary>
        /// <returns>false at the end of the file</returns>
        /// <exception cref="InvalidDataException">when FirstRowSetsExpectedColumnCount is set and a row has another number of columns than the first</exception>
        public bool Read()
        {
            if (_parser == null)
            {
                _parser = new TextFieldParser(_source)
                {
                    TextFieldType = FieldType.Delimited,
                    Delimiters = new[] { ColumnDelimiter.ToString() },
                    HasFieldsEnclosedInQuotes = TextQualifier != null,
                    TrimWhiteSpace = TrimResults,
                };
                if (FirstRowHasHeader && !_parser.EndOfData)
                    _columnNames = _parser.ReadFields();
            }
            if (_parser.EndOfData)
                return false;

            _row = _parser.ReadFields();
            if (_expectedColumnCount == null)
                _expectedColumnCount = _columnNames != null ? _columnNames.Length : _row.Length;
            if (FirstRowSetsExpectedColumnCount && _row.Length != _expectedColumnCount)
                throw new InvalidDataException("A row has " + _row.Length + " columns where the first row has " + _expectedColumnCount + ".");
            return true;
        }

        public void Dispose()
        {
            _parser?.Dispose();
            _source?.Dispose();
        }
    }
}
