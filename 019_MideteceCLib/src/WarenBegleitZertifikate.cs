using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter;
using System.ServiceModel;
using System.Net.Http;
using Newtonsoft.Json;
using System.Linq;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business-Klasse für eCertDataset WarenBegleitZertifikate.xsd
    /// Wird von den Dataset-Classen referenziert.
    /// </summary>
    public class WarenBegleitZertifikate : eCDataLib, IDataLib
    {
        #region DSMETA
        // Metadaten, die für die Laufzeit benötigt werden
        private static DataSet _dsMeta;
        /// <summary>
        /// Static, so the certificate metadata is shared by all instances.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion


        #region CTOR
        public WarenBegleitZertifikate()
        { }
        #endregion


        /// <summary>
        /// ruft die  GetMetaDaten-Methode der Basisklasse auf und metadaten setzen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DsMeta.Tables.Add(GetSprache("Sprache"));
            // Funktionen für Beteiligte Personen
            DsMeta.Tables.Add(this.GetHilfsDaten("WBZ_Funktion", StDeletedRow.Show));
            // Kg, Stk, oder Stück  
            DsMeta.Tables.Add(this.GetHilfsDaten("Einheit", StDeletedRow.Show));
            // Konzertsaison für Lager
            DsMeta.Tables.Add(this.GetKonZertSaison(new string[] { "Konzertsaison" }, true));
        }

        /// <summary>
        /// GetDaten anhand der mitgegebenen Indexe holen..
        /// Nimmt Referenz ausserhalb des DS zurück.
        /// </summary>
        /// <param name="param">Indexes</param>
        public void GetDaten(string[] param)
        {
            // The tables keep their schema after the clear, so the default values set below stay
            // from earlier loads unless reset here.
            DsDaten.Clear();

            IDataAccessLayerBase.IDataAccessObject objWbz =
                this.getDataAccessObject("WarenBegleitZertifikate");
            IDataAccessLayerBase.IDataAccessObject objKunde =
                this.getDataAccessObject("GetPersonFormKunde");
            IDataAccessLayerBase.IDataAccessObject objZertifikatBeteiligtePersonen =
                this.getDataAccessObject("WBZBeteiligtePersonen");
            IDataAccessLayerBase.IDataAccessObject objZertifikatList =
                this.getDataAccessObject("WarenBegleitZertifikateList");

            DataTable dtWbz = objWbz.GetDaten(param);

            // The list query gets the same param array as the certificate query; param[0] is also
            // used as the customer key.
            DataTable dtWbzList = objZertifikatList.GetDaten(param);

            DataTable dtKunde = objKunde.GetDaten(param[0]);

            DataTable dtBeteiligtePersonen;
            // Without a second element the persons query gets an array with one null entry instead
            // of a key.
            if(param.Length > 1)
                dtBeteiligtePersonen = objZertifikatBeteiligtePersonen.GetDaten(param[1]);
            else
                dtBeteiligtePersonen = objZertifikatBeteiligtePersonen.GetDaten(new string[1]);

            // vorhandene DataSets nicht löschen, werden in GetMetaDaten/>-Datensätzen benötigt
            DsDaten.Merge(dtWbz);
            DsDaten.Merge(dtWbzList);
            DsDaten.Merge(dtKunde);
            DsDaten.Merge(dtBeteiligtePersonen);

            // New persons get a DBNull key so the database assigns one instead of a client
            // default.
            DsDaten.Tables["WBZBeteiligtePersonen"].Columns["PK_WBZBeteiligtePersonen"].DefaultValue = DBNull.Value;
            // DateTime.Now is read once at load time, so new rows get the time of the last
            // GetDaten call, not the time they were added.
            DsDaten.Tables["WarenBegleitZertifikate"].Columns["RechnungsDatum"].DefaultValue = DateTime.Now;
            DsDaten.Tables["WarenBegleitZertifikate"].Columns["LieferScheinDatum"].DefaultValue = DateTime.Now;
        }
        /// <summary>
        /// GetDaten anhand der mitgegebenen Indexe holen..
        /// Nimmt Referenz ausserhalb des DS zurück.
        /// </summary>
        /// <param name="param">Indexes</param>
        public void GetVorlagen(string sprache)
        {
            // DsMetaDaten is used here, not DsDaten, so the templates survive the clear in
            // GetDaten.
            if (DsMetaDaten.Tables.Contains("WarenZertifikatVorlagen"))
                DsMetaDaten.Tables["WarenZertifikatVorlagen"].Clear();


            IDataAccessLayerBase.IDataAccessObject objVorlagen = getDataAccessObject("WarenZertifikatVorlagen");

            // vorhandene DataSets nicht löschen, werden in GetMetaDaten/>-Datensätzen benötigt
            DsMetaDaten.Merge(objVorlagen.GetDaten(sprache));
        }
        ///// <summary>
        ///// GetDaten anhand der mitgegebenen Indexe holen..
        ///// Nimmt Referenz ausserhalb des DS zurück.
        ///// </summary>
        ///// <param name="param">Indexes</param> 
        public void GetLagerBestandZertifikat(string PK_WarenBegleitZertifikat, string FK_Kunde, string fk_saison)
        {
            IDataAccessLayerBase.IDataAccessObject objLagerBestand =
               this.getDataAccessObject("LagerBestandZertifikat");

            // vorhandene DataSets nicht löschen, werden in GetMetaDaten/>-Datensätzen benötigt
            DataTable dtLagerBestand = objLagerBestand.GetDaten(fk_saison, PK_WarenBegleitZertifikat, FK_Kunde);

            dtLagerBestand.TableName = "LagerBestandZertifikat";

            // Earlier stock rows are cleared so only the stock of the requested certificate
            // remains.
            if (DsDaten.Tables.Contains("LagerBestandZertifikat"))
                DsDaten.Tables["LagerBestandZertifikat"].Clear();

            DsDaten.Merge(dtLagerBestand);
        }
        /// <summary>
        /// GetWarenZuZertifikat anhand der mitgegebenen PK_WBZ holen..
        /// </summary>
        /// <param name="param">Indexes</param> 
        public void GetWarenZuZertifikat(string PK_WarenBegleitZertifikat)
        {
            IDataAccessLayerBase.IDataAccessObject objLagerBestand =
               this.getDataAccessObject("WarenZuZertifikat");

            // vorhandene DataSets nicht löschen, werden in GetMetaDaten/>-Datensätzen benötigt
            DataTable dtLagerBestand = objLagerBestand.GetDaten(PK_WarenBegleitZertifikat);

            dtLagerBestand.TableName = "WarenZuZertifikat";

            // Earlier rows are cleared so the table only holds goods of the requested certificate.
            if (DsDaten.Tables.Contains("WarenZuZertifikat"))
                DsDaten.Tables["WarenZuZertifikat"].Clear();

            DsDaten.Merge(dtLagerBestand);
        }

        /// <summary>
        /// delete von angegebener PK_WBZ anhand löschen /> aktualisieren
        /// </summary>
        /// <param name="param">PK_Wbz</param>
        public void DeleteWbz(string PK_Wbz)
        {
            IDataAccessLayerBase.IDataAccessObject obj =
                this.getDataAccessObject(
                "DataAccessLayereCert.WarenBegleitZertifikate, DataAccessLayereCert", true);
            BeginnTran();
            try
            {
                // delete von angegebener PK_WBZ anhand löschen /> aktualisieren
                DataTable dt = DsDaten.Tables["WarenBegleitZertifikateList"];
                dt.Rows.Find(PK_Wbz).Delete();

                obj.Update(dt);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Vorhandene Daten Stornieren und neue Erstellen,
        /// Daten neu holen..
        /// </summary>
        /// <param name="PK_WarenBegleitZertifikat"></param>
        public void ErstelleZertifikat(string PK_WarenBegleitZertifikat)
        {
            // The certificate is created by writing a single added row with the key; the data
            // access object does the work on update.
            IDataAccessLayerBase.IDataAccessObject obj =
                this.getDataAccessObject("ErstelleZertifikat");

            BeginnTran();
            try
            {
                DataTable dt = new DataTable("ErstelleZertifikat");
                DataRow dr = null;

                dt.Columns.Add("PK_WarenBegleitZertifikat", typeof(System.Guid));

                dr = dt.NewRow();
                dr.BeginEdit();
                // The string must be a valid Guid, or the constructor throws inside the
                // transaction and it is rolled back.
                dr["PK_WarenBegleitZertifikat"] = new Guid(PK_WarenBegleitZertifikat);
                dr.EndEdit();
                dt.Rows.Add(dr);

                obj.Update(dt);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Vorhandene Daten Stornieren und neue Erstellen,
        /// Daten neu holen..
        /// </summary>
        /// <param name="PK_WarenBegleitZertifikat"></param>
        public void StorniereZertifikat(string PK_WarenBegleitZertifikat)
        {
            try
            {
                // This runs a stored procedure directly, outside any transaction started here; the
                // current user is recorded with it.
                ProzedurParameterCollection para = new ProzedurParameterCollection();
                
                para.Add(new ProzedurParameter("PK_WarenBegleitZertifikat", PK_WarenBegleitZertifikat));
                para.Add(new ProzedurParameter("FK_User", Midetec.eCLib.User.PK_Person));

                ExecuteProcedurNonQuery("eCert_StorniereZertifikat@Upd", para);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Änderungen in die DB schreiben
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject objWbz =
                this.getDataAccessObject("WarenBegleitZertifikate", true);
            IDataAccessLayerBase.IDataAccessObject obj =
                this.getDataAccessObject("WarenZuZertifikat", true);
            IDataAccessLayerBase.IDataAccessObject objPersonen =
                this.getDataAccessObject("WBZBeteiligtePersonen", true);
            try
            {
                this.BeginnTran();

                // der bearbeitete DS zur Speicherung aktualisieren
                objWbz.Update(DsDaten.Tables["WarenBegleitZertifikate"]);
                obj.Update(DsDaten.Tables["WarenZuZertifikat"]);
                objPersonen.Update(DsDaten.Tables["WBZBeteiligtePersonen"]);
                this.CommitTran();
            }
            catch (Exception x)
            {
                this.RollBackTran();
                throw x;
            }

        }

        /// <summary>
        /// Änderungen in die DB schreiben
        /// </summary>
        public void Update4Document()
        {
            IDataAccessLayerBase.IDataAccessObject objWbz =
                this.getDataAccessObject("WarenBegleitZertifikate", true);
            try
            {
                this.BeginnTran();

                // der bearbeitete DS zur Speicherung aktualisieren
                objWbz.Update(DsDaten.Tables["WarenBegleitZertifikate"]);

                this.CommitTran();
            }
            catch (Exception x)
            {
                this.RollBackTran();
                throw x;
            }
        }
    }
}
