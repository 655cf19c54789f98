/*
 * Data library for the CompanyDataList table in two forms: the table itself and a table with a
 * "New" suffix. GetDaten fills the first form, GetData adds the second, and Update saves whichever
 * one DsDaten holds.
 */
using System;
using System.Data;
using System.Linq;


using IDataAccessLayerBase;
using DataAccessLayerBase;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    #region Midetec.eCLib.CompanyDataList

    public class CompanyDataList : eCDataLib, IDataLib
    {
        #region Properties
        public static string DATATABLENAME = "CompanyDataList";
        public static string MultiClientMode = "CompanyDataList-MultiClientMode";
        #endregion Properties

        #region Methods

        public CompanyDataList()
        {
        }


        public CompanyDataList(System.Data.DataSet daten):this()
        {
            this.Daten = daten;
        }



        #region IDataLib Members

        public override void GetMetaDaten()
        {
            System.Data.DataSet ds = DsMeta = new DataSet();
        }

        public void GetDaten(string[] param)
        {
            this.FillDaten(DATATABLENAME, param, BusinessLayerBase.BusinessBaseObject.SearchMethod.Normalsuche);
            DsDaten.Merge(this.DsMetaDaten);
        }

        public void GetData(string NrName)
        {
            this.addDsTable(DATATABLENAME + "New", new String[] { NrName });
        }


        public void Update()
        {
            //alten oder neuen DataAccessLayer holen
            IDataAccessLayerBase.IDataAccessObject objDataLayerdAls = getDataAccessObject(DATATABLENAME, true);
            IDataAccessLayerBase.IDataAccessObject objDataLayerdNeu = getDataAccessObject(DATATABLENAME + "New", true);
            this.BeginnTran();
            try
            {
                // Only one table is written: the plain table when DsDaten contains it, otherwise
                // the New table. Any exception rolls the transaction back and is rethrown with
                // throw, which keeps the original stack trace.
                if (this.DsDaten.Tables.Contains(DATATABLENAME))
                    objDataLayerdAls.Update(DsDaten.Tables[DATATABLENAME]);
                else
                    objDataLayerdNeu.Update(DsDaten.Tables[DATATABLENAME + "New"]);

                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        #endregion IDataLib Members

        #endregion Methods
    }

    #endregion Midetec.eCLib::CompanyDataList

}
