/*
 * Loads the Einstellungen table into DsDaten and saves it back in one transaction. The static meta
 * set holds a single lookup table for Modulkategorie, in which deleted entries are shown. GetDaten
 * registers the loaded table with RegisterAutoSetPK. It also gives new rows a module category of
 * 0.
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
    public class Einstellungen : eCDataLib, IDataLib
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

        public Einstellungen() : base() { }

        #endregion Constructors

        #region submethodes - non static

        #endregion submethodes - non static

        #region abstract methods

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            try //Hilfsdaten
            {
				//database: Modulkategorie
				DataSet ds = DsMeta;
				// StDeletedRow.Show keeps deleted categories in the lookup, so rows that still
				// point at them can be displayed.
				ds.Tables.Add(GetHilfsDatenLeer("Modulkategorie", StDeletedRow.Show));

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            try
            {
                // DsDaten is cleared before the reload so rows from an earlier call are not kept.
                DsDaten.Clear();
                RegisterAutoSetPK(addDsTable("Einstellungen", "Einstellungen", true, false, param));
				// New settings rows start with FK_STModulKategorie 0 unless the caller sets a
				// category.
				DsDaten.Tables["Einstellungen"].Columns["FK_STModulKategorie"].DefaultValue = 0;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessObject myObject = getDataAccessObject("Einstellungen", true);

            try
            {
                BeginnTran();
                // Every pending insert, change and delete in the Einstellungen table goes in one
                // transaction; on failure it is rolled back and the error is rethrown.
                myObject.Update(DsDaten.Tables["Einstellungen"]);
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
