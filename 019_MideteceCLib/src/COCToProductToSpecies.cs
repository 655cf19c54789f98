/*
 * Manages the COCToProductToSpecies rows linked to one COCToProduct key. GetMetaDaten builds the
 * class-wide meta set from category, culture, variety, unit, season and COCDefinition lookup
 * tables. Both GetDaten variants query through the COCToProductToSpecies data-access object, set
 * column defaults for new rows and replace DsDaten; they differ in how they lay out the parameters
 * and in whether DsMetaDaten is merged in. Update saves the table inside one transaction and rolls
 * it back on error.
 */
using System;
using System.IO;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using eCDAL = Midetec.eCDal;
using Midetec.eCLib.eCLibBuilder;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Lib Objekt für COC-Zuordnungen zwischen Produkt und Spezies
    /// </summary>
    public class COCToProductToSpecies : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class shares one meta DataSet through the overridden
        /// _DsMeta property.
        /// </summary>
        private static System.Data.DataSet _dsMeta = null;
        protected override System.Data.DataSet _DsMeta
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

        public COCToProductToSpecies() { }

        public override void GetMetaDaten()
        {
            // A new DataSet replaces the shared meta set on each call, so tables from earlier
            // calls cannot collide with the ones added below.
            base.DsMeta = new System.Data.DataSet();
            DataSet ds = base.DsMeta;
            try
            {
                // Hilfs-Parameter 
                ds.Tables.Add(this.GetHilfsDatenLeer("Kulturkategorie", StDeletedRow.Show));
                ds.Tables.Add(GetAlleKulturen(new object[] { "Kultur", true }));
                ds.Tables.Add(GetAlleSorten("Sorte"));
                // The AlleKulturen and AlleSorten queries run with the single parameter "1". Their
                // result tables must be named differently from every other table added here, or
                // Tables.Add throws on the duplicate name.
                IDataAccessObject queryCulture = getDataAccessObject("AlleKulturen");
                ds.Tables.Add(queryCulture.GetDaten(new string[] { "1" }));
                IDataAccessObject querySort = getDataAccessObject("AlleSorten");
                ds.Tables.Add(querySort.GetDaten(new string[] {"1"}));
                // The unit query is created directly as a data-layer object and receives one
                // empty-string parameter.
                ds.Tables.Add(new Midetec.eCDal.Get_AlleEinheit().GetDaten(new string[] { "" }));
                // The season list runs from the configured end down to the start, and the current
                // year is flagged as Standard.
                ds.Tables.Add(GetAlleSaisonen("FSC", true));
                // Hier die notwendigen Hilfsdaten
                ds.Tables.Add(this.GetHilfsDatenLeer("COCDefinition", StDeletedRow.Show));
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Sends the key as the first and only parameter. The two-argument overload instead sends
        /// null first and the key second, so the data-access object receives different layouts from
        /// the two.
        /// </summary>
        public void GetDaten(string fk_COC)
        {
            GetDaten(new string[] { fk_COC });

        }

        /// <summary>
        /// Diese Methode wird aufgerufen um die Werte für die Produktart in der Datentabelle zu setzen.
        /// </summary>
        /// <param name="fk_COCToProduct">FK_COCToProduct</param>
        public void GetDaten(string fk_COCToProduct, bool completeCultureLine)
        {
            // Loads the rows for one parent key and then merges DsMetaDaten, so unlike the
            // string[] overload the lookup tables end up beside the data in DsDaten.
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                // der Zugriff auf die Datenbank
                IDataAccessObject cmd = getDataAccessObject("COCToProductToSpecies");
                // The key goes in the second slot, with null in the first.
                ds.Tables.Add(cmd.GetDaten(new string[] { null, fk_COCToProduct }));

                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
                // Defaults are set on the DsDaten table after the merge. New rows get the parent
                // key as a Guid (a key that is not a Guid string throws and is rethrown), "---" as
                // the Code and Kultur placeholders, an empty Guid culture, and zero for category,
                // Menge, Del and RowStateID. Saison defaults to the current year. TimeStamp is
                // fixed to the time of this call.
                DsDaten.Tables["COCToProductToSpecies"].Columns["FK_COCToProduct"].DefaultValue = new System.Guid(fk_COCToProduct);
                DsDaten.Tables["COCToProductToSpecies"].Columns["RowStateID"].DefaultValue = 0;
                System.Data.DataTable dt = DsDaten.Tables["COCToProductToSpecies"];
                dt.Columns["Del"].DefaultValue = 0;
                dt.Columns["TimeStamp"].DefaultValue = DateTime.Now;
                dt.Columns["FK_Kultur"].DefaultValue = System.Guid.Empty;
                dt.Columns["Code"].DefaultValue = "---";
                dt.Columns["Kultur"].DefaultValue = "---";
                dt.Columns["Einheit"].DefaultValue = "";
                dt.Columns["FK_Kulturkategorie"].DefaultValue = 0;
                dt.Columns["Saison"].DefaultValue = System.DateTime.Now.Year;
                dt.Columns["Menge"].DefaultValue = 0;

            }
            catch (System.Exception exc)
            {
                throw exc;
            }
            
        }

        /// <summary>
        /// Sets the same defaults as the two-argument overload, but on the freshly queried table
        /// before it is merged. It also sets FK_User from the logged-in user's PK_Person. It gives
        /// FK_COCToProduct no default and does not merge DsMetaDaten.
        /// </summary>
        public void GetDaten(string[] param)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                // der Zugriff auf die Datenbank
                IDataAccessObject cmd = getDataAccessObject("COCToProductToSpecies");
                ds.Tables.Add(cmd.GetDaten(param));
                // Tables[0] is the single table just added to the local set.
                System.Data.DataTable dt = ds.Tables[0];
                dt.Columns["Del"].DefaultValue = 0;
                dt.Columns["RowStateID"].DefaultValue = 0;
                dt.Columns["TimeStamp"].DefaultValue = DateTime.Now;
                dt.Columns["FK_Kultur"].DefaultValue = System.Guid.Empty;
                dt.Columns["Code"].DefaultValue = "---";
                dt.Columns["Kultur"].DefaultValue = "---";
                dt.Columns["Einheit"].DefaultValue = "";
                dt.Columns["FK_Kulturkategorie"].DefaultValue = 0;
                dt.Columns["Saison"].DefaultValue = System.DateTime.Now.Year;
                dt.Columns["Menge"].DefaultValue = 0;
                // PK_Person must be a Guid string, or the whole load throws before DsDaten is
                // cleared.
                dt.Columns["FK_User"].DefaultValue = new System.Guid(Midetec.eCLib.User.PK_Person);
                DsDaten.Clear();
                DsDaten.Merge(ds);
                
            }
            catch (System.Exception exc)
            {
                throw exc;
            }

        }

        public void Update()
        {
            // The data-access object is fetched before the try. A failure here propagates without
            // a rollback, since no transaction has begun yet.
            IDataAccessObject cmd
                = getDataAccessObject("COCToProductToSpecies", true);
            try
            {
                BeginnTran();
                try
                {
                    cmd.Update(DsDaten.Tables["COCToProductToSpecies"]);
                }
                catch
                {
                    throw;
                }
                CommitTran();
            }
            catch (System.Exception exc)
            {
                // Rolls back whatever the update wrote before the exception, then rethrows.
                RollBackTran();
                throw exc;
            }

        }


        /// <summary>
        /// Retrieves all seasons between the settings and returns a XML data table.
        /// </summary>
        /// <param name="typ">Change of year for which year numbers used to create the season.</param>
        /// <returns>DataTable with all seasons as seasonname and value.</returns>
        protected System.Data.DataTable GetAlleSaisonen(string typ, bool includeEmptyRecord)
        {
            // The range rules match the Output library: fallback Y-1 to Y+1, the FSC settings
            // override it, and a conversion failure or a value of 0 falls back.
            Int32 start = DateTime.Now.Year - 1;
            Int32 ende = start + 2;
            try
            {
                start = Convert.ToInt16(LoadEinstellung("FSC-SaisonStart"));
                ende = Convert.ToInt16(LoadEinstellung("FSC-SaisonEnde"));

            }
            catch { start = DateTime.Now.Year - 1; ende = start + 2; }
            if (start.Equals(0)) start = DateTime.Now.Year - 1;
            if (ende.Equals(0)) ende = start + 2;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.Xml.XmlTextWriter wrtr = new System.Xml.XmlTextWriter(new StringWriter(sb));
            wrtr.WriteStartElement("root");
            // Saisonen
            for (int i = ende; i >= start; i--)
            {
                wrtr.WriteStartElement("hilSaison");
                wrtr.WriteElementString("name", i.ToString());
                wrtr.WriteElementString("value", i.ToString());
                // Exactly one row is marked "true" when the current year lies inside the range,
                // and none otherwise. The flag is written as text, so ReadXml infers a string
                // Standard column.
                if (i == System.DateTime.Now.Year) 
                    wrtr.WriteElementString("Standard", "true");
                else
                    wrtr.WriteElementString("Standard", "false");
                wrtr.WriteEndElement();
            }
            wrtr.WriteEndElement();
            wrtr.Close();
            System.Data.DataSet Saisondaten = new System.Data.DataSet();
            Saisondaten.ReadXml(new StringReader(sb.ToString()));
            // Copy detaches the table from the temporary DataSet so the caller can add it to the
            // meta set.
            return Saisondaten.Tables[0].Copy();

        }
    }
}
