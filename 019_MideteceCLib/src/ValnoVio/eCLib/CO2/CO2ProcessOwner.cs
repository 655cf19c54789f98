using BusinessLayerBase;
using IBusinessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using System.Data;
using System.Web;

namespace ValnoVio.eCLib.CO2
{
    /// <summary>
    /// Nachbearbeitung der Attribute
    /// </summary>
    public class CO2ProcessOwner : eCDataLib, IDataLib
    {
        /// <summary>
        /// Tablename, die in der Procedure verwendet wird.
        /// </summary>
        public static string DATATABLENAME = "CO2ProcessOwner";
        public CO2ProcessOwner() { }
        public CO2ProcessOwner(DataSet daten) : this() { Daten = daten; }
        /// <summary>
        /// laden Grund- sowie Meta-Daten
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet();
            // The countries table is keyed by ISOCode so that rows can be looked up by their
            // country code.
            dsMeta.Tables.Add(GetGruppen("0", "Gruppe", false, false, false));
            DataTable dt = GetLaender("StLaender");
            dt.PrimaryKey = new DataColumn[] { dt.Columns["ISOCode"] };
            dsMeta.Tables.Add(dt);
        }
        /// <summary>
        /// laden eines CO2ProjectOwnerobjektes (Daten + Meta)
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {

            // daten zum eintrag
            getDaten(TB.strToGuid(param[0]));
        }
        /// <summary>
        /// daten laden + Mergen
        /// </summary>
        /// <param name="pk"></param>
        private void getDaten(System.Guid pk)
        {
            FillDaten(DATATABLENAME, pk); // laden des CO2ProcessOwner-objektes
            DsDaten.Merge(DsMetaDaten); // laden metadaten
        }
        /// <summary>
        /// Suchmethode, läd daten + meta
        /// </summary>
        /// <param name="nameNr">suchstring</param>
        /// <param name="group">pflichtfeld, zu dieser gruppe gehören</param>
        /// <param name="country">pflichtfeld, welchem land gehören</param>
        /// <param name="product">pflichtfeld, welchem products ist dieser unter</param>
        /// <param name="process">pflichtfeld, welchem process ist dieser unter</param>
        public void getDatenSuche(string nameNr, int group, string country, string product, string process)
        {
            // The parameter order (name, group, country, product, process) must match what the
            // search procedure expects.
            FillDaten(DATATABLENAME, new string[] { nameNr, group.ToString(), country, product, process }, BusinessBaseObject.SearchMethod.List);
            DsDaten.Merge(DsMetaDaten);
        }
        /// <summary>
        /// CO2ProcessOwner <DsDaten> zu Datenbank speichern
        /// </summary>
        public void Update()
        {
            //Beginn Tranaction
            BeginnTran();
            // No access object is called between begin and commit, so this Update writes no data.
            try
            {
                //Commit und Beende Tranaction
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
