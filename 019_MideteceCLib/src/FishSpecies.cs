/*
 * Loads fish species rows into DsDaten. GetDaten queries the "Dummy" object, and GetDatenSuche
 * runs the "FishSpecies" search. Each clears DsDaten, merges the result and then the meta tables.
 * Update does nothing, so changes made here are never saved. The meta set is static and stays
 * empty.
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
    public class FishSpecies : eCDataLib, IDataLib
    {
		public static string OBJEKT = "FishSpecies";
		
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

        public FishSpecies() : base() { }

        #endregion Constructors

        #region submethodes - non static

        #endregion submethodes - non static

        #region abstract methods

        public override void GetMetaDaten()
        {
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

        public void GetDaten(string[] param)
        {
            // The load goes through the "Dummy" object, not through OBJEKT, which only the search
            // uses.
            IDataAccessObject objektObject = getDataAccessObject("Dummy");

            DsDaten.Clear();

            DataTable ftm = objektObject.GetDaten(param);
            DsDaten.Merge(ftm);
            // Meta tables are merged after the data, so lookup tables sit beside the result.
            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenSuche(string[] param)
        {
            IDataAccessObject myObject = getDataAccessObject(OBJEKT);

            DsDaten.Clear();

            // The search uses GetDatenSuche on the FishSpecies object; param holds the caller's
            // search values.
            DataTable fsm = myObject.GetDatenSuche(param);
            DsDaten.Merge(fsm);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Left empty, so nothing loaded through this class is written back.
        /// </summary>
        public void Update()
        {
        }


        #endregion
    }
}
