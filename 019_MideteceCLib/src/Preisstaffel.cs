using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ValnoVio.eCInterfaces;
namespace Midetec.eCLib
{
    /// <summary>
    /// Price tiers loaded for a single object.
    /// </summary>
    public class Preisstaffel: eCDataLib, IDataLib
    {
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
        }
        /// <summary>
        /// Static, so the meta DataSet is shared by all instances.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Methode um aus einzelnen Referenztabellen ein Meta DataSet zu erstellen
        /// </summary>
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
        /// <summary>
        /// Tabelle mit Preisstaffelnd die für ein Objekt geladen werden können
        /// </summary>
        public DataTable DtPreisStaffel
        {
            get
            {
                return DsDaten.Tables["Preisstaffel"];
            }
            // The setter ignores its value; the table can only be changed through DsDaten.
            private set
            {
            }
        }
        /// <summary>
        /// Konstruktor
        /// </summary>
        public Preisstaffel() 
        {
        }
        /// <summary>
        /// Laden der Preisstaffeldaten für ein Objekt
        /// </summary>
        /// <param name="param">FK des Objekts</param>
        public void GetDaten(string[] param)
        {
            DataTable dtPreisstaffel = addDsTable("Preisstaffel", param);
            // The defaults make new tier rows start at 0 instead of DBNull for the quantities and
            // the unit price.
            dtPreisstaffel.Columns["VonMenge"].DefaultValue = 0;
            dtPreisstaffel.Columns["BisMenge"].DefaultValue = 0;
            dtPreisstaffel.Columns["PreisEH"].DefaultValue = 0;
        }
        /// <summary>
        /// Updaten der Preisstaffel
        /// </summary>
        public void Update()
        {
            // Saves the loaded tiers in one transaction; the bare throw keeps the original stack
            // trace.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Preisstaffel", true);

            try
            {
                BeginnTran();
                dao.Update(DtPreisStaffel);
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
