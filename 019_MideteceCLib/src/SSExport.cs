/*
 * Manages export lines for an interface. GetMetaDaten loads the SS_Schnittstelle list, the
 * ExportStatus lookup and the concert season into the static meta DataSet. GetDaten runs the
 * SS_ExportZeile search and replaces the rows of DsDaten with its result, and Update writes the
 * SSExportZeile table back. CreateExport starts the export through a stored procedure with the
 * keys, date range and current user. GetLastExportCreation and dtSSExport read their own tables
 * and leave DsDaten untouched.
 */
using System;
using System.Data;


using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class SSExport : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region private variables

        static private DataSet _dsMeta = null;

        #endregion

        #region protected methods

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Konstruktor
        /// </summary>
        public SSExport()
            : base()
        {
        
        }

        /// <summary>
        /// liefert die statischen Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMetaDaten = DsMeta; //jetzt erst holen, weil NewMetaTable darauf zugreift

            try
            {
                IDataAccessLayerBase.IDataAccessObject daoSchnittstelle = getDataAccessObject("SS_Schnittstelle");
                // An array holding one null element is passed, so the DAO receives a single unset
                // search criterion.
                DataTable dtSchnittstelle = daoSchnittstelle.GetDatenSuche(new string[1]);
                dtSchnittstelle.TableName = "hilSchnittstelle"; /* Namen für Tabelle vergeben, da ALLE DaoTabellen den gleichen namen haben */
                dsMetaDaten.Tables.Add(dtSchnittstelle); /* In Metadatenset einfügen */

                dsMetaDaten.Tables.Add(GetHilfsDaten("ExportStatus", true, false, eCDataLib.StDeletedRow.Show));
                dsMetaDaten.Tables.Add(GetKonZertSaison(new string[] { "Konzertsaison" }, true));
            }
            catch (Exception ex)
            {
                //Fehler werden nach oben gereicht. 
                throw ex;
            }
		}
        /// <summary>
        /// Holt die Daten zum übergebenen Parameter
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            DataSet dsSuche = new DataSet();

            try
            {
                #region Suche Ausführen

                // Ausführen der DAOs
                IDataAccessLayerBase.IDataAccessObject daoSSExportZeile = getDataAccessObject("SS_ExportZeile");
                DataTable zSSExpZeile = daoSSExportZeile.GetDatenSuche(param);
                zSSExpZeile.TableName = "SSExportZeile"; /* Namen für Tabelle vergeben, da ALLE DaoTabellen den gleichen namen haben */
                dsSuche.Tables.Add(zSSExpZeile);

                #endregion

                #region DsDaten

                // Constraints on the old SSExportZeile table are removed before clearing and
                // merging, so the incoming rows are not checked against them. Whenever DsDaten
                // holds any table, one of them is expected to be SSExportZeile; otherwise the
                // indexer returns null and this call throws.
                if (DsDaten.Tables.Count > 0) DsDaten.Tables["SSExportZeile"].Constraints.Clear();
                DsDaten.Clear();
                DsDaten.Merge(dsSuche);

                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
		}

        public DateTime GetLastExportCreation(Guid fk_SS_Schnittstelle, Guid fk_SS_Export)
        {
            DataTable dtLast = FillDatenTable("SSLastExportCreation",
                new String[] {fk_SS_Schnittstelle.ToString(), fk_SS_Export.ToString()});

            // Falls back to the current time when no earlier creation is found; a DBNull in
            // LastCreationDate would make the cast throw.
            if (dtLast.Rows.Count > 0)
                return (DateTime)dtLast.Rows[0]["LastCreationDate"];

            return DateTime.Now;
        }

        public void CreateExport(Guid fk_SS_Schnittstelle, Guid fk_SS_Export, Guid fk_Saison,
            Boolean lastCreation, DateTime from, DateTime to)
        {
            // Parameters are matched by name; @FK_User comes from the static User.PK_Person, not
            // from the arguments.
            ExecuteProcedur("eCert_SSExport@Create",
                new IDataAccessLayerBase.ProzedurParameter[] {
                new IDataAccessLayerBase.ProzedurParameter("@FK_SS_Schnittstelle", fk_SS_Schnittstelle), 
                new IDataAccessLayerBase.ProzedurParameter("@FK_SS_Export", fk_SS_Export),
                new IDataAccessLayerBase.ProzedurParameter("@FK_SS_Saison", fk_Saison),
                new IDataAccessLayerBase.ProzedurParameter("@LastCreation", lastCreation),
                new IDataAccessLayerBase.ProzedurParameter("@From", from),
                new IDataAccessLayerBase.ProzedurParameter("@To", to), 
                new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person)});
        }

        public DataTable dtSSExport(string fk_SS_Schnittstelle)
        {
            //Holt den zu definierenden Export in die Tabelle.
            IDataAccessLayerBase.IDataAccessObject daoSSExport = getDataAccessObject("SS_Export");
            // Returns the DAO table directly; it is neither renamed nor merged into DsDaten.
            return daoSSExport.GetDatenSuche(new string[] { fk_SS_Schnittstelle });
        }

        /// <summary>
        /// Update der Exportzeilen
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject SSExportZeile = getDataAccessObject("SS_ExportZeile");
            try
            {
                // Unlike the other Update methods in this library, this one opens no transaction;
                // only the SSExportZeile table is written.
                SSExportZeile.Update(DsDaten.Tables["SSExportZeile"]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
		#endregion
    }


}
