/*
 * Runs a search through one of four stored procedures and returns the rows as a DataTable named
 * KundenSuche. GetDaten picks the procedure from two flags in the positional param array, binds
 * required and optional indices, and adds the inherited Sprache last. The fill runs with a longer
 * command timeout and with load notifications suspended. Afterwards, selected columns are made
 * writable so callers can change them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Resources;
using Midetec.eCDal;

namespace Midetec.eCDal
{
	/// <summary>
	/// Summary description for KundenSuche.
	/// </summary>
	public class KundenSuche : Dal
	{
		public KundenSuche()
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
 				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                // The procedure follows from two flags. param[10] equal to "1" selects an Erstellt
                // variant and anything else an Offen variant; param[22] equal to "True" adds
                // Erweitert. For example, param[10]="0" and param[22]="True" reach the final else,
                // Sel_KundenSucheOffenErweitert. Both comparisons are exact and case-sensitive, so
                // "true" counts as not extended. A null param[22] throws NullReferenceException.
                if ((param[10]=="1") && (param[22].ToString()!="True")) DataAdapter.SelectCommand.CommandText = "Sel_KundenSucheErstellt";
                else if ((param[10]=="1") && (param[22].ToString()=="True")) DataAdapter.SelectCommand.CommandText = "Sel_KundenSucheErstelltErweitert";
                else if ((param[10]!="1") && (param[22].ToString()!="True")) DataAdapter.SelectCommand.CommandText = "Sel_KundenSucheOffen";
                else DataAdapter.SelectCommand.CommandText = "Sel_KundenSucheOffenErweitert";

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
				// @Filter_Eingeteilt receives the same param[10] value that chose the procedure.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Eingeteilt", param[10]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Land", param[11]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Bundesland", param[12]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_PlzVon", param[13]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_PlzBis", param[14]);
                // 2011-08-23 FK_Berater Kontrollstelle
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kontrollstelle", param[15]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Hauptbetreuer", param[16]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Verantwortlichkeit", param[17]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Bezirk", param[21]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@ErweiterterFilterAnwenden", (param[22].ToString()=="True"?1:0));
				// Convert.ToDateTime parses with the current culture, so text it cannot read
				// throws FormatException. These dates are converted even when the extended filter
				// is off.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@ErweiterterFilterZeitraumVon",Convert.ToDateTime( param[23]));
				DataAdapter.SelectCommand.Parameters.AddWithValue("@ErweiterterFilterZeitraumBis", Convert.ToDateTime(param[24]));
				DataAdapter.SelectCommand.Parameters.AddWithValue("@ErweiterterFilterErfuellungsGradVon", param[25]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@ErweiterterFilterErfuellungsGradBis", param[26]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@ErweiterterFilterGefahrenKlasseVon", param[27]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@ErweiterterFilterGefahrenKlasseBis", param[28]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@ErweiterterFilterAnzahlKontrollenVon", param[29]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@ErweiterterFilterAnzahlKontrollenBis", param[30]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@ErweiterterFilterKontrollor", param[31]);

                // 2012-12-04 Suchen in der Bundesländern aller Betriebsstätten
                DataAdapter.SelectCommand.Parameters.AddWithValue("@BLSuche", param[32]);

                // param[32] is the last required element, so the array needs at least 33 entries.
                // Indices 18 to 20, 33 to 35, 38 to 40 and 45 are never read here. Indices from 36
                // on are optional and sent only when present.
                if (param.Length > 36)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Gruppen", param[36]);
                if (param.Length > 37)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Spezialgebiete", param[37]);

                // 2016-03-13 - Neuer Filter - Folgekontrolle nach Client
                if (param.Length > 41)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Client", param[41]);

                // 2016-03-14 - Neuer Filter - Web Kat
                if (param.Length > 42)
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_WebKat", param[42]);

                // 2016-06-01 - New Filter - Produkt
                if (param.Length > 43)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Produkt", param[43]);

                if (param.Length > 44)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Workflow", param[44]);


                if (param.Length > 46)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Ort", param[46]);

                if (param.Length > 47)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Handelsbezeichnung", param[47]);

                if (param.Length > 48)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_PersonBstVon", param[48]);

                if (param.Length > 49)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Betriebsstaetten", param[49]);

                if (param.Length > 50)
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@Filter_Kontrollfrequenz", param[50]);

                // Parameters of a stored procedure are bound by name, so adding @Sprache after the
                // optional ones does not matter.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                // CommandTimeout is in seconds. The value of 100 applies to this search only,
                // because ResetCommandTimeout after the fill restores the default for later
                // commands on the shared adapter.
                DataAdapter.SelectCommand.CommandTimeout = 100;

                // BeginLoadData suspends notifications, index upkeep and constraint checks while
                // FillData loads. EndLoadData turns them back on and can throw ConstraintException
                // if the loaded rows break a constraint.
                dtDaten.BeginLoadData();

				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dtDaten);

                dtDaten.EndLoadData();
				dtDaten.TableName = "KundenSuche";
                DataAdapter.SelectCommand.ResetCommandTimeout();
                // These columns must exist in the result of all four procedures; a missing one
                // makes Columns[...] return null and throw NullReferenceException. Clearing
                // ReadOnly lets callers write to them.
                dtDaten.Columns["JaNein"].ReadOnly = false;
                dtDaten.Columns["Zustand"].ReadOnly = false;
                dtDaten.Columns["ZustandBeschreibung"].ReadOnly = false;

                dtDaten.Columns["checked"].ReadOnly = false;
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
