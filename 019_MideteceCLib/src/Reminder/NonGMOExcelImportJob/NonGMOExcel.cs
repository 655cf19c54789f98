/*
 * Records one spreadsheet import run and the rows read from it, using the base class's dataset and
 * data access objects. NonGMOExcelImport.Begin adds a header row with a fresh Guid and start time
 * and saves it; End stamps the end time on the first row of that table and saves again, so it
 * needs Begin on the same instance first. NonGMOExcelImportData takes that Guid in CreateTable,
 * buffers rows with AddRow, and ImportData saves them before running a stored procedure for that
 * Guid.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Midetec.eCLib.Reminder.NonGMOExcelImportJob
{
	/// <summary>
	/// NonGMO Excel-Import Library
	/// </summary>
	public class NonGMOExcelImport : eCDataLib, IDataLib
	{
		private const string excelImport_ = "NonGMOExcelImport";
		public void GetDaten(string[] param)
		{
		}

		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(excelImport_, true);
			try
			{
				BeginnTran();
				dao.Update(DsDaten.Tables[excelImport_]);
				CommitTran();
			}
			catch
			{
				// Rolling back before rethrowing leaves no half-written rows, while the caller
				// still sees the original exception.
				RollBackTran();
				throw;
			}
		}

		public Guid Begin(string filename)
		{
			DataTable dt = addDsTable(excelImport_);
			DataRow dr = dt.NewRow();
			Guid newGuid = Guid.NewGuid();
			dr["PK_ExcelImport"] = newGuid;
			dr["ExcelFilename"] = filename;
			dr["BeginTimestamp"] = DateTime.Now;
			dt.Rows.Add(dr);
			Update();

			return newGuid;
		}

		public void End()
		{
			// Only the first row gets the end time, and that is the row Begin added when this
			// instance started its run.
			DsDaten.Tables[excelImport_].Rows[0]["EndTimestamp"] = DateTime.Now;
			Update();
		}
    }

	/// <summary>
	/// NonGMO Excel-Import Library
	/// </summary>
	public class NonGMOExcelImportData : eCDataLib, IDataLib
	{
		private const string excelImportData_ = "NonGMOExcelImportData";

		private Guid FK_ExcelImport;
		private DataTable actualDT;

		public void GetDaten(string[] param)
		{
		}

		public void CreateTable(Guid fk_ExcelImport)
		{
			FK_ExcelImport = fk_ExcelImport;
			// AddRow writes into actualDT, so calling it before CreateTable fails with a
			// NullReferenceException.
			actualDT = addDsTable(excelImportData_);
		}

		public void AddRow(string productID, string invoiceNumber, string replaceInvoiceNo)
		{
			DataRow dr = actualDT.NewRow();
			dr["PK_ExcelImportData"] = Guid.NewGuid();
			dr["FK_ExcelImport"] = FK_ExcelImport;
			dr["ProductID"] = productID;
			dr["InvoiceNumber"] = invoiceNumber;
			dr["ReplacesInvoiceNo"] = replaceInvoiceNo;

			actualDT.Rows.Add(dr);
		}

		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(excelImportData_, true);
			try
			{
				BeginnTran();
				dao.Update(DsDaten.Tables[excelImportData_]);
				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}

		public DataTable ImportData()
		{
			// Saves the buffered rows first, in their own transaction, so they are stored before
			// the procedure runs for FK_ExcelImport.
			Update();
			try
			{
				BeginnTran();
				List<IDataAccessLayerBase.ProzedurParameter> ppl = new List<IDataAccessLayerBase.ProzedurParameter>()
				{
					new IDataAccessLayerBase.ProzedurParameter("@FK_ExcelImport", FK_ExcelImport)
				};
				DataTable dt = ExecuteProcedur("eCert_NonGMOExcelImportData@Import", null, ppl.ToArray(), null, 2400);

				CommitTran();
				return dt;
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}
	}
}
