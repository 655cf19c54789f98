/*
 * Loads four tables (Edit, Edit_FK_Objekt, Modus, AttributZuModus) into DsDaten with the same
 * parameters, together with the meta tables. Update writes Edit, Edit_FK_Objekt and
 * AttributZuModus back in one transaction. UpdateModus writes Modus on its own, outside any
 * transaction. The meta set is static, so all Edit instances share it.
 */
using System;
using System.Data;
using Midetec.eCDal;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using IBusinessLayerBase.Authentication;
using Midetec.eCLib;

namespace Midetec.eCLib
{
    /// <summary>
    /// Objekt für den Ticketservice
    /// </summary>
    public class Edit : eCDataLib, IDataLib
    {
        //------------------------------------
        //STATIC
        //------------------------------------

        #region submethodes - static

        private static DataSet _dsMeta;

        #endregion submethodes - static


        #region objektspezifisch - static

        #endregion objektspezifisch - static

        //------------------------------------
        //Properties
        //------------------------------------

        #region Properties

        protected override DataSet _DsMeta
        {
            get
            {
                // Backed by a static field, so every Edit instance reads and replaces the same
                // meta DataSet.
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        #endregion Properties

        //------------------------------------
        //NON-STATIC
        //------------------------------------

        #region Constructors

        public Edit() : base() { }

        #endregion Constructors

        #region submethodes - non static

        #endregion submethodes - non static

        #region abstract methods
        public override void GetMetaDaten()
        {
            // The meta set is replaced by a new, empty DataSet; nothing is loaded into it.
            DsMeta = new DataSet();
            try //Hilfsdaten
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                // Only the Edit and Edit_FK_Objekt objects receive the language and user; Modus
                // and AttributZuModus are queried without them.
                IDataAccessObject editObject = getDataAccessObject("Edit");
				editObject.Sprache = Sprache;
				editObject.User = User;
				IDataAccessObject editKObject = getDataAccessObject("Edit_FK_Objekt");
				editKObject.Sprache = Sprache;
				editKObject.User = User;
				IDataAccessObject modusObject = getDataAccessObject("Modus");
                // The order of the adds matters, because Update writes Tables[0] and Tables[1] by
                // position and expects them to be Edit and Edit_FK_Objekt.
                ds.Tables.Add(editObject.GetDaten(param));
               ds.Tables.Add(editKObject.GetDaten(param));
                ds.Tables.Add(modusObject.GetDaten(param));

				IDataAccessObject attributZuModusObject = getDataAccessObject("AttributZuModus");
				ds.Tables.Add(attributZuModusObject.GetDaten(param));

				// The default is set on the freshly loaded Edit table before it is merged into
				// DsDaten.
				ds.Tables["Edit"].Columns["VisibleForSysadmin"].DefaultValue = true;

                // Clear removes the old rows so the merge does not mix them with an earlier load;
                // the meta tables are then merged in beside the data.
                DsDaten.Clear();
                DsDaten.Merge(ds);
				DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        
        
        public void UpdateModus()
        {
            IDataAccessObject modusObject = getDataAccessObject("Modus");
            // Modus is written with no transaction and its changes are accepted at once, so they
            // are not sent again.
            modusObject.Update(DsDaten.Tables["Modus"]);
            DsDaten.Tables["Modus"].AcceptChanges();
        }
        public void Update()
        {
            IDataAccessObject editObject = getDataAccessObject("Edit", true);
            IDataAccessObject edit_FK_ObjektObject = getDataAccessObject("Edit_FK_Objekt", true);
			IDataAccessObject attributZuModusObject = getDataAccessObject("AttributZuModus", true);

            try
            {
                // All three tables are written in one transaction; any failure rolls back all of
                // them and rethrows. Modus is not part of this transaction.
                BeginnTran();
                editObject.Update(DsDaten.Tables[0]);
                edit_FK_ObjektObject.Update(DsDaten.Tables[1]);
				attributZuModusObject.Update(DsDaten.Tables["AttributZuModus"]);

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
