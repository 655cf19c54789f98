/*
 * Builds queued certificate prints and reports their outcome back to the database.
 * CreateCertificate takes a ZertifikatDruck object through these steps in order: load customer
 * data, choose a template for the requested language, load checklist filter data, create the print
 * row and save it. It then returns the new print's key. GetPendingUploads reads the queue and
 * SetCertGenFinished writes one status row per entry, each through a procedure named by the
 * caller. DeleteZertifizierungDruck hands a one-row key table to Zertifizierung for removal. Both
 * helper tables are created on first use, reused, and cleared before each call.
 */
using System;
using System.Data;
using System.Linq;
using ValnoVio.Shared;

namespace Midetec.eCLib.Reminder
{
    /// <summary>
    /// class for creating queued certificates
    /// 
    /// CreateCertificate() can be called many times, initializes ZertifikatDruck for creation and returns the id of the created certificate print.
    /// SetCertGenFinished sets the creation state accordingly.
    /// </summary>
    public class CertificateGen : eCDataLib
    {
        /// <summary>
        /// Status table reused across SetCertGenFinished calls; it is built on first use and
        /// cleared each time, so it carries exactly one row.
        /// </summary>
        private DataTable m_updateTable;
        /// <summary>
        /// Key table for DeleteZertifizierungDruck with PK_ZertifizierungDruck as primary key; it
        /// is built once per instance and holds one row per call.
        /// </summary>
        private DataTable m_dropZertTable;

        #region public methods
        /// <summary>
        /// Runs the stored procedure named by the caller and returns whatever table it yields; no
        /// filtering happens here.
        /// </summary>
        public DataTable GetPendingUploads(String procName)
        {
            IDataAccessLayerBase.IDataAccessObject objDbCommand = getDataAccessObject(procName);

            return objDbCommand.GetDaten();
        }

        /// <summary>
        /// creates a new ZertifizierungDruck with the matching certificate template and check list data
        /// </summary>
        /// <param name="sprache"></param>
        /// <returns>PK_ZertifizierungDruck</returns>
        public Guid CreateCertificate(string sprache, Guid FK_ZertAuftrag, Guid FK_Kunde, Guid FK_KontrollStelle, Guid FK_KonzertSaison, Guid FK_KonzertSammelauftrag, Guid[] FK_KonzertDienstleistung, Guid FK_VerarbeitungsproduktZuVerarbeiter,DateTime? validUntil, DateTime? issueDate)
        {
            Guid FK_Kontrolle = Guid.Empty;
            // The new print key is generated here and assigned to zert before any data is loaded;
            // it is also the value returned at the end.
            Guid PK_ZertifikatDruck = Guid.NewGuid();
            bool ManuellesZertifikat = false;

            ZertifikatDruck zert = new ZertifikatDruck()
            {
                zertdruckart = ZertifikatDruck.ZertDruckArt.Normal,
                fk_ZertAuftrag = FK_ZertAuftrag,
                isNew = true,
                FK_KonZertSaison = FK_KonzertSaison,
                FK_Kunde = FK_Kunde,
                FK_KonZertSammelAuftrag = FK_KonzertSammelauftrag,
                Modus = ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.Auditdurchfuehrung,
                ManuellesZertifikat = ManuellesZertifikat
            };

            //persist ids for certificate and get data
            zert.PK_ZertifikatDruck = PK_ZertifikatDruck;
            zert.FK_Person = zert.GetFK_Person(zert.FK_Kunde, TabelleEnum.Kunde);
            zert.GetDaten(PK_ZertifikatDruck, FK_Kunde, FK_ZertAuftrag, FK_Kontrolle, FK_KonzertSaison, Guid.Empty);                       

            //get the certificate template and load check list
            zert.GetDatenVorlagen(FK_KonzertDienstleistung, FK_KonzertSaison, FK_Kunde, true, FK_KontrollStelle, Guid.Empty);

            // Only non-deleted templates in the requested language are candidates. A template
            // flagged Standard wins, otherwise the first candidate is taken, and with none the
            // method throws before anything is written.
            DataRow[] zertifikatVorlagen = zert.DtVorlagen.Select("Sprache = '" + sprache + "' and Del = 0");
            var zertifikatVorlage = zertifikatVorlagen.FirstOrDefault(r => ((bool)r["Standard"]) == true);
            if (zertifikatVorlage == null)
                zertifikatVorlage = zertifikatVorlagen.FirstOrDefault();

            if (zertifikatVorlage == null)
                throw new Exception("No certificate template found for customer " + FK_Kunde.ToString());


            //get checklist data for audit
            zert.GetDatenFilter(FK_Kunde, FK_KonzertSaison, FK_ZertAuftrag, PK_ZertifikatDruck, FK_KonzertDienstleistung, (Guid)zertifikatVorlage["FK_Document"], 0, false, FK_VerarbeitungsproduktZuVerarbeiter);


            // The row appended here is expected at index 0 of DtZertifizierungDruck, which the
            // next steps read and fill.
            zert.CreateNewZertDruckRow(FK_Kunde, zert.ManuellesZertifikat, false, zert.fk_ZertAuftrag, FK_Kontrolle, FK_KonzertSaison, zert.FK_KonZertSammelAuftrag, FK_KonzertDienstleistung, Guid.Empty, zert.FK_ZertifizierungDruckVersionRef);

            //get the values for inserting
            DataRow rowModel = zert.DtZertifizierungDruck.Rows[0];


            // The issue date defaults to today's date with the time cut off; a call at 14:30
            // stores midnight of that day.
            if (issueDate != null)
                rowModel["Ausstellungsdatum"] = issueDate;
            else
                rowModel["Ausstellungsdatum"] = DateTime.Now.Date; //never should be empty

            // A missing validity end is stored as DBNull, so the print has no expiry rather than a
            // default date.
            if (validUntil != null)
            {
                   rowModel["GueltigBis"] = validUntil;
            }
            else //mak valid unti null
            {
                   rowModel["GueltigBis"] = DBNull.Value;
            }

            rowModel["FK_DokumentVorlage"] = zertifikatVorlage["FK_Document"];
            rowModel["FK_Kontrollstelle"] = FK_KontrollStelle;
            rowModel["FK_Verarbeitungsprodukt"] = FK_VerarbeitungsproduktZuVerarbeiter;

            // Filter rows are forced to Modified so that zert.Update writes every one of them
            // back, even rows that were loaded unchanged.
            foreach (DataRow rowFilter in zert.DsDaten.Tables["ZertifizierungDruckFilter"].Rows)
            {
                rowFilter.SetModified();
            }
            zert.Update();

            Guid PK_ZertifizierungDruck = zert.PK_ZertifikatDruck;

            return PK_ZertifizierungDruck;
        }

        /// <summary>
        /// The key goes into the shared key table with IsDeleted false. It is loaded with
        /// acceptChanges true, so the row is Unchanged when Zertifizierung receives it.
        /// </summary>
        public void DeleteZertifizierungDruck(Guid PK_ZertifikatDruck)
        {
            if (m_dropZertTable == null)
            {
                m_dropZertTable = new DataTable();
                m_dropZertTable.Columns.Add("PK_ZertifizierungDruck", typeof(Guid));
                m_dropZertTable.Columns.Add("IsDeleted", typeof(Boolean));
                m_dropZertTable.PrimaryKey = new DataColumn[] { m_dropZertTable.Columns["PK_ZertifizierungDruck"] };
            }
            m_dropZertTable.Rows.Clear();
            m_dropZertTable.LoadDataRow(new object[] { PK_ZertifikatDruck, false }, true);

            Zertifizierung z = new Zertifizierung();
            z.DeleteZertifizierungDruck(PK_ZertifikatDruck.ToString(), m_dropZertTable);
        }

        /// <summary>
        /// Records the outcome of one queue entry. The row is loaded with acceptChanges false,
        /// which leaves it in the Added state. The whole one-row table is then passed to the data
        /// access object for the procedure named by procName.
        /// </summary>
        public void SetCertGenFinished(string procName, Guid PK_Entry, bool success, string errorMessage, Guid PK_ZertifizierungDruck)
        {
            IDataAccessLayerBase.IDataAccessObject objDbCommand = getDataAccessObject(procName);

            if (m_updateTable == null)
            {
                m_updateTable = new DataTable();
                m_updateTable.Columns.Add("PK_Entry", typeof(Guid));
                m_updateTable.Columns.Add("Success", typeof(bool));
                m_updateTable.Columns.Add("ErrorMessage", typeof(String));
                m_updateTable.Columns.Add("PK_ZertifizierungDruck", typeof(Guid));
            }
            m_updateTable.Rows.Clear();
            m_updateTable.LoadDataRow(new object[] { PK_Entry, success, errorMessage, PK_ZertifizierungDruck }, false);

            objDbCommand.Update(m_updateTable);
        }
        #endregion
    }
}
