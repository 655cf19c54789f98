/*
 * Loads and saves the ZertifizierungNeu table, and builds a certificate row set by joining a
 * customer and season query with a product label query. GetDaten loads the table and merges the
 * meta data into DsDaten, and Update writes it back in one transaction. CustomLINQtoDataSetMethods
 * turns any sequence into a DataTable through ObjectConverter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Linq;
using Midetec.ActiveDirectoryAccess.LinqExtentions;

namespace Midetec.eCLib
{

    #region eine handgeschriebene IDataLib

    public class ZertifizierungNeu : eCDataLib, IDataLib
    {
        #region class specifics

        private static DataSet _dsMeta;

        /// <summary>
        /// Used both as the local table name and as the data access object name.
        /// </summary>
        public const string _ZertifizierungNeu = "ZertifizierungNeu";

        public ZertifizierungNeu()
            : base()
        {
        }

        #endregion

        #region DataLib Methoden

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

            DsMeta = new DataSet();
        }

        #region Fortbildung

        /// <summary>
        ///  Eigenschaft mit typisierter Tabelle
        /// </summary>
        public DataTable DtZertifizierungNeu
        {
            get
            {
                return DsDaten.Tables[_ZertifizierungNeu];
            }
        }

        public void GetDaten(string[] param)
        {
            // The meta tables are merged after the load, so DsDaten holds both.
            DataTable dt = this.addDsTable(_ZertifizierungNeu, param);
            mergeMetadatenToDsDaten();
        }

        #endregion Fortbildung



        #endregion DataLib Methoden

        #region consumer spcific

        private DataTable LoadDTZertifizierung(Guid fk_Kunde,Guid fk_KonzertSaison)
        {
            // Parameter order is customer key, then concert season key.
            return FillDatenTable("Zertifizierung20", new string[] { fk_Kunde.ToString(), fk_KonzertSaison.ToString() });
        }
        private DataTable LoadDTProdBez()
        {
            // The parameters are fixed, so this result does not depend on the arguments given to
            // BuildZertifizierung.
            return FillDatenTable("Zert20_ProdukteBez", 
                                    new string[] { 
                                                    "ABG",
                                                    "04C2E003-0B7A-4062-B5CC-1CF35BE8EF42",
                                                    "C1C39F4C-41C0-4DDC-A7B4-2F20D99E1698",
                                                    "19.08.2010",
                                                    "31.12.2010",
                                                    null});
        }

        public void BuildZertifizierung(Guid fk_Kunde, Guid fk_KonzertSaison)
        {
            DataTable dtZertifizierung = LoadDTZertifizierung(fk_Kunde, fk_KonzertSaison);
            DataTable dtProdBez = LoadDTProdBez();

            // Inner join: keeps certificate rows whose FK_Produkt matches a label row's
            // PK_Verarbeitungsproduktzuverarbeiter and whose RowstateID is 0. A certificate row
            // matching two label rows appears twice. Field<Guid> throws on DBNull, so both key
            // columns must be filled.
            var query = from Zert in dtZertifizierung.AsEnumerable()
                        join bez in dtProdBez.AsEnumerable() on Zert.Field<Guid>("FK_Produkt") equals bez.Field<Guid>("PK_Verarbeitungsproduktzuverarbeiter")
                        where Zert.Field<int>("RowstateID") == 0
                        select Zert;

            DataTable boundTable = query.CopyToDataTable<DataRow>();
        }
        #endregion

        /// <summary>
        /// Saves pending ZertifizierungNeu changes in one transaction. On failure it rolls back and
        /// rethrows the original exception with its stack trace midetec.
        /// </summary>
        public void Update()
        {

            IDataAccessObject data;

            data = this.getDataAccessObject(_ZertifizierungNeu, true);
            try
            {
                this.BeginnTran();

                data.Update(this.DsDaten.Tables[_ZertifizierungNeu]);

                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }
    }

    /// <summary>
    /// Extension overloads that turn any sequence into a DataTable through
    /// ObjectConverter&lt;T&gt;.Convert (026). The short form passes no target table and no load option.
    /// </summary>
    public static class CustomLINQtoDataSetMethods
    {
        /// <summary>
        /// Converts the whole sequence into a table that ObjectConverter builds itself.
        /// </summary>
        public static DataTable CopyToDataTable<T>(this IEnumerable<T> source)
        {
            return new ObjectConverter<T>().Convert(source, null, null);
        }

        /// <summary>
        /// Like the short form, but passes the caller's table and an optional load option through
        /// to ObjectConverter.
        /// </summary>
        public static DataTable CopyToDataTable<T>(this IEnumerable<T> source,
                                                    DataTable table,
                                                    LoadOption? options = null)
        {
            return new ObjectConverter<T>().Convert(source, table, options);
        }

    }

    #endregion eine handgeschriebene IDataLib
}
