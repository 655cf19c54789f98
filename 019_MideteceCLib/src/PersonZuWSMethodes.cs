using System;
using System.Data;

using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für die Verwaltung der Personenzuweisung zu Methoden im Web-Service.
    /// </summary>
    ///
    public class PersonZuWSMethodes : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// These public fields are not read by any of the methods shown here.
        /// </summary>
        public Guid Provider = Guid.Empty;
        public Guid Consumer = Guid.Empty;


        private static DataSet _dsMeta;

        #region Konstruktor und Destruktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public PersonZuWSMethodes()
        {
        }
        #endregion

        #region property deklarieren

        /// <summary>
        /// stellt die Metadaten der anzuzeigenden Daten zur Verfügung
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


        #region Methoden der IDataLib

        /// <summary>
        /// Laden der Metadaten
        /// </summary>
        /// 
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            // Unlike the other classes, this passes an extra true argument to GetHilfsDaten, and
            // there is no try/catch.
            DsMeta.Tables.Add(GetHilfsDaten("CodeArt", true, StDeletedRow.Show));
        }

        /// <summary>
        /// Methode zur Datenabfrage, die eine PK_Person oder 0
        /// in das DatenDataSet schreibt
        /// <param name="param">PK_Person oder 0</param>
        /// </summary>
        public void GetDaten(string[] param)
        {
            // DsDaten is cleared before the query, so if the query fails it is left empty.
            DsDaten.Clear();

            IDataAccessObject dao = getDataAccessObject("PersonZuWSMethodes");
            // Only the first parameter is used; it must be present, or an IndexOutOfRangeException
            // is thrown. The second one is always null.
            DataTable dt = dao.GetDaten(new string[] { param[0],null });

            DsDaten.Merge(dt);
        }


        /// <summary>
        /// Speichert die Zuweisungen von Personen zu Methoden in der Datenbank.
        /// </summary>
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("PersonZuWSMethodes", true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["PersonZuWSMethodes"]);

                this.CommitTran();

            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
        #endregion


    }
}
