/*
 * Serves licence-fee turnover declarations. It loads lookup tables into a metadata DataSet, fills
 * the declaration table in DsDaten from filter parameters, and runs checks, status actions and
 * invoice creation through named data access objects and stored procedures. The metadata DataSet
 * is held in a static field, so every instance shares it. The properties and the methods that use
 * DtUmsatzDeklarationLizenzGebuehren read DsDaten tables that only exist after GetDaten or
 * loadSaisonenUndPeriodenHilfsDaten has run; Rows.Find also needs the loaded table to have a
 * primary key. Batch writes run inside BeginnTran/CommitTran, and any failure calls RollBackTran
 * and rethrows.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Midetec.eCDal;
using System.Diagnostics;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.UmsatzDeklarationLizenzen;
using System.Windows.Forms;
using System.Data.OleDb;
using Midetec.Core;
using System.Linq;

namespace Midetec.eCLib
{
    public class Lizenzgebuehren : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static backing store for _DsMeta, so a GetMetaDaten call on one instance replaces the
        /// metadata seen by all instances of this class.
        /// </summary>
        private static DataSet _dsMeta  = null;
		/// <summary>
		/// Used as the table name in DsDaten and as the data access object name for loading and
		/// updating declarations.
		/// </summary>
		public const string UMSATZDEKLARATIONLIZENZGEBUEHREN = "UmsatzDeklarationLizenzGebuehren";

		protected override DataSet _DsMeta
		{
			get
			{
				return _dsMeta;
			}
			set
			{
				_dsMeta = value;
			}
		}
		/// <summary>
		/// Builds a new metadata set: seasons, the full status list, the hilStartAktion subset,
		/// declaration types, and two product group lists that each get a no-selection row.
		/// </summary>
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;

            ds.Tables.Add(GetKonZertSaison("Saison", true));
            ds.Tables.Add(GetHilfsDaten("UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus", true, eCDataLib.StDeletedRow.Show));

            // Hilfstable mit jenen Bearbeitsstati die als Start verwendet werden dürfen
            DataTable dt = ds.Tables["hilUmsatzDeklarationLizenzGebuehrenBearbeitungsStatus"].Clone();
            // The clone copies only the schema, so dt starts empty; renaming it lets it sit in the
            // same DataSet as its source, and hilStartAktion reads it by this name.
            dt.TableName = "hilStartAktion";
            foreach (DataRow row in ds.Tables["hilUmsatzDeklarationLizenzGebuehrenBearbeitungsStatus"].Rows)
            {
                int pk_st = (int)row["PK_ST"];
                // Only the listed status keys are copied, by ItemArray, into hilStartAktion; every
                // other value falls to default and is left out. A PK_ST that is DBNull or not an
                // int makes the cast throw.
                switch (pk_st)
                {
                    case 0:
                    case 3025761:   // new
                    case 3025762:   // Changed
                    case 3025763:   // Reset
                    case 3025764:   // Reopen
                    case 3049107:   // produkt Umsatz Changed
                    case 3051599:   // produkt Umsatz Changed
                    case 3053364:   // produkt Umsatz ReOpen
                        dt.Rows.Add(row.ItemArray);
                        break;
                    default:
                        break;
                }
            }
            // Runs after the loop, which reads Rows rather than the view, so hilStartAktion is
            // unaffected; the two statuses stay in the table and are hidden only in its default
            // view.
            ds.Tables["hilUmsatzDeklarationLizenzGebuehrenBearbeitungsStatus"].DefaultView.RowFilter = "PK_St not in(3028306,3028307)";
            ds.Tables.Add(dt);
            ds.Tables.Add(GetHilfsDatenLeer("UmsatzdeklarationTyp", eCDataLib.StDeletedRow.Show));
            // The product groups are read once and split into two filtered tables.
            IDataAccessLayerBase.IDataAccessObject daoProduktGruppen = getDataAccessObject("GruppenLicenceFee");
            var dtProduktGruppen = daoProduktGruppen.GetDaten();
            // ToTable keeps the source table's name, so the name has to be set before the filtered
            // copy is made and added.
            dtProduktGruppen.TableName = "hilGruppenLicenceFeeLevel1";
            dtProduktGruppen.DefaultView.RowFilter = "LicenceFeeFilterLevel1 = true";
            ds.Tables.Add(dtProduktGruppen.DefaultView.ToTable());
            // The no-selection row uses 0, the same value GetDaten passes on as "0" for the group
            // level parameters.
            InsertRowForNothingSelected(ds.Tables["hilGruppenLicenceFeeLevel1"], 0);
            // Level 2 is filtered from a full copy of the loaded groups, not from the level-1
            // result, so a group flagged for both levels shows up in both lists.
            dtProduktGruppen = dtProduktGruppen.Copy();
            dtProduktGruppen.TableName = "hilGruppenLicenceFeeLevel2";
            dtProduktGruppen.DefaultView.RowFilter = "LicenceFeeFilterLevel2 = true";
            ds.Tables.Add(dtProduktGruppen.DefaultView.ToTable());
            InsertRowForNothingSelected(ds.Tables["hilGruppenLicenceFeeLevel2"], 0);
        }

        /// <summary>
        /// These four tables come from loadSaisonenUndPeriodenHilfsDaten; until it runs, the
        /// indexer returns null.
        /// </summary>
        public DataTable NeueSaisonen
		{
			get{return DsDaten.Tables["hilNeueSaisonen"];}
		}

		public DataTable NeuePerioden
		{
			get{return DsDaten.Tables["hilNeuePerioden"];}
		}

		public DataTable Saisonen
		{
			get{return DsDaten.Tables["hilSaisonen"];}
		}		

		public DataTable Perioden
		{
			get{return DsDaten.Tables["hilPerioden"];}
		}

        /// <summary>
        /// Start status subset built in GetMetaDaten.
        /// </summary>
        public DataTable hilStartAktion
        {
            get { return DsMetaDaten.Tables["hilStartAktion"];}
        }
        public DataTable DtUmsatzDeklarationLizenzGebuehren
        {
            get { return DsDaten.Tables[UMSATZDEKLARATIONLIZENZGEBUEHREN]; }
        }
        
        /// <summary>
        /// Shows the periods of season pk plus rows whose FK_Saison is the empty Guid. Returns true
        /// only when the filter actually changed, so calling twice with the same pk gives true,
        /// then false; it also returns false when Perioden is not loaded.
        /// </summary>
        public bool setPeriodenFilter(object pk)
		{
			string filter = string.Format("FK_Saison='{0}' or FK_Saison = '{1}'", pk, Guid.Empty);
			DataTable dt = this.Perioden;
			
			if(dt != null)
			{
				if( dt.DefaultView.RowFilter != filter )
				{
					dt.DefaultView.RowFilter = filter;

					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Passes the caller's raw parameters unchanged to the declaration table load.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
            this.addDsTable(UMSATZDEKLARATIONLIZENZGEBUEHREN, param);
        }
        /// <summary>
        /// Turns typed filters into twelve positional strings. Unset values become null: empty
        /// Guids, null or MinValue dates, status, period or type of 0 or less, and mail flags
        /// without a value. Example: status 0 gives null and status 5 gives "5"; mailSent false
        /// gives "0". The two group levels are always sent as text, so 0 goes through as "0".
        /// </summary>
        public void GetDaten(Guid pk_UmsatzDeklarationLizenzGebuehren,Guid fk_Saison, DateTime? datumVon, DateTime? datumBis, 
            string person, int status, int fk_Periode,bool? mailSent, bool? mailDownLoaded, int fk_UmsatzdeklarationTyp, int FK_GruppeLicenceFeeLevel1, int FK_GruppeLicenceFeeLevel2)
        {
            string strTable = UMSATZDEKLARATIONLIZENZGEBUEHREN;
            string[] strPara = new string[12];
            strPara[0] = pk_UmsatzDeklarationLizenzGebuehren == Guid.Empty ? null : pk_UmsatzDeklarationLizenzGebuehren.ToString();
            strPara[1] = fk_Saison == Guid.Empty ? null : fk_Saison.ToString();
            // Coalescing to MinValue first makes both null and MinValue map to null before .Value
            // is read; the date text follows the current culture.
            strPara[2] = (datumVon ?? DateTime.MinValue) == DateTime.MinValue ? null : datumVon.Value.ToString();
            strPara[3] = (datumBis ?? DateTime.MinValue) == DateTime.MinValue ? null : datumBis.Value.ToString();
            strPara[4] = person;
            strPara[5] = status > 0 ? status.ToString() : null;
            strPara[6] = fk_Periode > 0 ? fk_Periode.ToString() : null;
            strPara[7] = !mailSent.HasValue ? null : (mailSent.Value ? "1" : "0");
            strPara[8] = !mailDownLoaded.HasValue ? null : mailDownLoaded.Value ? "1" : "0";
            strPara[9] = fk_UmsatzdeklarationTyp > 0 ? fk_UmsatzdeklarationTyp.ToString() : null;
            strPara[10] = FK_GruppeLicenceFeeLevel1.ToString();
            strPara[11] = FK_GruppeLicenceFeeLevel2.ToString();
            addDsTable(strTable, strPara);
        }
		/// <summary>
		/// Writes every pending change of the declaration table in one transaction; on any
		/// exception it rolls back and rethrows with the original stack.
		/// </summary>
		public void Update()
		{
			try
			{
				BeginnTran();
                getDataAccessObject(UMSATZDEKLARATIONLIZENZGEBUEHREN, true).Update(DsDaten.Tables[UMSATZDEKLARATIONLIZENZGEBUEHREN]);
				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}

        /// <summary>
        /// Calls the procedure that creates the declaration list for a season and period. new
        /// Guid(User) throws a FormatException when User is not a Guid string.
        /// </summary>
        public void umsatDeklarationsListeerstelllen(Guid fk_Saison, int fk_Periode, bool produktUmsatz)
        {
            IDataAccessLayerBase.ProzedurParameterCollection parameters = new IDataAccessLayerBase.ProzedurParameterCollection();
            parameters.Add("@FK_Saison", fk_Saison);
            parameters.Add("pk_Person", null);
            parameters.Add("@FK_Periode", fk_Periode);
            parameters.Add("@ProduktUmsatz", produktUmsatz);
            parameters.Add("@FK_User", new Guid(User));
            ExecuteProcedurNonQuery("eCert_UmsatzDeklarationStartNeueSaison@Ins", parameters);
        }

        /// <summary>
        /// Loads four lookup tables. para[0] is false for the hilNeue tables and true for
        /// hilSaisonen and hilPerioden; para[1] passes AlleSaisonen to all four calls.
        /// </summary>
        public void loadSaisonenUndPeriodenHilfsDaten(bool AlleSaisonen)
		{
			string[] para = new string[2];

			para[0] = false.ToString();
            para[1] = AlleSaisonen.ToString();
			addDsTable("UmsatzDeklarationSaison","hilNeueSaisonen",true,para);
			addDsTable("UmsatzdeklarationPerioden", "hilNeuePerioden", true, para);


			para[0] = true.ToString();
			addDsTable("UmsatzDeklarationSaison","hilSaisonen",true,para);
			DataTable dtPeriode = addDsTable("UmsatzdeklarationPerioden", "hilPerioden", true, para);
			// The empty period row is added only when the setting is "1", and "1" is also the
			// default when the setting is missing.
			if(LoadEinstellung("Umsatzdeklaration.EmptyPeriod", "1") == "1") InsertRowForNothingSelected(dtPeriode);
			// Accepts the inserted row so it counts as unchanged and is not written back as a new
			// period.
			dtPeriode.AcceptChanges();
		}

        /// <summary>
        /// Returns the rows the data object reports for this declaration, its currency and the part
        /// invoice flag ("1" or "0"). The table is not disposed here, so the caller owns it.
        /// </summary>
        public DataTable checkUmsatzdeklarationVerrechnung(DataRow dr, bool teilRechnung)
        {
            DataTable dtTmp = getDataAccessObject("UmsatzDeklrarationsArtikelNotValid").GetDaten(new string[] {
                dr["PK_UmsatzDeklarationLizenzGebuehren"].ToString()
                , dr["VerrechnungsWaehrung"].ToString()
                ,teilRechnung?"1":"0"
            }
            );
            return dtTmp;
        }


        /// <summary>
        /// True when at least one linked invoice is a part invoice that has no number and is not
        /// charged; the table is disposed once the count is taken.
        /// </summary>
        public bool checkUmsatzDeklarationTeilrechnungen(DataRow drUmsatz)
        {
            using (DataTable dtTeilRechnungen = getDataAccessObject("UmsatzDeklarationZuRechnung").GetDaten(new string[] {
                                                                drUmsatz["FK_Umsatzdeklaration"].ToString()
                                                                })
                )
            {
                return dtTeilRechnungen.Select("Teilrechnung = 1 and Nummer is null and verrechnet = 0").Length > 0;
            }
        }



        /// <summary>
        /// True when no row for the given keys has a nonzero SchlussRe. Keys not found are skipped,
        /// and an empty list returns true. Example: values 0 and 12.5 return false at the second
        /// key. A DBNull SchlussRe makes Convert.ToDecimal throw.
        /// </summary>
        public bool checkUmsatzdeklarationAmount(List<Guid> pks)
        {
            for (int i = 0; i < pks.Count; i++)
            {
                DataRow dr = DtUmsatzDeklarationLizenzGebuehren.Rows.Find(pks[i]);
                if (dr != null)
                {
                    decimal SchlussRe = Convert.ToDecimal(dr["SchlussRe"]);
                    if (SchlussRe != decimal.Zero)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Result of produktUmsatzCheckCanApprove, in the order its checks are made.
        /// </summary>
        public enum CanApproveEnum { 
            OK,
            NotAllOthersClosed,
            NotAllInvoicesFinished,
            NotAllFormerDeclarationsFinished
        };
        /// <summary>
        /// Sends all keys joined by "|" as one parameter, then tests the returned rows in order,
        /// and the first match wins. An empty result or no canApprove = 0 row gives OK. The third
        /// test looks at allBeforeApproved and allInvoicesFinished without the canApprove
        /// condition. Rows that block approval but match none of the tests fall back to
        /// NotAllOthersClosed.
        /// </summary>
        public CanApproveEnum produktUmsatzCheckCanApprove(List<Guid> pk_UlgArr )
        {
            using (DataTable dtNotClosedOne = getDataAccessObject("ProduktUmsatzCheckCanApprove").GetDaten(new string[] 
            {
                        string.Join<Guid>("|",  pk_UlgArr.ToArray()) 
                    })
            )
            {
                if (dtNotClosedOne.Select("canApprove = 0").Length == 0)
                    return CanApproveEnum.OK;
                if (dtNotClosedOne.Select("canApprove = 0 and allOthersClosed = 0").Length > 0)
                    return CanApproveEnum.NotAllOthersClosed;
                if (dtNotClosedOne.Select("canApprove = 0 and allInvoicesFinished = 0").Length > 0)
                    return CanApproveEnum.NotAllInvoicesFinished;
                if (dtNotClosedOne.Select("allBeforeApproved = 0 and allInvoicesFinished = 0").Length > 0)
                    return CanApproveEnum.NotAllFormerDeclarationsFinished;
                return CanApproveEnum.NotAllOthersClosed;
            }
        }

        /// <summary>
        /// Recalculates, one at a time, the declarations that the data object lists for the given
        /// keys.
        /// </summary>
        public void ProduktUmsatzDeklarationRecalcDeclarations(List<Guid> pk_UlgArr)
        {
            using (DataTable dtNextReCalc = getDataAccessObject("GetNextProduktUmsatzReCalc").GetDaten(new string[] 
            {
                        string.Join<Guid>("|",  pk_UlgArr.ToArray()) 
                    })
            )
            {
                // An empty filter selects all rows, ordered ascending by Sort, so declarations are
                // processed in the order the server assigns.
                var ra = dtNextReCalc.Select("", "Sort");
                Exception fehler = null;
                for (int i = 0; i < ra.Length; i++)
                {
                    // Each declaration is loaded, recalculated and saved on its own. An exception
                    // skips only that declaration, and the loop goes on with the next one; the
                    // first such exception is thrown once all have been tried.
                    try
                    {
                        var fk_UmsatzDeklaration = ConvertEx.GuidFromValue(ra[i]["FK_UmsatzDeklaration"]);                        
                        var dek = new ProduktUmsatzDeklaration();
                        dek.GetDaten(fk_UmsatzDeklaration, UmsatzdeklarationEdit.AllowEdit, false, false, false);
                        dek.calcValues(UmsatzdeklarationEdit.AllowEdit, false, false, true, false);
                        dek.Update();
                    }
                    catch (Exception ex)
                    {
                        if (fehler == null) fehler = ex;
                    }

                }
                // Thrown only after every declaration has been tried.
                if (fehler != null) throw fehler;

            }

        }

        /// <summary>
        /// Marks each requested row modified and then hands the whole table to the
        /// UmsatzdeklarationSetVerrWaehrung data object inside a transaction. A key that is not in
        /// the table makes Find return null and SetModified throw. Any other pending changes in the
        /// table go through the same data object. A null list skips everything and is returned as
        /// is.
        /// </summary>
        public List<Guid> setVerrWaehrungBuchkurs(List<Guid> pks)
        {
            if(pks != null)
            {
                DataTable dt = DtUmsatzDeklarationLizenzGebuehren;
                

                for (int i = 0; i < pks.Count;i++)
                {
                    DataRow dr = dt.Rows.Find(pks[i]);
                    // dass ich das AcceptChanges auslöse
                    dr.SetModified();
                }
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("UmsatzdeklarationSetVerrWaehrung", true);
                // BeginnTran sits outside the try, so a failure in it propagates without a
                // RollBackTran call.
                BeginnTran();
                try
                {
                    dao.Update(dt);
                    CommitTran();
                }
                catch
                {
                    RollBackTran();
                    throw;
                }
            }
            return pks;
        }
        /// <summary>
        /// Result of checkCanResetStatus, in the order its checks are made.
        /// </summary>
        public enum CanResetEnum {
            OK,
            CannotBeResetFromApprovedWithTreshold,
            NextOnesApproved,
            NextOnesCharged
        }
        /// <summary>
        /// First checks each given row locally: a last declaration with a threshold and status
        /// 3025767 that has any linked invoice with Storno = 0 blocks the reset at once, at the
        /// cost of one data access call per such row. Otherwise the server check decides: no
        /// canResetStatus = 0 row gives OK, then approved follow-ups, then charged ones, and any
        /// remaining case gives OK. A missing key or a DBNull flag makes the casts throw.
        /// </summary>
        public CanResetEnum checkCanResetStatus(List<Guid> pk_UlgArr)
        {
            DataTable dt = DtUmsatzDeklarationLizenzGebuehren;
                for (int i = 0; i < pk_UlgArr.Count; i++)
                {
                    DataRow dr = dt.Rows.Find(pk_UlgArr[i]);                
                    if ((bool)dr["isLastOne"] 
                        && (bool)dr["hasThresHold"]
                        && (int)dr["FK_UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus"] == 3025767 // approved
                        )
                    {
                            using (var dtTeilRechnungen = getDataAccessObject("UmsatzDeklarationZuRechnung").GetDaten(new string[] {
                                                                dr["FK_Umsatzdeklaration"].ToString()
                                                                })
                                    )
                            {
                                if (dtTeilRechnungen.Select("Storno = 0").Length > 0)
                                {                                    
                                    return CanResetEnum.CannotBeResetFromApprovedWithTreshold;
                                }
                            }
                    }
                }

                using (DataTable dtNextApproved = getDataAccessObject("CheckProduktUmsatzResetStatus").GetDaten(new string[] 
                {
                            string.Join<Guid>("|",  pk_UlgArr.ToArray()) 
                        })
                )
                {
                    if (dtNextApproved.Select("canResetStatus = 0").Length == 0)
                        return CanResetEnum.OK;
                    if (dtNextApproved.Select("isNextOneApproved = 1").Length > 0)
                        return CanResetEnum.NextOnesApproved;
                    if (dtNextApproved.Select("isNextOneCharged = 1").Length > 0)
                        return CanResetEnum.NextOnesCharged;
                    return CanResetEnum.OK;
                }
        }
        /// <summary>
        /// Applies a status action to one declaration; the status is sent as its int value, and the
        /// time stamp is local time.
        /// </summary>
        public void doAktion(Guid PK_UmsatzDeklarationLizenzGebuehren,UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus status,bool includeOthers)
        {
            IDataAccessLayerBase.ProzedurParameterCollection parameters = new IDataAccessLayerBase.ProzedurParameterCollection();
            parameters.Add("@PK_UmsatzDeklarationLizenzGebuehren", PK_UmsatzDeklarationLizenzGebuehren);
            parameters.Add("@FK_UmsatzDeklarationLizenzGebuehrenBearbeitungsStatus", (int)status);
            parameters.Add("IncludeLaterDeclarations", includeOthers);
            parameters.Add("@TimeStamp", DateTime.Now);
            parameters.Add("@FK_User", new Guid(User));
            ExecuteProcedurNonQuery("eCert_UmsatzDeklarationLizenzGebuehrenDoAktion@Aktion", parameters);
        }

        /// <summary>
        /// Passes each requested row through BeginEdit/EndEdit, then hands the whole table to the
        /// SetUmsatzdeklarationLaender data object in a transaction. A missing key throws at
        /// BeginEdit, and a null list is returned unchanged.
        /// </summary>
        public List<Guid> setLaenderJeProdukt(List<Guid> pks)
        {
            if (pks != null)
            {
                DataTable dt = DtUmsatzDeklarationLizenzGebuehren;


                for (int i = 0; i < pks.Count; i++)
                {
                    DataRow dr = dt.Rows.Find(pks[i]);
                    // dass ich das AcceptChanges auslöse
                    dr.BeginEdit();
                    dr.EndEdit();
                }

                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("SetUmsatzdeklarationLaender", true);
                BeginnTran();
                try
                {
                    dao.Update(dt);
                    CommitTran();
                }
                catch
                {
                    RollBackTran();
                    throw;
                }
            }
            return pks;
        }

        public enum CanReOpenEnum {
            OK,
            LastOneIsApproved,
            LastOneIsCharged,
            NextOnesApproved,
            NextOnesCharged,
            LastOneHasThreshold
        }
        /// <summary>
        /// Tests the rows returned for the "|"-joined keys in a fixed order, and the first match
        /// wins; no canReOpen = 0 row gives OK. The type 3065018 test returns LastOneIsCharged
        /// without the isLastOne condition. If no test matches, Debug.Fail stops only debug builds,
        /// and release builds return LastOneIsApproved.
        /// </summary>
        public CanReOpenEnum checkProduktUmsatzReOpen(List<Guid> pk_UlgArr)
        {
            using (DataTable dt = getDataAccessObject("checkProduktUmsatzReOpen").GetDaten(new string[] 
            {
                        string.Join<Guid>("|",  pk_UlgArr.ToArray()) 
                    })
            )
            {
                if (dt.Select("canReOpen = 0").Length == 0)
                    return CanReOpenEnum.OK;
                if (dt.Select("isLastOne = 1 and hasInvoice = 1 and lastOneHasThreshold = 1").Length > 0)
                    return CanReOpenEnum.LastOneHasThreshold;
                if (dt.Select("isLastOne = 0 and isLastOneApproved = 1 and lastOneHasThreshold = 1").Length > 0)
                    return CanReOpenEnum.LastOneIsApproved;
                if (dt.Select("isLastOne = 1 and isLastOneCharged = 1").Length > 0)
                    return CanReOpenEnum.LastOneIsCharged;

                if (dt.Select("FK_UmsatzdeklarationTyp = 3065018 and isLastOneCharged = 1").Length > 0) // produktUmsatz isCharged
                    return CanReOpenEnum.LastOneIsCharged;

                if (dt.Select("isLastOne = 0 and isNextOneCharged = 1").Length > 0)
                    return CanReOpenEnum.NextOnesCharged;                
                if (dt.Select("isLastOne = 0 and isNextOneApproved = 1").Length > 0)
                    return CanReOpenEnum.NextOnesApproved;
                Debug.Fail("bitte noch einmal prüfen");
                return CanReOpenEnum.LastOneIsApproved;
            }
        }

        /// <summary>
        /// Runs the delete procedure for one declaration row.
        /// </summary>
        public void DelPerson(Guid PK_UmsatzDeklarationLizenzGebuehren)
        {
            IDataAccessLayerBase.ProzedurParameterCollection parameters = new IDataAccessLayerBase.ProzedurParameterCollection();
            parameters.Add("@PK_UmsatzDeklarationLizenzGebuehren", PK_UmsatzDeklarationLizenzGebuehren);
            parameters.Add("@FK_User", new Guid(User));
            this.ExecuteProcedurNonQuery("eCert_UmsatzDeklarationLizenzGebuehren@Del", parameters);
        }


        /// <summary>
        /// Runs through GetDaten, and the returned table is discarded.
        /// </summary>
        public void CleanupUmsatzdeklarationZuRechnung(Guid pk_Rechnung, Guid pk_UmsatzDeklaration)
        {
            this.getDataAccessObject("CleanupUmsatzdeklarationZuRechnung").GetDaten(new string[] {
                pk_Rechnung.ToString(),
                pk_UmsatzDeklaration.ToString()
            });
        }


        /// <summary>
        /// When the loaded declaration table holds a row for this declaration, the first one
        /// supplies person, booking rate and currency to the part invoice procedure. Otherwise only
        /// the declaration, invoice and user go to the ZuRechnung procedure.
        /// </summary>
        public void umsatzDeklarationFixRechnung(Guid pk_re, Guid pk_UmsatzDek)
        {
            var ra = DtUmsatzDeklarationLizenzGebuehren.Select(
                                                        string.Format("FK_UmsatzDeklaration = '{0}'", pk_UmsatzDek)
                                                    );
            IDataAccessLayerBase.ProzedurParameterCollection parameters = new IDataAccessLayerBase.ProzedurParameterCollection();
            if (ra.Length > 0)
            {
                parameters.Add("@FK_UmsatzDeklaration", pk_UmsatzDek.ToString());
                parameters.Add("@FK_Rechnung", pk_re.ToString());
                parameters.Add("@FK_Person", ra[0]["FK_Person"]);
                parameters.Add("@VerrBuchkurs", ra[0]["VerrechnungsBuchKurs"]);
                parameters.Add("@VerrWaehrung", ra[0]["VerrechnungsWaehrung"]);
                parameters.Add("@FK_User", Midetec.eCLib.User.PK_Person);
                this.ExecuteProcedur("eCert_UmsatzDeklarationTeilRe@Upd", parameters);
            }
            else
            {
                parameters.Add("@FK_UmsatzDeklaration", pk_UmsatzDek.ToString());
                parameters.Add("@FK_Rechnung", pk_re.ToString());
                parameters.Add("@FK_User", Midetec.eCLib.User.PK_Person);
                this.ExecuteProcedur("eCert_UmsatzDeklarationZuRechnung@Upd", parameters);
            }            
        }


        /// <summary>
        /// Creates the final invoice: the key is generated here, the fields come from the invoice
        /// template row, and the procedure depends on isProduktUmsatzDeklaration. Returns the new
        /// key.
        /// </summary>
        public Guid umsatzDeklarationRechnungErstellen(DataRow drReVorlage, DataRow drUmsatz)
        {
            IDataAccessLayerBase.ProzedurParameterCollection parameters = new IDataAccessLayerBase.ProzedurParameterCollection();
            Guid pk_re = Guid.NewGuid();
            parameters.Add("@PK_Rechnung", pk_re.ToString());
            parameters.Add("@FK_UmsatzDeklaration", Convert.ToString(drUmsatz["FK_Umsatzdeklaration"]));
            parameters.Add("@FK_VorlageRechnung", drReVorlage["PK_VorlageRechnung"]);
            parameters.Add("@Waehrung", drReVorlage["Waehrung"]);
            parameters.Add("@Bearbeiter", Midetec.eCLib.User.Nachname + " " + Midetec.eCLib.User.Vorname);
            parameters.Add("@FK_NrKreis", drReVorlage["FK_NrKreis"]);
            parameters.Add("@ReMinBetrag", drReVorlage["ReMinBetrag"]);
            parameters.Add("@ReMaxBetrag", drReVorlage["ReMaxBetrag"]);
            parameters.Add("@ReText1", drReVorlage["ReText1"]);
            parameters.Add("@ReText2", drReVorlage["ReText2"]);
            parameters.Add("@ArtikelPosGruppierung", drReVorlage["ArtikelPosGruppierung"]);
            parameters.Add("@GrosskundenRabattAbBetrag", drReVorlage["GrosskundenRabattAbBetrag"]);
            parameters.Add("@GrosskundenRabattWert", drReVorlage["GrosskundenRabattWert"]);
            
            parameters.Add("@FK_TextTemplate", drReVorlage["FK_TextTemplate"]);
            object boelegDatum = drReVorlage["BelegDatum"];
            // The setting must equal "true" exactly and is case-sensitive. Example: when it is
            // "true" and WaehrungDatum is DBNull, the template BelegDatum is still used.
            if ("true".Equals(LoadEinstellung("RechnungsBelegDatumVonUmsatzdeklaration")))
            {
                boelegDatum = drUmsatz["WaehrungDatum"];
                if(boelegDatum == null || boelegDatum == DBNull.Value)
                    boelegDatum = drReVorlage["BelegDatum"];
            }
            parameters.Add("@BelegDatum", boelegDatum);
            parameters.Add("@BuchungsDatum", drReVorlage["BuchungsDatum"]);
            parameters.Add("@FK_ReportVorlage", drReVorlage["FK_ReportVorlage"]);
            parameters.Add("@FK_ReportVarianteVorlage", drReVorlage["FK_ReportVarianteVorlage"]);
            parameters.Add("@FK_Zahlungskondition", drReVorlage["FK_Zahlungskondition"]);
            parameters.Add("@FK_RechnungsArt", drReVorlage["FK_RechnungsArt"]);
            parameters.Add("@FK_User", Midetec.eCLib.User.PK_Person);
            parameters.Add("@FK_Client", Midetec.eCLib.User.FK_Client);

            if ((bool)drUmsatz["isProduktUmsatzDeklaration"])
            {
                ExecuteProcedur("eCert_ProduktUmsatzDeklarationSchlussRe@Upd", parameters);
            }
            else
            {
                ExecuteProcedur("eCert_UmsatzDeklarationSchlussRe@Upd", parameters);
            }

            // Set only after the procedure succeeds, and only on the in-memory row.
            drUmsatz["FK_SchlussRe"] = pk_re;
            return pk_re;
        }


        /// <summary>
        /// Same template parameters as the final invoice; FixedOnlyIsSpecialPayment is added only
        /// for product declarations. Returns the new invoice key.
        /// </summary>
        public Guid umsatzDeklarationTeilRechnungErstellen(DataRow drReVorlage, DataRow drUmsatz,bool onlyFixedValueTeilRe)
        {
            IDataAccessLayerBase.ProzedurParameterCollection parameters = new IDataAccessLayerBase.ProzedurParameterCollection();
            Guid pk_re = Guid.NewGuid();
            parameters.Add("@PK_Rechnung", pk_re.ToString());
            parameters.Add("@FK_UmsatzDeklaration", Convert.ToString(drUmsatz["FK_Umsatzdeklaration"]));
            parameters.Add("@FK_VorlageRechnung", drReVorlage["PK_VorlageRechnung"]);
            parameters.Add("@Waehrung", drReVorlage["Waehrung"]);
            parameters.Add("@Bearbeiter", Midetec.eCLib.User.Nachname + " " + Midetec.eCLib.User.Vorname);
            parameters.Add("@FK_NrKreis", drReVorlage["FK_NrKreis"]);
            parameters.Add("@ReMinBetrag", drReVorlage["ReMinBetrag"]);
            parameters.Add("@ReMaxBetrag", drReVorlage["ReMaxBetrag"]);
            parameters.Add("@ReText1", drReVorlage["ReText1"]);
            parameters.Add("@ReText2", drReVorlage["ReText2"]);
            parameters.Add("@ArtikelPosGruppierung", drReVorlage["ArtikelPosGruppierung"]);
            parameters.Add("@GrosskundenRabattAbBetrag", drReVorlage["GrosskundenRabattAbBetrag"]);
            parameters.Add("@GrosskundenRabattWert", drReVorlage["GrosskundenRabattWert"]);

            parameters.Add("@FK_TextTemplate", drReVorlage["FK_TextTemplate"]);
            object boelegDatum = drReVorlage["BelegDatum"];
            if ("true".Equals(LoadEinstellung("RechnungsBelegDatumVonUmsatzdeklaration")))
            {
                boelegDatum = drUmsatz["WaehrungDatum"];
                if (boelegDatum == null || boelegDatum == DBNull.Value)
                    boelegDatum = drReVorlage["BelegDatum"];
            }
            parameters.Add("@BelegDatum", boelegDatum);
            parameters.Add("@BuchungsDatum", drReVorlage["BuchungsDatum"]);
            parameters.Add("@FK_ReportVorlage", drReVorlage["FK_ReportVorlage"]);
            parameters.Add("@FK_ReportVarianteVorlage", drReVorlage["FK_ReportVarianteVorlage"]);
            parameters.Add("@FK_Zahlungskondition", drReVorlage["FK_Zahlungskondition"]);
            parameters.Add("@FK_RechnungsArt", drReVorlage["FK_RechnungsArt"]);
            parameters.Add("@FK_User", Midetec.eCLib.User.PK_Person);
            parameters.Add("FK_Client", Midetec.eCLib.User.FK_Client);

            if ((bool)drUmsatz["isProduktUmsatzDeklaration"])
            {
                parameters.Add("FixedOnlyIsSpecialPayment", onlyFixedValueTeilRe);
                ExecuteProcedur("eCert_ProduktUmsatzDeklarationTeilRe@Ins", parameters);
            }
            else
            {
                ExecuteProcedur("eCert_UmsatzDeklarationTeilRe@Ins", parameters);
            }
            // Reached only when the procedure did not throw; this updates only the in-memory row.
            drUmsatz["hatTeilRechnungen"] = true;
            return pk_re;
        }



    }
}
