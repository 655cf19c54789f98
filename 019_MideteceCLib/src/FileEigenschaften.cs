using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Administration der Eigenschaften einer Datei im Filestore
    /// </summary>
    public class FileEigenschaften : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so every FileEigenschaften instance shares one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta;

        #region Properties
        /// <summary>
        /// DataSet der Metadaten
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
        #endregion

        #region Methoden
        #region Konstruktor
        /// <summary>
        /// Default Konstruktor
        /// </summary>
        public FileEigenschaften()
        {
        }
        #endregion

        /// <summary>
        /// Laedt die Hilfsdaten zu Beziehungsarten und Dateikategorien
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dataSetMeta = DsMeta;
            try
            {
                // Loads relation kinds and file categories, both including deleted entries.
                dataSetMeta.Tables.Add(GetHilfsDaten("PersonFileBeziehungsart", StDeletedRow.Show));
                dataSetMeta.Tables.Add(GetHilfsDaten("SystemFileKategorien", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet dataSet;
            // GetDaten uses a local DataSet as its working set, so the tables loaded by GetMetaDaten
            // stay in DsMeta.
            dataSet = new DataSet();
            try
            {
                //Eigenschaften
                IDataAccessObject daoFileEigenschaften = getDataAccessObject("FileEigenschaften");
                // Sprache and User are set on the property and mail queries; the category query
                // gets neither.
                daoFileEigenschaften.Sprache = Sprache;
                daoFileEigenschaften.User = User; 
                //Kategorien
                IDataAccessObject daoFileEigenschaftenKategorien = getDataAccessObject("FileEigenschaftenKategorien");
                //Mail Bezug
                IDataAccessObject daoFileEigenschaftenMail = getDataAccessObject("FileEigenschaftenPerson");
                daoFileEigenschaftenMail.Sprache = Sprache;
                daoFileEigenschaftenMail.User = User; 

                dataSet.Tables.Add(daoFileEigenschaften.GetDaten(param));

                DataTable dtKategorien = daoFileEigenschaftenKategorien.GetDaten(param);
                // Renamed so that Update can find the categories under "Kategorien".
                dtKategorien.TableName = "Kategorien";
                dataSet.Tables.Add(dtKategorien);

                dataSet.Tables.Add(daoFileEigenschaftenMail.GetDaten(param));

                // DsDaten is cleared and refilled only after all three loads succeed.
                DsDaten.Clear();
                DsDaten.Merge(dataSet);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
                IDataAccessObject daoFileEigenschaften = getDataAccessObject("FileEigenschaften", true);
                IDataAccessObject daoFileEigenschaftenKategorien = getDataAccessObject("FileEigenschaftenKategorien", true);
                IDataAccessObject daoFileEigenschaftenMail = getDataAccessObject("FileEigenschaftenPerson", true);

                BeginnTran();
                // Index 0 is the FileEigenschaften table as long as it was the first table merged
                // into DsDaten.
                daoFileEigenschaften.Update(DsDaten.Tables[0]);
                daoFileEigenschaftenKategorien.Update(DsDaten.Tables["Kategorien"]);
                // The table is found by name, so the mail query must return a table named
                // "FileEigenschaftenPerson"; the three writes run in one transaction.
                daoFileEigenschaftenMail.Update(DsDaten.Tables["FileEigenschaftenPerson"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion
    }
}
