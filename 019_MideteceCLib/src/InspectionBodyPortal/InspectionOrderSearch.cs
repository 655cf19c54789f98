using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BusinessLayerBase;
using Midetec.Core;

namespace Midetec.eCLib.InspectionBodyPortal
{
	/// <summary>
	/// Abfrageklasse für die Datenquelle InspectionOrderQuick.
	/// </summary>
	public class InspectionOrderSearch : InspectionOrderQuickBase
	{

		/// <summary>
		/// Bezeichnet den Namen dieser Datenquelle.
		/// </summary>
		public const string DataTableInspectionOrderSearch = "KontrollEinteilungWebPA";
		/// <summary>
		/// The workflow key always comes from Workflow, so every action lookup uses the
		/// collective-order workflow.
		/// </summary>
		public Guid PK_Workflow { get { return Workflow.PK_Konzertsammelauftrag_Workflow; } }

		public class MenuAktion
		{
			public String Text { get; set; }
			public Guid PkWfAktion { get; set; }
			public Guid PkWfAktionZuSchritt { get; set; }
			public Guid PkWfStatusZuWfSchritt { get; set; }
			public String Procedure { get; set; }
			public String Key { get; set; }
			public Boolean Disabled { get; set; }
		}

		/// <summary>
		/// A cache of actions per workflow step. It is filled lazily by GetWorkflowAktionen and
		/// lives as long as the instance.
		/// </summary>
		public Dictionary<Guid, List<MenuAktion>> WfAktionen;

		/// <summary>
		/// Für diese Datenquelle werden keine Metadaten aufgebaut.
		/// </summary>
		public override void GetMetaDaten()
		{
		}

		/// <summary>
		/// Die DataTable dieser Datenquelle.
		/// </summary>
		public DataTable DtInspectionOrderSearch
		{
			get { return DsDaten.Tables[DataTableInspectionOrderSearch]; }
		}

		/// <summary>
		/// Daten der aktuellen Tabelle mit passender Anzahl und Reihenfolge von Parametern holen.
		/// </summary>
		/// <param name="parameters">Parameter für den Datenbankzugriff entsprechend verwendbare Parameter.</param>
		/// <param name="procedureName">Name der Datenquelle, Methode verifiziert lediglich analog vorbereitete Parameterliste.</param>
		public void GetDaten(IDataAccessLayerBase.ProzedurParameter[] parameters, string procedureName)
		{
			System.Diagnostics.Debug.Assert(procedureName == DataTableInspectionOrderSearch, "Richtige Prozedur?");

			// The procedure name must match DataTableInspectionOrderSearch, because the parameters
			// are built for that procedure. This is checked only in debug builds.
			IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObjectPA(procedureName);

            addDsTable(dao.GetDaten(parameters));
		}

        /// <summary>
        /// Löschen von Aufträgen. Setzt nur ein Delete auf dem DataRow, Update muss extern aufgerufen werden!
        /// </summary>
        /// <param name="pkKzAs">Primärschlüssel des Sammelauftrags, der gelöscht werden soll.</param>
        public void DeleteOrders(IEnumerable<Guid> pkKzAs, bool deleteCompletely = false)
        {
            // Benutze Klasse zum Schreiben nach PD_KonSammelauftrag.
            var dao = new KonZertSammelauftragInfoPortal();
            // Each order is reloaded, deleted and written on its own, so a failure partway leaves
            // the earlier orders deleted.
            foreach (Guid id in pkKzAs)
            {
                // Hole die Daten tatsächlich neu (offenbar war eine gelöschte Zeile immer noch im Cache)
                dao.GetDaten(new String[] { id.ToString() });

                DataTable dt = dao.DsDaten.Tables["KonZertSammelauftragInfoPortal"];
                // An order that is already gone is skipped and does not count as an error.
                if (dt.Rows.Count <= 0)
                {
                    // Schon gelöscht ist ok!
                    continue;
                }

                if (deleteCompletely)
                {
                    // DataTable hat einen entsprechenden optionalen Parameter am Delete!
                    dt.Rows[0]["DeleteCompletely"] = true;
                    // The flag is accepted before Delete, so the deleted row carries it as its
                    // original value for the delete procedure.
                    dt.Rows[0].AcceptChanges();
                }

                dt.Rows[0].Delete();
                dao.Update();
            }
        }

	    public List<MenuAktion> GetWorkflowAktionen(Guid PK_WfSchritt)
		{
            if (WfAktionen == null)
                WfAktionen = new Dictionary<Guid, List<MenuAktion>>();


		    if (!WfAktionen.ContainsKey(PK_WfSchritt))
	        {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(BusinessLayerBase.BusinessBaseObject.DALName.WebEcert, "WfAktionZuStritt");
                DataTable dt = dao.GetDatenSuche(new String[]{
					    PK_WfSchritt.ToString(),
					    PK_Workflow.ToString(),
					    null,
					    BoolEx.ToBitStr(true)
				    });


                List<MenuAktion> aktionen = new List<MenuAktion>();
                foreach (DataRow dr in dt.Rows)
                {
                    aktionen.Add(new MenuAktion
                    {
                        PkWfAktion = ConvertEx.GuidFromValue(dr["FK_WfAktion"]),
                        PkWfAktionZuSchritt = ConvertEx.GuidFromValue(dr["PK_WfAktionZuWfSchritt"]),
                        Text = ConvertEx.ToString(dr["Bezeichnung"]),
                        Procedure = ConvertEx.ToString(dr["Procedure"]),
                        Key = ConvertEx.ToString(dr["Name"]),
                    });
                }

                // The step is added to the cache before its status keys are filled in. The list
                // objects are shared, so the later assignments still reach the cache.
                WfAktionen.Add(PK_WfSchritt, aktionen);

                dao = getDataAccessObject(BusinessLayerBase.BusinessBaseObject.DALName.WebEcert, "WfStatusZuWfSchritt");
                DataTable dt2 = dao.GetDatenSuche(new string[]{
                    PK_WfSchritt.ToString()});

                if (dt2.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt2.Rows)
                    {
                        Guid aktionZuSchritt = ConvertEx.GuidFromValue(dr["PK_WfAktionZuWfSchritt"]);
                        Guid statusZuSchritt = ConvertEx.GuidFromValue(dr["PK_WfStatusZuWfSchritt"]);
                        if (aktionZuSchritt != Guid.Empty)
                        {
                            // Several actions may share one action-to-step key, and each of them
                            // gets the status key.
                            List<MenuAktion> zuAktion = aktionen.FindAll(aktion => aktion.PkWfAktionZuSchritt == aktionZuSchritt);
                            foreach (var aktion in zuAktion)
                            {
                                aktion.PkWfStatusZuWfSchritt = statusZuSchritt;
                            }
                        }
                    }
                }
	        }

            // The key is always present here, because a missing step was added just above.
            KeyValuePair<Guid, List<MenuAktion>> pair = WfAktionen.FirstOrDefault(x => x.Key == PK_WfSchritt);
		    List<MenuAktion> value = pair.Value;
		    return value;
		}

		/// <summary>
		/// Spezieller Zugriff auf KontrollEinteilung-Daten - hier, um bestimmte DataRows auch nach Work-Flow-Transitionen auf dem Client anzuzeigen - auch als CoOp HB1-Results-View.
		/// </summary>
		/// <param name="exactlyThisKzas"></param>
		/// <param name="exactlyThisKzsas"></param>
		/// <returns>Result-Table</returns>
		public DataTable GetDatenExactlyThis(string exactlyThisKzas, string exactlyThisKzsas)
		{
			IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObjectPA(DataTableInspectionOrderSearch);

			// Only the rows of the given orders are loaded, so they can still be shown after a
			// workflow transition has moved them.
			return addDsTable(dao.GetDaten(new IDataAccessLayerBase.ProzedurParameter[] {
				new IDataAccessLayerBase.ProzedurParameter("@ShowExactlyThisKzas", exactlyThisKzas),
				new IDataAccessLayerBase.ProzedurParameter("@ShowExactlyThisKzsas", exactlyThisKzsas)
			}));
		}
	}
}
