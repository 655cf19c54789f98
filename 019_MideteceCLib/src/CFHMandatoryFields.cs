/*
 * Checks a customer's mandatory fields for a service by passing the values to a data access object
 * and returning its XML answer. GetDaten and Update have empty bodies.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Zusammenfassung für CFHMandatoryFields.
    /// </summary>
    public class CFHMandatoryFields : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        #region Declarations

        #region Constants

        /// <summary>
        /// Static, so every instance shares one metadata set.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        #endregion//Constants

        #endregion//Declarations


        #region Properties

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion//Properties

        #region Methoden


        public CFHMandatoryFields() : base()
        {


        }

        public void GetDaten(string[] param)
        {
        }


        public void Update()
        {
        }

        #endregion

        #region eCert_Bav
        /// <summary>
		/// Prüft ob Pflichtfelder entsprechend der Profilvorgaben befüllt sind
		/// </summary>
		/// <returns></returns>
        public string checkFields(string fk_kunde, string dienstleistung)
        {
            // Without a person, the check runs with a null person parameter.
            return checkFields(fk_kunde, null, dienstleistung);
        }
        public string checkFields(string fk_kunde, string fk_person, string dienstleistung)
		{

			try
			{
				IDataAccessLayerBase.IDataAccessObject myDOP = getDataAccessObject("CFHMandatoryFields");
				// The three values are passed in this order, and an exception from the data access
				// call reaches the caller.
				return myDOP.GetDatenXml(new string[] { fk_kunde, fk_person, dienstleistung });


			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

        #endregion
    }
}
