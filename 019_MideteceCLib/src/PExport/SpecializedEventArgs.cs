using System;
using System.Data;
using GemBox.Spreadsheet;

namespace Midetec.eCLib.PExport
{
	/// <summary>
	/// Event arguments representing an event where both the excel file and the worksheet
	/// object are accessible.
	/// </summary>
	public class ExcelFileEventArgs : EventArgs
	{
		/// <summary>
		/// Creates a new instance of the ExcelFileEventArgs class.
		/// </summary>
		public ExcelFileEventArgs(ExcelFile excelFile, ExcelWorksheet worksheet)
		{
			// Worksheet is null when these args are raised before a sheet exists.
			this.ExcelFile = excelFile;
			this.Worksheet = worksheet;
		}

		/// <summary>
		/// Gets the excel file which properties may be read and altered.
		/// </summary>
		public ExcelFile ExcelFile
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the worksheet which properties may be read and altered.
		/// </summary>
		public ExcelWorksheet Worksheet
		{
			get; set;
		}
	}

	/// <summary>
	/// ExcelFileEventArgs with additional metadata about affecting the 
	/// handling of the worksheet.
	/// </summary>
	public class CancelExcelFileEventArgs : ExcelFileEventArgs
	{
		public CancelExcelFileEventArgs(ExcelFile excelFile, ExcelWorksheet worksheet)
			: base(excelFile, worksheet)
		{
			// Formatting is on by default, while AutoSize stays false unless a handler sets it.
			this.FormatSheet = true;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the WriteGembox method should abort.
		/// </summary>
		public bool Cancel
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating wheter the worksheet should be formatted.
		/// </summary>
		public bool FormatSheet
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating wheter the columns should be resized to cell contentents.
		/// </summary>
		public bool AutoSize
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Alows acces to the table before it is being written to the worksheet.
	/// </summary>
	public class BeforeWriteTableEventArgs : ExcelFileEventArgs
	{
		/// <summary>
		/// StartRow, StartColumn and WriteHeader start at their defaults (0, 0 and false), so any
		/// subscriber turns the header off unless it sets WriteHeader.
		/// </summary>
		public BeforeWriteTableEventArgs(ExcelFile excelFile, ExcelWorksheet worksheet)
			: base(excelFile, worksheet)
		{
		}

		/// <summary>
		/// Gets the table to insert into the worksheet.
		/// </summary>
		public DataTable Table { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether a header should be written.
		/// </summary>
		public bool WriteHeader { get; set; }

		/// <summary>
		/// Gets or sets the index of the first row.
		/// </summary>
		public int StartRow { get; set; }

		/// <summary>
		/// Gets or sets a value indicating wether to move the table for a given    number of columns.
		/// </summary>
		public int StartColumn { get; set; }
	}

    /// <summary>
    /// Provides additional information after data have been written to the worksheet.
    /// </summary>
    public class AfterWriteTableEventArgs : ExcelFileEventArgs
    {
        public AfterWriteTableEventArgs(ExcelFile excelFile, ExcelWorksheet worksheet)
            : base(excelFile, worksheet)
        {
        }

        /// <summary>
        /// Gets the <see cref="DataTable"/> object written to the worksheet.
        /// </summary>
        public DataTable Table { get; set; }
    }
}
