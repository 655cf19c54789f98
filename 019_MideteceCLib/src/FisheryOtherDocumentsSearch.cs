/*
 * Fills the other-documents table for one person-fishery through the web-grid search. It then adds
 * a second table from SourceSafer that filters system file types for the web grid.
 */
using System.Data;
using BusinessLayerBase;
using Midetec.eCLib;
using System;
using DocumentManagerBase;
namespace Midetec.eCLib
{

	public class FisheryOtherDocumentsSearch : eCDataLib 
	{
		public FisheryOtherDocumentsSearch()
			: base()
		{
		}

		public const string TABLE_NAME_OTHER_DOCUMENTS = "FisheryAssessmentOtherDocument";

		public DataTable DtFisheryAssessmentOtherDocument
		{
			get 
			{
				// Returns null until GetDatenOtherDocumentsSuche has filled the table.
				return DsDaten.Tables.Contains(TABLE_NAME_OTHER_DOCUMENTS) ? DsDaten.Tables[TABLE_NAME_OTHER_DOCUMENTS] : null;
			}
		}

		public void GetDatenOtherDocumentsSuche(Guid pkPersonFishery)
		{
			FillDaten(TABLE_NAME_OTHER_DOCUMENTS, new string[] { pkPersonFishery.ToString() }, SearchMethod.WebGrid);

			// Anzeige nicht gültiger Systemdatei-Typen filtern
			SourceSafer ss = new SourceSafer();
			addDsTable(ss.FilterSystemFileArtenForWebGrid(FilemanagerFormKey.NationaleSenatsvorlage, FilemanagerFormKey.ALLE_SYSTEMDATEIEARTEN));


		}

	}
}
