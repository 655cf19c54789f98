/*
 * Treats a job description as one kind of aid (Hilfsmittel). It reuses the base class's tables,
 * protocol and setUpNewHilfsmittel, and also loads the owner's staff and their positions.
 * getDatenStellenbeschreibung loads the handbook, the aid row, its revisions, the distribution
 * lists and the positions, then narrows the handbook status list to the aid's status.
 * newStellenbeschreibung calls it with a fresh key before setUpNewHilfsmittel adds the new rows.
 * The IWebSerienDokMaster members point the document service at the QMHandbuchHilfsmittel table.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using Midetec.eCLib.WebSerienDoc;

namespace Midetec.eCLib.QMHandbuch
{
    public class QMHandbuchStellenbeschreibung : QMHandbuchHilfsMittel, IDataLib, IWebSerienDokMaster
    {
        private static DataSet _dsMeta = null;

        
        public QMHandbuchStellenbeschreibung()
            : base()
        {
            hilfsmittelArt = QMHandbuch.HilfsmittelArt.Stellenbeschreibung;
        }
        /// <summary>
        /// Gives qm a QMHandbuch built on the passed set and shares that set. When the set is not
        /// null, the protocol is built from the key in row 0 of QMHandbuchHilfsmittel and the
        /// job-description workflow.
        /// </summary>
        public QMHandbuchStellenbeschreibung(DataSet daten) : base()
        {
            qm = new QMHandbuch(daten);
            hilfsmittelArt = QMHandbuch.HilfsmittelArt.Stellenbeschreibung;
            qm.Daten = base.Daten = daten;
            if (base.Daten != null)
            {
                Protokoll = new WorkflowProtokoll(base.Daten, (Guid)base.Daten.Tables["QMHandbuchHilfsmittel"].Rows[0][0],
                    qm.getFK_WorkFlowHilfsMittel(hilfsmittelArt));
            }
        }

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

        public override void GetMetaDaten()
        {
            DataSet dsMetaDaten = DsMeta = new DataSet();
        }

        #region IDataLib Members

        /// <summary>
        /// These interface members are empty; loading goes through getDatenStellenbeschreibung.
        /// </summary>
        public void GetDaten(string[] param) { }
        public void Update() { }

        #endregion

        public void getDatenStellenbeschreibung(Guid pk_QMHandbuchStellenbeschreibung, Guid pk_QMHandbuch)
        {
            
            qm.GetDaten(pk_QMHandbuch);
            // The aid's parent entry in the tree is passed as the second parameter for loading the
            // aid row.
            string fk_QMHandbuchFaecherPrimary = StringFromColumn(qm.DtQMHandbuchTree.Rows.Find(pk_QMHandbuchStellenbeschreibung), "FK_Eintrag");

            DataTable dt = addDsTable("QMHandbuchHilfsmittel", new string[] { pk_QMHandbuchStellenbeschreibung.ToString(), fk_QMHandbuchFaecherPrimary });
            Protokoll = new WorkflowProtokoll(base.Daten, pk_QMHandbuchStellenbeschreibung, qm.getFK_WorkFlowHilfsMittel(QMHandbuch.HilfsmittelArt.Stellenbeschreibung));
            

            // Revisions are looked up by the aid's ID rather than by its key.
            DataTable dtRevisionen = addDsTable("QMHandbuchHilfsmittelRevisionen", new string[] 
                { StringFromColumn(DsDaten.Tables["QMHandbuchHilfsmittel"], "ID_QMHandbuchHilfsmittel") });

            qm.getDatenVerteiler(DsDaten, pk_QMHandbuchStellenbeschreibung, qm.GetPersonOwner());

            // Staff of the handbook owner are merged in, then the positions of the employee named
            // in the aid row are loaded.
            string person_Owner = StringFromColumn("QMHandbuch", "FK_PersonOwner");
            Mitarbeiter tmp = new Mitarbeiter();
            tmp.GetDatenSuche(new string[] { person_Owner });
            DsDaten.Merge(tmp.DsDaten.Tables["MitarbeiterUebersicht"]);
            string mitarbeiter = StringFromColumn("QMHandbuchHilfsmittel", "FK_PersonMitarbeiter", true);
            tmp.getPostitionZuMitarbeiter(mitarbeiter, person_Owner);
            
            // For Genossenschaft and master handbooks, the Genossenschaft positions are copied
            // under the name PositionZuMitarbeiter, so later code reads a single table name in
            // either case.
            if (qm.HandbuchArtNeu == QMHandbuch.HandbuchArtenNeu.Genossenschaft || qm.HandbuchArtNeu == QMHandbuch.HandbuchArtenNeu.Masterhandbuch)
            {
                DataTable tmpTable = tmp.DsDaten.Tables["PositionZuMitarbeiterGenossenschaft"].Copy();
                tmpTable.TableName = "PositionZuMitarbeiter";
                addDsTable(tmpTable);
            }
            else
                DsDaten.Merge(tmp.DsDaten.Tables["PositionZuMitarbeiter"]);

            if (mitarbeiter != null)
            {
                // Only positions with JaNein = 1 or Stv = 1 stay visible.
                DsDaten.Tables["PositionZuMitarbeiter"].DefaultView.RowFilter = "JaNein = 1 or Stv = 1";
            }

            DsDaten.Merge(DsMetaDaten);


            // With no aid row, as for a new key, the status filter is set for Neu.
            QMHandbuch.Status status = QMHandbuch.Status.Neu;
            if (dt.Rows.Count > 0)
                status = (QMHandbuch.Status)(int)dt.Rows[0]["FK_Status"];
            QMHandbuch.SetFilterStatus(qm.HilQMHandbuchStatus, status);
        }

        /// <summary>
        /// Loads empty aid tables for a fresh key, then setUpNewHilfsmittel adds the new rows under
        /// document pk_QDoc. Nothing is saved here.
        /// </summary>
        public Guid newStellenbeschreibung(Guid pk_QMHandbuch, Guid pk_QDoc)
        {
            Guid pkQMHandbuchStellenbeschreibung = Guid.NewGuid();

            getDatenStellenbeschreibung(pkQMHandbuchStellenbeschreibung, pk_QMHandbuch);
            

            setUpNewHilfsmittel(pkQMHandbuchStellenbeschreibung, pk_QDoc, QMHandbuch.HilfsmittelArt.Stellenbeschreibung);
            
            return pkQMHandbuchStellenbeschreibung;
        }

        #region IWebSerienDokMaster Members

        WebSerienDokumentArt IWebSerienDokMaster.DokumentArt
        {
            get { return WebSerienDokumentArt.Stellenbeschreibung; }
        }

        #endregion

        Guid IWebSerienDokMaster.FK_Person
        {
            get { return ((IWebSerienDokMaster)qm).FK_Person; }
        }

        /// <summary>
        /// Returns Guid.Empty while no aid row is loaded.
        /// </summary>
        Guid IWebSerienDokMaster.PK_Objekt
        {
            get 
            {
                Guid pk = Guid.Empty;
                DataTable dt = DtQMHandbuchHilfsmittel;
                if (dt.Rows.Count > 0)
                    pk = (Guid)dt.Rows[0]["PK_QMHandbuchHilfsmittel"];
                return pk; 
            }
        }

        DataTable IWebSerienDokMaster.getTable4Doc(DataTable views, out string name_pk)
        {
            name_pk = "PK_QMHandbuchHilfsmittel";
            return DtQMHandbuchHilfsmittel;
        }

        int IWebSerienDokMaster.FK_SystemFileArtDokument
        {
            get { return (int)SystemFileArtEnum.Stellenbeschreibungen; }
        }

        int IWebSerienDokMaster.FK_SystemFileArtVorlage
        {
            // Uses the same template file kind, and below the same template form, as
            // QMHandbuchQDoc.
            get { return (int)SystemFileArtEnum.QualitätsdokumentVorlage; }
        }

        DocumentManagerBase.FilemanagerFormKey IWebSerienDokMaster.FileManagerFormDocument
        {
            get
            {
                return DocumentManagerBase.FilemanagerFormKey.QMHandbuchHilfsmittel;
            }
        }
        DocumentManagerBase.FilemanagerFormKey IWebSerienDokMaster.FileManagerFormVorlage
        {
            get
            {
                return DocumentManagerBase.FilemanagerFormKey.QMHandbuchQDocVorlage;
            }
        }
        public Guid PK_DocKatMod
        {
            get { return new Guid("022E86D6-90D7-4FC9-9AA4-9B42DACAC925"); }
        }
    }
}
