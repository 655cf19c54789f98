/*
 * Builds the parameter list for Sel_KonZertSammelauftragSuche from a positional string array and
 * returns the result as a DataTable named KonZertSammelauftrag. GetDaten maps fixed array indices
 * to named procedure parameters. Indices 0 to 21 and 32 to 34 are always read. Indices 35 to 49
 * are each sent only when the array is long enough, so callers may pass any length from 35 upward.
 * The inherited DataAdapter is reused with its parameters cleared first, and CleanUp runs in the
 * finally block whether the fill succeeds or throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Resources;

namespace Midetec.eCDal
{
	/// <summary>
	/// Summary description for KonZertSammelauftragSuche.
	/// </summary>
	public class KonZertSammelauftragSuche : Dal
	{
		public KonZertSammelauftragSuche()
		{
		}

		#region Methoden
		protected override void InitUpdateCommands()
		{
		}
		
		public override DataTable GetDaten(string[] param)
		{
			DataTable dtDaten = new DataTable();

			try
			{
				// hol den Kunden
				DataAdapter.SelectCommand.Parameters.Clear();
				// The parameters were cleared just above because the adapter is inherited and
				// reused. Without that clear, parameters from an earlier GetDaten call would stay
				// on the command and be sent again.
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;

                DataAdapter.SelectCommand.CommandText = "Sel_KonZertSammelauftragSuche";
				// Indices 0 to 17 and 21 map to the same parameter names that KundenSuche uses for
				// those slots. A null element gives a parameter whose Value is null, which
				// SqlClient does not send, so the procedure's own default applies or the call
				// fails.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Name", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_NummernArt", param[1]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Nummer", param[2]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_KonZertDienstleistung", param[3]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_KontrollArt", param[4]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Schwerpunkt", param[5]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Gruppe", param[6]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Status", param[7]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Sprache", param[8]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_KonZertSaison", param[9]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Eingeteilt", param[10]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Land", param[11]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Bundesland", param[12]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_PlzVon", param[13]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_PlzBis", param[14]);
                // 2011-08-23 FK_Berater Kontrollstelle
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KontrollStelle", param[15]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Hauptbetreuer", param[16]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Verantwortlichkeit", param[17]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kontrollor", param[18]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@ErrorKO", param[19]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Zertifizierer", param[20]);
				// @Sprache comes from the inherited Sprache property rather than from param, so no
				// array index controls it.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Bezirk", param[21]);

                // 2012-12-04 Suchen in der Bundesländern aller Betriebsstätten
                DataAdapter.SelectCommand.Parameters.AddWithValue("@BLSuche", param[32]);

                // 2011-07-06 logisch gelöschte ausblenden
                DataAdapter.SelectCommand.Parameters.AddWithValue("@geloescht", param[33]);

                DataAdapter.SelectCommand.Parameters.AddWithValue("@Ausgecheckt", param[34]);
                 
                // Filter für Folgekontrolleinteilung
                if (param.Length > 35)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_KontrollEinteilungAbfrage", param[35]);

                // 2016-01-15 - New filter functions for users
                if (param.Length > 36)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Gruppen", param[36]);
                // Each optional filter is added only when the array reaches its index. An absent
                // filter is left out of the call entirely. For example, a 40-element array adds
                // indices 35 to 39 and stops before @Filter_OfflineBearbeitet.
                if (param.Length > 37)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Spezialgebiete", param[37]);
                if (param.Length > 38)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Kontrollore", param[38]);
                if (param.Length > 39)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Zertifizierer", param[39]);
                if (param.Length > 40)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_OfflineBearbeitet", param[40]);

                // 2016-03-13 - Neuer Filter - Folgekontrolle nach Client
                if (param.Length > 41)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Client", param[41]);

                // 2016-03-14 - Neuer Filter - Web Kat
                if (param.Length > 42)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_WebKat", param[42]);

                // 2016-06-01 - New Filter - Produkt
                if (param.Length > 43)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Produkt", param[43]);

                // @FK_Workflow and @Filter_Workflow use separate slots, 44 and 45. KundenSuche
                // reads only slot 44.
                if (param.Length > 44)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Workflow", param[44]);
                if (param.Length > 45)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Workflow", param[45]);
                if (param.Length > 46)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Ort", param[46]);

                // 2016-10-21 - New filter functions for users
                if (param.Length > 47)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Handelsbezeichnung", param[47]);
                if (param.Length > 48)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_PersonBstVon", param[48]);
                if (param.Length > 49)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Betriebsstaetten", param[49]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dtDaten);
                // The table is named KonZertSammelauftrag, without the Suche suffix, before SetPK
                // runs on it.
                dtDaten.TableName = "KonZertSammelauftrag";
				SetPK(dtDaten);
			}
			catch(Exception ex)
			{
				throw ex; //hier wird die Exception bis zum DAL-Konsument geworfen.
			}

			finally
			{
				CleanUp(); // cleanup resources
			}
			
			return dtDaten;
		}
		#endregion
    }
}
