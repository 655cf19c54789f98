/*
 * Holds the list of printable documents in the DsDaten table PrintDocumente and saves changes to
 * it. GetDaten, whether called by document kinds or by raw parameters, clears the data and reloads
 * the list together with the meta set. ApplyInspectionServiceFilter can then narrow the list to
 * documents assigned to given climatic zones, and Update writes the table back in a transaction.
 * GetDaten(Guid) adds related PDFs to what is already loaded without clearing it.
 */
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValnoVio.eCInterfaces;
using System;
namespace Midetec.eCLib
{
    public class PrintDocumente : eCDataLib, IDataLib
    {
        public const string _PrintDocumente = "PrintDocumente";
        public const string DOCUMENTRELATEDPDFS = "DocumentRelatedPdfs";
        public DataTable DtPrint
        {
            get
            {
                return DsDaten.Tables[_PrintDocumente];
            }

        }

        /// <summary>
        /// Static, so every instance of this class shares the one meta set.
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// Methode um aus einzelnen Referenztabellen ein Meta DataSet zu erstellen
        /// </summary>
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
        /// Methode, um die Referenztabellen zu laden.
        /// </summary>
        public override void GetMetaDaten()
        {
                // The previous meta set is disposed before an empty one replaces it.
                if (DsMeta!=null) DsMeta.Dispose();
                DataSet dsMeta = new DataSet();
                DsMeta = dsMeta;
            }




        /// <summary>
        /// Each kind name is followed by a space, so two kinds give "A B " with a trailing space. A
        /// null array sends a null parameter.
        /// </summary>
        public void GetDaten(DocumentArt.DocumentArtEnum[] docArten)
        {
            string[] parameter = new string[1];
            if (docArten != null)
            {
                StringBuilder parString = new StringBuilder();
                for (int i = 0; i < docArten.Length; i++)
                {
                    parString.Append(Enum.GetName(typeof(DocumentArt.DocumentArtEnum), docArten[i]));
                    parString.Append(' ');
                }
                parameter[0] = parString.ToString();
            }
            GetDaten(parameter);
           
        }
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            DsDaten.Merge(getDataAccessObject(_PrintDocumente).GetDaten(param));
            DsDaten.Merge(DsMetaDaten);

            // A list with exactly one document is preselected. AcceptChanges then marks that
            // change as original, so Update does not write it back.
            if (DsDaten.Tables[_PrintDocumente].Rows.Count == 1)
                DsDaten.Tables[_PrintDocumente].Rows[0]["Selected"] = true;

            DsDaten.Tables[_PrintDocumente].AcceptChanges();

           

        }

        public void GetDaten(Guid pk_Document)
        {
            // The result is merged without clearing first, so it adds to the currently loaded
            // data.
            DsDaten.Merge(getDataAccessObject(DOCUMENTRELATEDPDFS).GetDaten(new string[1] { pk_Document.ToString() }));
        }

        public void Update()
        {
            try
            {
                BeginnTran();
 
                getDataAccessObject(_PrintDocumente, true).Update(DsDaten.Tables[_PrintDocumente]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Methode zur Filtereung der Documents die für die Hauptexpertisegutachten zur Verfügung stehen.
        /// </summary>
        /// <param name="FK_KZA">PrimaryKey von der klimatischen Zonenart</param>
        public void ApplyInspectionServiceFilter(Guid FK_KZA)
        {
            ApplyInspectionServiceFilter(new Guid[] { FK_KZA });
        }
        /// <summary>
        /// Filter Methode für Documents der Hauptexpertisegutachten. Hier kommen zusätzlich auch die FK_KZA noch ins Physikalische
        /// Datenmodell hinzu. Hier können auch zwei dokumente von verschiedener KZA ausgewählt werden.
        /// </summary>
        /// <param name="FK_KZAArray">PrimaryKey von der Klimatischen Zonenart (Minimal 1 bis maximal 2 KZA.)</param>
        public void ApplyInspectionServiceFilter(Guid[] FK_KZAArray)
        {
            // Documents matching any of the zones are kept. For example, zones yielding {d1,d2}
            // and {d2,d3} keep d1, d2 and d3. If any zone returns no documents, the method returns
            // without removing anything.
            if (FK_KZAArray == null)
                return;

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("PrintDocumenteFilterKZA");
            
            List<Guid> filterKeyList = new List<Guid>();
            
            foreach (Guid fkKZA in FK_KZAArray)
            {
                DataTable dt = dao.GetDaten(new string[]{fkKZA.ToString(), "K"});
                
                if (dt.Rows.Count == 0)
                    return;
                
                filterKeyList.AddRange(dt.Select().Select(dr=>(Guid)dr["FK_Document"]));
            }
            foreach (DataRow row in DtPrint.Select())
            {
                if (!filterKeyList.Contains((Guid)row["PK_Document"]))
                    row.Delete();
            }
            // Accepting the deletions removes the rows in memory only, so a later Update does not
            // delete them from the database.
            DtPrint.AcceptChanges();
        }
    }
}
