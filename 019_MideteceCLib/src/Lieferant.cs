using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class Lieferant : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// The metadata set is static, so every Lieferant instance shares the same lookup tables
        /// until GetMetaDaten replaces them.
        /// </summary>
        static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Lieferant()
        { }

        /// <summary>
        /// Methode die die Daten der Metadaten Tabellen aus der Datenbank holt.
        /// Die Metadaten Tabellen müssen im DataSet DsMetaDaten gespeichert werden.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = this.DsMeta;

            try
            {
                // Lookup tables are added to DsMeta, which the GetDaten methods merge into DsDaten
                // afterwards, so the same lookup tables are visible next to the data.
                ds.Tables.Add(GetHilfsDaten("LieferStatus", true, StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("QSKategorie", true, StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("AkkreditierungsArt", true, StDeletedRow.Show));
                ds.Tables.Add(GetAlleQSStandards());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode die die Daten aus der Datenbank holt.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            try
            {
                // die Dataview einspielen, zuerst den Businesslayer holen und dann per
                // Methode die Werte aus der Datenbank holen. 

                IDataAccessObject dao = getDataAccessObject("Lieferant");
                IDataAccessObject dao_Lieferstatus_Lieferant = getDataAccessObject("LieferstatusZuLieferant");
                IDataAccessObject dao_Standard_Lieferant = getDataAccessObject("StandardZuLieferant");

                // param needs at least eight entries: index 0 is shared by all three queries, 1 to
                // 3 go to the status query and 4 to 7 to the standard query.
                ds.Tables.Add(dao.GetDaten(new string[] { param[0] }));
                ds.Tables.Add(dao_Lieferstatus_Lieferant.GetDaten(new string[] { param[0], param[1], param[2], param[3] }));
                ds.Tables.Add(dao_Standard_Lieferant.GetDaten(new string[] { param[0], param[4], param[5], param[6], param[7] }));
                // A supplier standard may have no level, so the column accepts null and new rows
                // start with DBNull instead of a value.
                ds.Tables["StandardZuLieferant"].Columns["FK_NiveauZuQsStandard"].AllowDBNull = true;
                ds.Tables["StandardZuLieferant"].Columns["FK_NiveauZuQsStandard"].DefaultValue = DBNull.Value;

                //alle Daten löschen. Die Datei dsDaten ist nur für JointQuery
                //erforderlich, dort wird mit Per Programm gesetzten Eigenschaften
                //ein neuer Eintrag erzeugt.
                DsDaten.Clear();

                //Sicherstellen, dass alle Datensätze das richtige Datenformat haben
                //mit Merge neuer in alten umwandeln.
                DsDaten.Merge(ds);
                // The metadata is merged after the data, so lookup tables sit in the same set that
                // the UI binds to.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode um Änderungen in der Datenbank zu speichern.
        /// </summary>
        public void Update()
        {

            // Each data access object is created before the transaction starts, so a failure here
            // throws without rolling anything back.
            IDataAccessObject dao = getDataAccessObject("Lieferant", true);
            IDataAccessObject dao_Lieferstatus_Lieferant = getDataAccessObject("LieferstatusZuLieferant", true);
            IDataAccessObject dao_Standard_Lieferant = getDataAccessObject("StandardZuLieferant", true);

            try
            {
                // Das gesamte Update in Transaktionskontext:
                BeginnTran();

                // Das Update durchführen:
                dao.Update(DsDaten.Tables["Lieferant"]);
                // The supplier table is saved first, and the linked status and standard tables
                // after it, all inside one transaction; any failure rolls back all three.
                dao_Lieferstatus_Lieferant.Update(DsDaten.Tables["LieferstatusZuLieferant"]);
                dao_Standard_Lieferant.Update(DsDaten.Tables["StandardZuLieferant"]);

                // Transaktion abschließen
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public DataTable GetAlleNiveauZuQSStandard(string FK_QSStandard)
        {
            DataTable dt = new DataTable();

            try
            {
                //Businesslayer holen.
                IDataAccessObject dao = getDataAccessObject("Get_AlleNiveauZuQSStandard");
                // Language and user are copied onto the data access object before the query, so
                // the returned texts follow the current session.
                dao.Sprache = Sprache;
                dao.User = this.User;

                //Werte aus Datenbank holen
                dt = dao.GetDaten(new string[] { FK_QSStandard });
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        public DataTable GetAlleQSStandards()
        {
            DataTable dt = new DataTable();

            try
            {
                //Businesslayer holen.
                IDataAccessObject dao = getDataAccessObject("Get_AlleQSStandards");
                dao.Sprache = Sprache;
                dao.User = this.User;

                //Werte aus Datenbank holen
                dt = dao.GetDaten(new string[] { "" });

                // An empty-Guid row labelled "---" is put at position 0 so a dropdown can show "no
                // standard"; code reading this table must skip that row.
                DataRow dr = dt.NewRow();
                dr["PK_QSStandard"] = new Guid(Guid.Empty.ToString());
                dr["Bezeichnung"] = "---";
                dt.Rows.InsertAt(dr, 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }
    }
}
