/*
 * Loads a master table and its detail table with the same parameters, adds contact type and empty
 * salutation lookups, and saves only the master table. Update first deletes master rows that have
 * no FK_PersonMitarbeiter. Creating rows through NewRow gives them a fresh Guid key and three
 * preset values.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Lib are the Businesslogic classes that cannot be put into the DataBase as Queries
    /// They are copied to the target Computer and changed quicker as Procedures and Queries
    /// </summary>
    public class TestBusinessLayer : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all instances share one metadata set.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public TestBusinessLayer()
        {
        }

        /// <summary>
        /// Mit dem Constructor wird ein Datenobjekt zugewiesen.
        /// </summary>
        /// <param name="daten"></param>
        public TestBusinessLayer(DataSet daten)
            : this()
        {
            this.Daten = daten;
        }
        /// <summary>
        /// laden der benötigten Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            // The lookup tables are loaded with deleted entries shown; salutation uses the variant
            // with an empty entry.
            DsMeta = new DataSet();

            DataSet myDs = this.DsMeta;

            // KontaktArt für Zertifikatdaten 
            myDs.Tables.Add(GetHilfsDaten("Kontaktart", StDeletedRow.Show));

            // Anrede leer
            myDs.Tables.Add(GetHilfsDatenLeer("Anrede", StDeletedRow.Show));

            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("TestBusinessLayerDetail");

            // The detail data is loaded with a single empty-string parameter and added as a
            // metadata table.
            DataTable dt = dao.GetDaten(new string[] { "" });
            myDs.Tables.Add(dt);
        }

        public void GetDaten(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("TestBusinessLayer");
            IDataAccessLayerBase.IDataAccessObject daoDetail = this.getDataAccessObject("TestBusinessLayerDetail");

            // DsDaten is cleared, the master and detail rows are merged, and the metadata follows.
            DsDaten.Clear();
            DsDaten.Merge(dao.GetDaten(param));
            DsDaten.Merge(daoDetail.GetDaten(param));

            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("TestBusinessLayer", true);

                // Master rows without an assigned employee are marked deleted before the save, so
                // the save removes them from the database. The detail table is not written here.
                DataRow[] drCert = DsDaten.Tables["TestBusinessLayer"].Select("FK_PersonMitarbeiter is null");
                for(int i = 0; i< drCert.Length; i++)
                    drCert[i].Delete();
                
                this.BeginnTran();
                dao.Update(this.DsDaten.Tables["TestBusinessLayer"]);
            
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }

        public Guid NewRow(string defaultValue1, string defaultValue2, string defaultValue3)
        {
            DataRow dr = base.newRow(DsDaten.Tables["TestBusinessLayer"]);
            Guid pk = Guid.NewGuid();

            // The key set by base.newRow in the first column is replaced with a new Guid, which is
            // returned.
            dr[0] = pk;

            dr["defaultValue1"] = defaultValue1;
            dr["defaultValue2"] = defaultValue2;
            dr["defaultValue3"] = defaultValue3;
            
            return pk;
        }
    }
}
