/*
 * Lists master-handbook documents with a Uebernehmen flag and takes the flagged ones over for an
 * owner. GetDaten reads the master list and the takeover rows and merges in the cooperative lookup
 * table. Update(string, service) writes the flagged keys as an XML list into the first row, saves
 * it in a transaction and refreshes the documents through the document-series helper, with this
 * object as master.
 */
using System;
using System.Data;
using System.Xml;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.WebSerienDoc;
using System.Diagnostics;
using BusinessLayerBase;
using DocumentManagerBase;

namespace Midetec.eCLib.QMHandbuch
{
    public class QMHandbuchUebernehmen : eCDataLib, IDataLib, IWebSerienDokMaster
    {
        /// <summary>
        /// Static, so all instances share one metadata set.
        /// </summary>
        private static DataSet _dsMeta;
        public const String _QMHandbuchUebernehmen = "QMHandbuchUebernehmen";
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(getDataAccessObject("Genossenschaft").GetDatenSuche(new string[] { null, null, "1" }));
        }
        public bool nurFreigegeben = false;
        public QMHandbuchUebernehmen() : base() { }
        public QMHandbuchUebernehmen(DataSet daten) : this() { Daten = daten; }
        /// <summary>
        /// param goes unchanged to the takeover stored procedure; the master list is loaded with no
        /// parameters.
        /// </summary>
        public void GetDaten(String[] param)
        {
            Daten.Clear();
            FillDaten(getDataAccessObject("QMHandbuchMaster"), "QMHandbuchMaster", new string[0], SearchMethod.Select);
            FillDaten(getDataAccessObject(_QMHandbuchUebernehmen), _QMHandbuchUebernehmen, param, eCDataLib.SearchMethod.StoredProcedure);
            Daten.Merge(MetaDaten);
        }
        public void Update()
        {
        }



        /// <summary>
        /// die boolean col kann nicht amit einem WHERE-statement automatisiert werden da die col keinen DBNull-Wert akzeptiert
        /// </summary>
        public void Update(string fkPersonOwner, IWordIntegrationService service)
        {
            // Each flagged row adds one Doc element carrying its first-column value, so two
            // flagged rows give a Docs element with two Doc children; with none flagged the list
            // is an empty Docs element. The table must have at least one row.
            DataTable tbl = Daten.Tables[_QMHandbuchUebernehmen];
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(new System.IO.StringWriter(str));
            writer.WriteStartElement("Docs");

            foreach (DataRow dr in tbl.Select("Uebernehmen = 1"))
            {
                writer.WriteStartElement("Doc");
                writer.WriteAttributeString("pk", dr[0].ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Close();

            XmlDocument xml = new XmlDocument();
            // Parsing the written text means malformed output throws before any database work
            // starts.
            xml.LoadXml(str.ToString());

            DateTime timeStamp = DateTime.Now;
            // Only the first row carries the list, owner and time stamp; the same time stamp is
            // later passed to the document refresh.
            tbl.Rows[0]["RelatedDocuments"] = xml.OuterXml;
            tbl.Rows[0]["FK_PersonOwner"] = fkPersonOwner;
            tbl.Rows[0]["TimeStamp"] = timeStamp;

            IDataAccessObject dao = getDataAccessObject(_QMHandbuchUebernehmen, true);

            BeginnTran();
            try
            {
                dao.Update(tbl.Select("Index_Eintrag = 0"));  // weil quasi-Doc-PK doppelt vorkommt
                IWebSerienDoc docHelper = new WebSerienDokument(); // gegen cyclisches referenzieren (EMAIL)     
                // The refresh runs before the commit, so a refresh failure rolls back the saved
                // takeover as well.
                docHelper.refreshDokumente((Guid)tbl.Rows[0][0],timeStamp,service, this);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        #region IWebSerienDokMaster Member

        WebSerienDokumentArt WebSerienDoc.IWebSerienDokMaster.DokumentArt
        {
            get 
            {
                // This class reports no document kind of its own.
                return WebSerienDokumentArt.undefined;
            }
        }

        Guid WebSerienDoc.IWebSerienDokMaster.FK_Person
        {
            get 
            {
                // Debug.Fail signals only in debug builds; release builds get Guid.Empty.
                Debug.Fail("sollte nicht verwendet werden");
                return Guid.Empty;
            }
        }

        Guid WebSerienDoc.IWebSerienDokMaster.PK_Objekt
        {
            get 
            {
                // Uses the first takeover row's PK_Eintrag, or Guid.Empty when the table is
                // missing or empty.
                DataTable tblDoc = DsDaten.Tables[_QMHandbuchUebernehmen];
                Guid pkDoc = Guid.Empty;
                if (tblDoc != null && tblDoc.Rows.Count > 0)
                    pkDoc = (Guid)tblDoc.Rows[0]["PK_Eintrag"];
                return pkDoc;
            }
        }

        DataTable WebSerienDoc.IWebSerienDokMaster.getTable4Doc(DataTable views, out string pkName)
        {
            DataTable tblHandbuch = DsDaten.Tables[_QMHandbuchUebernehmen];
            pkName = "PK_Eintrag";
            return tblHandbuch;
        }

        int WebSerienDoc.IWebSerienDokMaster.FK_SystemFileArtDokument
        {
            get { return (int)SystemFileArtEnum.Qualitätsdokument; }
        }

        int WebSerienDoc.IWebSerienDokMaster.FK_SystemFileArtVorlage
        {
            get
            {
                return (int)SystemFileArtEnum.QualitätsdokumentVorlage;
            }
        }

        FilemanagerFormKey WebSerienDoc.IWebSerienDokMaster.FileManagerFormDocument
        {
            get
            {
                return FilemanagerFormKey.QMHandbuch;
            }
        }

        FilemanagerFormKey WebSerienDoc.IWebSerienDokMaster.FileManagerFormVorlage
        {
            get
            {
                return FilemanagerFormKey.QMHandbuchVorlage;
            }
        }
        public Guid PK_DocKatMod { get { return new Guid("022E86D6-90D7-4FC9-9AA4-9B42DACAC925"); } }


        #endregion
    }
}
