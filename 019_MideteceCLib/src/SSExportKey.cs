/*
 * Edits key mappings for one Schnittstelle and one Export. GetMetaDaten loads the SS_Schnittstelle
 * list into the static meta DataSet. GetDaten fills DsDaten with two tables from the same
 * SS_ExportKey DAO, one selected by param[0] with type "Schnittstelle" and one by param[1] with
 * type "Export". Update writes both back inside one transaction and depends on GetDaten having
 * run, because it addresses the tables by position.
 */
using System;
using System.Data;


using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class SSExportKey : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
            public SSExportKey()
                : base()
            {

            }

            /// <summary>
            /// liefert die statischen Hilfsdaten
            /// </summary>
            public override void GetMetaDaten()
            {
                DsMeta = new DataSet();
                DataSet dsMetaDaten = DsMeta; //jetzt erst holen, weil NewMetaTable darauf zugreift

                try
                {
                    IDataAccessLayerBase.IDataAccessObject daoSchnittstelle = getDataAccessObject("SS_Schnittstelle");
                    DataTable dtSchnittstelle = daoSchnittstelle.GetDatenSuche(new string[1]);
                    dtSchnittstelle.TableName = "hilSchnittstelle"; /* Namen für Tabelle vergeben, da ALLE DaoTabellen den gleichen namen haben */
                    dsMetaDaten.Tables.Add(dtSchnittstelle); /* In Metadatenset einfügen */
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
                // DataSet.Clear removes rows only; tables from earlier calls keep their schema and
                // are refilled by the merges below.
                DsDaten.Clear();

                IDataAccessLayerBase.IDataAccessObject daoSSExportKey = getDataAccessObject("SS_ExportKey");
                // param needs at least two elements: param[0] selects the "Schnittstelle" rows and
                // param[1] the "Export" rows.
                DataTable dtschnittstelle = daoSSExportKey.GetDaten(new string[] { param[0], "Schnittstelle" });
                dtschnittstelle.TableName = "SSKeySchnittstelle";
                DsDaten.Merge(dtschnittstelle);
                dtschnittstelle = null;

                dtschnittstelle = daoSSExportKey.GetDaten(new string[] { param[1], "Export" });
                dtschnittstelle.TableName = "SSKeyExport";
                DsDaten.Merge(dtschnittstelle);
            }

            /// <summary>
            /// Update der Schlüssel
            /// </summary>
            public void Update()
            {
              IDataAccessLayerBase.IDataAccessObject SSExportKey = getDataAccessObject("SS_ExportKey", true);
            try
            {
                BeginnTran();
                // Tables[0] and Tables[1] rely on the merge order in GetDaten, SSKeySchnittstelle
                // first and SSKeyExport second. If either update throws, the whole transaction is
                // rolled back and the exception is rethrown.
                SSExportKey.Update(DsDaten.Tables[0]);
                SSExportKey.Update(DsDaten.Tables[1]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        public DataTable dtSSExport(string fk_SS_Schnittstelle)
        {
            //Holt den zu definierenden Export in die Tabelle.
            IDataAccessLayerBase.IDataAccessObject daoSSExport = getDataAccessObject("SS_Export");
            // Same lookup as in SSExport: returns the SS_Export rows for one Schnittstelle key
            // without storing them.
            return daoSSExport.GetDatenSuche(new string[] { fk_SS_Schnittstelle });
        }
        #endregion
    }
}
