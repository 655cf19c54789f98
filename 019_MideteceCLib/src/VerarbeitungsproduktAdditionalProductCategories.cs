/*
 * Edits the additional product categories of one product-to-processor link. GetDaten loads the
 * rows for the given key, makes that key the default for new rows, stores it on the instance, and
 * ensures an Edit column exists. Update writes the stored key onto added or modified rows whose
 * key differs, then saves in one transaction. GetDaten(Guid) must run before Update, because the
 * table is created only there.
 */
using System;
using System.Data;
using System.Linq;
using Midetec.Core.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    public class VerarbeitungsproduktAdditionalProductCategories : eCDataLib, IDataLib
    {
        public const string _VerarbeitungsproduktZuAdditionalProductCategories = "VerarbeitungsproduktZuAdditionalProductCategories";
        /// <summary>
        /// Stays Guid.Empty until GetDaten(Guid) runs; while it is empty, Update skips the key
        /// stamping.
        /// </summary>
        private Guid _FK_VerarbeitungsproduktZuVerarbeiter;
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
        }

        public DataTable DtVerarbeitungsproduktZuAdditionalProductCategories
        {
            get { return DsDaten.Tables[_VerarbeitungsproduktZuAdditionalProductCategories]; }
        }

        void IDataLib.GetDaten(string[] param) { }

        public void GetDaten(Guid FK_VerarbeitungsproduktZuVerarbeiter)
        {
            DataTable tbl = addDsTable(_VerarbeitungsproduktZuAdditionalProductCategories,new string[] { FK_VerarbeitungsproduktZuVerarbeiter.ToString() });
            tbl.Columns["FK_VerarbeitungsproduktZuVerarbeiter"].DefaultValue = FK_VerarbeitungsproduktZuVerarbeiter;
            _FK_VerarbeitungsproduktZuVerarbeiter = FK_VerarbeitungsproduktZuVerarbeiter;
            // The bool Edit column is added only if the query did not return it, so calling
            // GetDaten again does not add it twice.
            if (!tbl.Columns.Contains("Edit"))
                tbl.AddColumn("Edit", typeof(bool));
        }

        public void Update()
        {
            IDataAccessObject ida = getDataAccessObject(_VerarbeitungsproduktZuAdditionalProductCategories, true);
            if (_FK_VerarbeitungsproduktZuVerarbeiter != Guid.Empty)
            {
                foreach (DataRow x in DtVerarbeitungsproduktZuAdditionalProductCategories.Rows)
                {
                    // Only Added or Modified rows are changed. A missing key is read as
                    // Guid.Empty, so it is also replaced, while unchanged and deleted rows keep
                    // their value.
                    if ((x.RowState == DataRowState.Added || x.RowState == DataRowState.Modified) && 
                        x.FieldI<Guid>("FK_VerarbeitungsproduktZuVerarbeiter", Guid.Empty) != _FK_VerarbeitungsproduktZuVerarbeiter) 
                        x.SetFieldI("FK_VerarbeitungsproduktZuVerarbeiter", _FK_VerarbeitungsproduktZuVerarbeiter, false);
                }
            }
            try
            {
                BeginnTran();
                ida.Update(DtVerarbeitungsproduktZuAdditionalProductCategories);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
