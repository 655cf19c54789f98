/*
 * Loads units (Einheit) and their factors (EinheitFaktor) into DsDaten, both with the same
 * parameters. It also returns a separate factor lookup for one EinheitArt, which is not stored in
 * DsDaten. Update writes back only the Einheit table, in one transaction. The meta set is static
 * and stays empty.
 */
using System;
using System.Data;
using Midetec.eCDal;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using IBusinessLayerBase.Authentication;

namespace Midetec.eCLib
{
    /// <summary>
    /// Objekt für den Ticketservice
    /// </summary>
    public class Einheit : eCDataLib, IDataLib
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

        public Einheit() : base() { }

        #endregion Constructors

        #region submethodes - non static

        #endregion submethodes - non static

        #region abstract methods

        public override void GetMetaDaten()
        {
            // Gives a fresh, empty meta set; the local alias below adds nothing to it.
            DsMeta = new DataSet();

            try //Hilfsdaten
            {
				DataSet ds = DsMeta;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

		public DataTable GetEinheitFaktorCombo(EinheitArt einheitArt)
		{
			IDataAccessObject eekObject = getDataAccessObject("EinheitFaktorCmb");
			eekObject.Sprache = Sprache;
			eekObject.User = User;

			// The single parameter is the enum's integer value as a string, for example "2" for a
			// member whose value is 2. The table goes straight to the caller and does not touch
			// DsDaten.
			DataTable dt = eekObject.GetDaten(new[] { ((int)einheitArt).ToString() });
			return dt;
		}
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                // Both queries receive the caller's language and user, and both use the same param
                // array.
                IDataAccessObject ekObject = getDataAccessObject("Einheit");
                ekObject.Sprache = Sprache;
                ekObject.User = User;
                ds.Tables.Add(ekObject.GetDaten(param));

                IDataAccessObject eckObject = getDataAccessObject("EinheitFaktor");
                eckObject.Sprache = Sprache;
                eckObject.User = User;
                ds.Tables.Add(eckObject.GetDaten(param));

                // Old rows are cleared first so a reload does not accumulate rows from earlier
                // calls.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

     

        public void Update()
        {
            IDataAccessObject myObject = getDataAccessObject("Einheit", true);

            try
            {
                BeginnTran();
                // Only Einheit rows are saved; edits to the EinheitFaktor table in DsDaten are not
                // written by this method.
                myObject.Update(DsDaten.Tables["Einheit"]);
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
