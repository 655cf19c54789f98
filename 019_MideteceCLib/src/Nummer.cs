/*
 * Manages a person's identification numbers and works out which number types and clients may still
 * be assigned. GetDaten loads the person's numbers into the table named by TableNameNummer and
 * stamps defaults from the current user and the history source. GetDatenDetail narrows that table
 * to one number, keeps a full copy as NummerAll, and builds lookups with an Allowed flag through
 * setUpNummerArten and setUpMandanten, both of which use getFreieMandantenFuerNummerArt. The
 * detail path reads hilNummerArt and hilMandantSelect from DsMetaDaten, so those must be loaded
 * first. The remaining methods are single lookups or saves through the data layer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Midetec.Core;
using Midetec.eCLib.TypedObjects.DataRows;

namespace Midetec.eCLib
{
    public class Nummer : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        public const string _Nummer = "Nummer";
        public const string _NummerWf = "NummerWF";
        public const string _NummerArtZuMandant = "NummerArtZuMandant";

        static DataSet _dsMeta;

        private IDataAccessLayerBase.IDataAccessObject objNummerAutoWert = null;

        /// <summary>
        /// GetDaten renames the fetched table to this name so DtNummer can find it; it defaults to
        /// "Nummer".
        /// </summary>
        public string TableNameNummer { get; private set; }
     
        /// <summary>
        /// Sent to the data layer as an integer, used as the FK_STChangeType default, and only the
        /// Person source adds a History column.
        /// </summary>
        public NumberHistorySource HistorySource { get; private set; }

        public enum NumberHistorySource
        {
            Kontrollworkflow = 3141346,
            Person = 3141345,
            OnsiteOffline = 3142110,
        }

        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }
        
        public Nummer(NumberHistorySource source = NumberHistorySource.Person , string tablename = "Nummer")
        {
            TableNameNummer = tablename;
            HistorySource = source;
            objNummerAutoWert = getDataAccessObject("NummerAutowert");
        }

        public DataTable DtNummerArtZuMandant { get => DsDaten.Tables[_NummerArtZuMandant]; }
        public DataTable DtNummer { get => DsDaten.Tables[this.TableNameNummer]; }

        public DataTable DtNummerAll { get => DsDaten.Tables["NummerAll"]; }

        public DataTable HilNummerArt { get => DsMetaDaten.Tables["hilNummerArt"]; }

        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
           
            DataSet ds = DsMeta;
            // The number type lookup is requested with the parameter "1".
            ds.Tables.Add(getDataAccessObject("NummerArt").GetDaten(new[] { "1" }, "hilNummerArt"));
            var tmpDtMandantSelect = GetMandanten("MandantSelect");
            // Adds a row keyed -1 when none exists, so a nothing-selected entry is present;
            // setUpMandanten treats client -1 as allowed whenever it checks a type.
            if (tmpDtMandantSelect.Rows.Find(-1) == null)
                InsertRowForNothingSelected(tmpDtMandantSelect);
            
            DsMeta.Tables.Add(tmpDtMandantSelect);
            DataTable temp = getDataAccessObject("Client").GetDaten(new string[0], "hilClient");
            ds.Tables.Add(temp);
            // The row can be added after the table joins ds, because ds holds that same table
            // object.
            if (temp.Rows.Find(-1) == null)
                InsertRowForNothingSelected(temp);
            
        }

        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
            // param[0] must be Guid text (new Guid throws FormatException otherwise), and
            // sqsRelevant is always false on this path.
            GetDaten(new Guid(param[0]), false);
        }

        /// <summary>
        /// Holt die Nummern der Person 
        /// </summary>
        public void GetDaten(Guid pk_Person, bool sqsRelevant = false)
        {
            DataTable dtNumber = getDataAccessObject(_Nummer).GetDaten(new[] { pk_Person.ToString(), Midetec.Core.BoolEx.ToBitStr(sqsRelevant), ((int)HistorySource).ToString() });
            dtNumber.TableName = this.TableNameNummer;
            dtNumber.Columns["FK_Person"].DefaultValue = pk_Person;
            dtNumber.Columns["MeinMandant"].DefaultValue = true;
            dtNumber.Columns["FK_Mandant"].DefaultValue = Midetec.eCLib.User.FK_Client;
            dtNumber.Columns["FK_STChangeType"].DefaultValue = (int)HistorySource;
            // Only the Person source gets a History column, filled with 0 for every row.
            if (HistorySource == NumberHistorySource.Person)
                AddColumnWithValuesToDataTable(dtNumber, "History", typeof(int), 0);
            if (!IDataAccessLayerBase.ApplicationSettings.IsWebApp
                && dtNumber.Columns.Contains("Bezeichnung"))
                dtNumber.Columns.Remove("Bezeichnung");
            // Accepts whatever the column changes above did to the rows, so loaded numbers are
            // Unchanged and Update sends only later edits.
            dtNumber.AcceptChanges();
            RegisterAutoSetPK(dtNumber);
            dtNumber = addDsTable(dtNumber);
            // Loads the type-to-client table that getFreieMandantenFuerNummerArt filters on.
            dtNumber = addDsTable(_NummerArtZuMandant);
        }

        public void GetDatenDetail(Guid pk_Person,  Guid pk_Nummer, bool createNew)
        {
            GetDaten(pk_Person);
            DataTable currentRows = this.DtNummer;

            // Copied before the deletions below, so NummerAll keeps every number of the person.
            DataTable dtAll = currentRows.Copy();
            dtAll.TableName = "NummerAll";
            addDsTable(dtAll);

            DataRow[] dr = currentRows.Select(string.Format("PK_Nummer <>  '{0}'", pk_Nummer));
            for (int i = 0; i < dr.Length; i++)
            {
                // Deleting and then accepting detaches the other numbers instead of leaving them
                // marked as deleted, so a later Update does not remove them from the database.
                dr[i].Delete();
            }
            currentRows.AcceptChanges();
            if (createNew)
            {
                // A new row gets a fresh comb Guid when no key is given, and starts with an empty
                // number type.
                if (pk_Nummer == Guid.Empty) pk_Nummer = Midetec.Core.GuidEx.NewCombGuid();
                DataRow newRow = currentRows.NewRow();
                newRow["PK_Nummer"] = pk_Nummer;
                newRow["FK_NummerArt"] = Guid.Empty;
                currentRows.Rows.Add(newRow);
            }
            DataTable nummerArt = addDsTable(HilNummerArt.Copy());
            DataColumn dc = new DataColumn("Allowed", typeof(bool));
            dc.DefaultValue = true;
            
            nummerArt.Columns.Add(dc);
            setUpNummerArten(nummerArt, dtAll, pk_Nummer);
           
            // Expects a row to remain: if pk_Nummer matches nothing and createNew is false, the
            // table is empty here and Rows[0] throws.
            Guid nummerartNd = currentRows.Rows[0]["FK_NummerArt"].GuidFromValue();
            setUpMandanten(nummerartNd, dtAll, pk_Nummer);
        }

        public void setUpNummerArten(DataTable dtNummerArt, DataTable dtNummer, Guid pk_Current)
        {
            DataRow[] dr = dtNummerArt.Select();
            for (int i = 0; i < dr.Length; i++)
            {
                // Every type first inherits Allowed from its MeinMandant flag.
                dr[i]["Allowed"] = dr[i]["MeinMandant"];
            }
            List<Guid> doChecks = new List<Guid>();
            dr = dtNummer.Select();
            for (int i = 0; i < dr.Length; i++)
            {
                // Each type already in use, and not PersonMulti, is checked once; it is disallowed
                // when no free client is left for it.
                Guid fk_nummerart = dr[i]["FK_NummerArt"].GuidFromValue();
                //Wenn nicht mehr check und personmulti erlaubt => keine weiteren erlauben
                if (fk_nummerart != Guid.Empty && !doChecks.Contains(fk_nummerart) ) 
                {
                    DataRow drNa = dtNummerArt.Rows.Find(fk_nummerart);
                    if (drNa != null && !(bool)drNa["PersonMulti"]) {
                        doChecks.Add(fk_nummerart);
                        if (getFreieMandantenFuerNummerArt(drNa, dtNummer, pk_Current).Count == 0) {
                            drNa["Allowed"] = false;
                            continue;
                        }
                    }
                }
            }
            // The current number's own type is re-allowed afterwards, so editing a number never
            // blocks the type it already has; this reads this.DtNummer, not the dtNummer argument.
            DataRow drPKcurr = this.DtNummer.Rows.Find(pk_Current);
            if (drPKcurr != null)
            {
                Guid fk_nummerartCurr = drPKcurr["FK_NummerArt"].GuidFromValue();
                if (fk_nummerartCurr != Guid.Empty)
                {
                    DataRow drNa = dtNummerArt.Rows.Find(fk_nummerartCurr);
                    if (drNa != null)
                            drNa["Allowed"] = true;
                }
            }
            dtNummerArt.AcceptChanges();

        }

        public void setUpMandanten(Guid pk_NummerArt, DataTable dtNummer,Guid pk_Current)
        {
            DataTable dtMandantsToUse = DsMetaDaten.Tables["hilMandantSelect"];
            DataTable dtMandanten = dtMandantsToUse.Copy();
            DataColumn dc = new DataColumn("Allowed", typeof(bool));
            dc.DefaultValue = true;
            dtMandanten.Columns.Add(dc);
            // An unknown type, such as the Guid.Empty of a new row, leaves every client at the
            // column default of true.
            DataRow drNa  = HilNummerArt.Rows.Find(pk_NummerArt);
            if (drNa != null) {
                var validMandanten = getFreieMandantenFuerNummerArt(drNa, dtNummer, pk_Current);
                DataRow[] dr = dtMandanten.Select() ;
                for (int i = 0; i < dr.Length; i++)
                {
                    int fk_Mandant = (int)dr[i]["PK_Client"];
                    dr[i]["Allowed"] = fk_Mandant == -1 || validMandanten.Contains(fk_Mandant) ;
                }
            }
            dtMandanten.AcceptChanges();
            addDsTable(dtMandanten);
        }

        /// <summary>
        /// Starts from the clients linked to the type with MeinMandant true, ordered by Name. With
        /// MehrfachZuordnungJeMandant, -1 is dropped and each client already used by another number
        /// of this type is removed: for clients 1 and 2 and an existing number for client 1, [2]
        /// remains. Without that flag, any other number of the type returns an empty list, and
        /// PersonMulti skips all of this.
        /// </summary>
        private List<int> getFreieMandantenFuerNummerArt(DataRow drNa, DataTable dtNummer, Guid pk_Current)
        {
            List<int> result = new List<int>();
            if (drNa == null) return result;
            Guid nummerartNd = (Guid)drNa["PK_NummerArt"];
            DataRow[] dr = DtNummerArtZuMandant.Select($"FK_NummerArt = '{nummerartNd}' and MeinMandant = true", "Name");
            result.AddRange( from t in dr select t.Field<int>("FK_Client"));
            bool personMulti = (bool)drNa["PersonMulti"];
            bool mehrfachProMandant = (bool)drNa["MehrfachZuordnungJeMandant"];
            if (mehrfachProMandant)
                result.Remove(-1);
            // Wenn nicht multi, dann nur ein freier mandant, wenn noch keiner vergeben ist. 
            if (!personMulti)
            {
                DataRow[] drAcNr = dtNummer.Select();
                for(int j=0;j< drAcNr.Length; j++) 
                {
                    Guid pkCurr = (Guid)drAcNr[j]["PK_Nummer"];
                    if (pkCurr == pk_Current) continue;
                    Guid currNummerArtFk = drAcNr[j]["FK_NummerArt"].GuidFromValue();
                    if(mehrfachProMandant)
                    {
                        int currClientFk = -1;
                        // A number with no client counts as client -1, which was already removed
                        // above when this branch runs.
                        var tpmp = drAcNr[j]["FK_Mandant"];
                        if(tpmp != System.DBNull.Value)
                            currClientFk = (int)tpmp;
                        if (currNummerArtFk == nummerartNd && result.Contains(currClientFk))
                            result.Remove(currClientFk); 
                    }
                    else
                    {
                        if (currNummerArtFk == nummerartNd) {
                            //die zuordnung ist wichtiger als das neueste Datum   
                            result.Clear();
                            return result;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Holt und setzt die Autowert für die Nummerart
        /// </summary>
        /// <param name="peek">Setzt den Wert für das aktuelle Jahr auf dem Server voraus und gibt nur diesen für den Peek zurück</param>
        /// <returns>nächst möglichen Autowert</returns>
        public int NummerAutowert(string pk_nummerart, bool peek)
        {
             // Peek sends "1" and otherwise "0". The value is the first cell of the first row, and
             // the result table is disposed once it has been read.
             using (var dtResult = getDataAccessObject("NummerAutowert").GetDaten(new[] { pk_nummerart, peek ? "1" : "0" }))
             {
                return (int)dtResult.Rows[0][0];
             }
        }

        public Guid NewRow(Guid fkPerson, Guid fkNummerArt, string nummer)
        {
            try
            {
                // PK_Nummer is returned as the row holds it after being added to DtNummer.
                NummerRow newrow = new NummerRow(DtNummer.NewRow())
                {
                    FK_NummerArt = fkNummerArt,
                    FK_Person = fkPerson,
                    Nummer = nummer,
                    Del = false
                };
                DtNummer.Rows.Add(newrow.Row);
                return newrow.PK_Nummer;
            }
            catch (Exception ex)
            {
                Exception exs = ex;
                throw;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_Nummer, true);
            try
            {
                this.BeginnTran();
                // Only the TableNameNummer table is written; NummerAll and the lookup tables stay
                // local.
                dao.Update(DtNummer);
                CommitTran();
            }
            catch (Exception)
            {
                this.RollBackTran();
                throw;
            }

        }

        public Guid getPersonFromNumber(string number, string fk_nummerart)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PersonFromNumber");
            // Any earlier result table is removed first, because adding a second table with the
            // same name to a DataSet throws DuplicateNameException.
            if (Daten.Tables.Contains("PersonFromNumber"))
                Daten.Tables.Remove(Daten.Tables["PersonFromNumber"]);
            Daten.Tables.Add(dao.GetDaten(new[] { number, fk_nummerart }));
            if (CheckColumn(Daten.Tables["PersonFromNumber"], "PK_Person"))
                return (Guid)Daten.Tables["PersonFromNumber"].Rows[0]["PK_Person"];
            else return System.Guid.Empty;
        }

        public Guid getPersonFromStandardNumbers( string number1, string number2, int fk_GruppeExcluded, Guid fk_SpecialNumber, string specialNumber)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PersonFromStandardNumbers");
            if (Daten.Tables.Contains("PersonFromStandardNumbers"))
                Daten.Tables.Remove(Daten.Tables["PersonFromStandardNumbers"]);
            // An empty Guid and a blank special number are sent as null so the data layer receives
            // no value for them.
            Daten.Tables.Add(dao.GetDaten(new[] { number1, number2, fk_GruppeExcluded.ToString(), fk_SpecialNumber == Guid.Empty ? null : fk_SpecialNumber.ToString(), string.IsNullOrWhiteSpace(specialNumber) ? null : specialNumber }));
            if (CheckColumn(Daten.Tables["PersonFromStandardNumbers"], "PK_Person"))
                return (Guid)Daten.Tables["PersonFromStandardNumbers"].Rows[0]["PK_Person"];
            else return System.Guid.Empty;
        }

        public DataTable NummerCheck(DataRow drNummer)
        {
            // A null row yields null; otherwise every field is passed to the data layer as text.
            if (drNummer == null) return null;
            DataTable dt = getDataAccessObject("NummerCheck").GetDaten(new[] { drNummer["PK_Nummer"].ToString(), drNummer["FK_NummerArt"].ToString(), drNummer["FK_Person"].ToString(), drNummer["Vorspann"].ToString(), drNummer[_Nummer].ToString(), drNummer["FK_Mandant"].ToString() });
            return dt;
        }
        public string GetStatusZuNummerart(string fk_nummerart, string fk_person)
        {
            var dt = getDataAccessObject("StatusZuNummerart").GetDaten(new[] { fk_person, fk_nummerart });
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                // Returns the target prefix plus the row's Style only when the first row is
                // inactive; an active status or an empty result gives null.
                if (!(bool)dr["Aktiv"])
                    return "target=Nummer;" + dt.Rows[0]["Style"].ToString();
                else return null;
            }
            else 
                return null;
        }

        public bool IsNummerUnique(string nummer, string fk_nummerart, string fk_person)
        {
            var ProzedurParams = new IDataAccessLayerBase.ProzedurParameterCollection();
            ProzedurParams.Add("@Nummer", nummer);
            ProzedurParams.Add("@FK_Nummerart", fk_nummerart);
            // No match means unique. A single match is accepted only when its FK_Person text
            // equals fk_person, so a person's own number still counts as unique. Two or more
            // matches return false.
            var dataResult = ExecuteProcedur("eCert_NummerZuArt@Sel", ProzedurParams);
            if (dataResult.Rows.Count == 0)
                return true;
            else if (dataResult.Rows.Count == 1)
                return fk_person.Equals(StringFromColumn(dataResult.Rows[0], "FK_Person"));
            else
                return false;
        }
    }
}
