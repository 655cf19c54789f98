using System;
using System.Data;

using GemBox.Spreadsheet;
using System.ServiceModel;

using Midetec.eCLib;
using ValnoVio.eCInterfaces;

namespace Midetec.CLib.QMHandbuch
{
    /// <summary>
    /// Handelt alle Anfragen bezüglich verteiler in QMHandbuch
    /// </summary>
    public class QMHandbuchVerteiler : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so all instances of this class share one metadata set.
        /// </summary>
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region IDataLib Members

        /// <summary>
        /// Mit dieser Prozedur werden die Daten aus der Datenbank abgefragt.
        /// </summary>
        /// <param name="param">Die Parameter werden in einem String-Array gefüllt. Hierbei ist zu beachten, dass die Parameter
        /// in der richtigen Reihenfolge übergeben werden.</param>
        public void GetDaten(String[] param)
        {
            getDataAccessObject("QMHandbuchVerteilerGetMailAdressen");
            // Results go into the instance data set through FillDaten using the search method;
            // param must follow the order the query expects.
            FillDaten(getDataAccessObject("QMHandbuchVerteilerGetMailAdressen"), "QMHandbuchVerteilerGetMailAdressen", param, BusinessLayerBase.BusinessBaseObject.SearchMethod.Search);
        }
        #endregion

        #region Aufbereitete Daten
        /// <summary>
        /// Gibt die Emailadressen der Verteiler zurück
        /// </summary>
        /// <returns></returns>
        public DataTable loadQMHandbuchMailAdressen(Guid fk_Objekt, Midetec.eCLib.QMHandbuch.QMHandbuch.Verteiler verteiler, Guid fk_PersonOwner, int fk_Position)
        {
            // The order of the arguments must match the query: object, list type as its integer
            // value, owner person, position. The result is returned directly and not kept in the
            // instance data.
            return this.getDataAccessObject("QMHandbuchVerteilerGetMailAdressen").GetDatenSuche(new string[] { fk_Objekt.ToString(), ((int)verteiler).ToString(), fk_PersonOwner.ToString(), fk_Position.ToString() });
        }
        #endregion

        /// <summary>
        /// Librarymethode zum Updaten der Daten bzw. Ausführen einer Aktion
        /// </summary>
        public void Update()
        {

        }
    }
}
