/*
 * Loads, defaults and saves the COCToProductToOutput rows that belong to one COCToProduct key,
 * using the data-access object of the same name. GetMetaDaten fills the class-wide meta set with
 * the COCDefinition helper table. GetDaten(string[]) queries the rows and replaces DsDaten with
 * them plus DsMetaDaten, then calls SetDefaultValues with the first parameter so new rows carry
 * the parent key. Update writes the table inside a transaction and rolls it back on any error.
 * GetAlleSaisonen builds a table of season years from the FSC season settings.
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
    /// Lib Objekt für COC-Zuordnungen zwischen Produkt und Output
    /// </summary>
    public class COCToProductToOutput : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class shares one meta DataSet, which the overridden
        /// _DsMeta property reads and writes.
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
        public System.Data.DataSet DsHistory = new System.Data.DataSet();

        public COCToProductToOutput() { }

        public override void GetMetaDaten()
        {
            // A new DataSet replaces the shared meta set on each call, so helper tables from an
            // earlier call are dropped before COCDefinition is added again. Adding to the old set
            // would throw on the duplicate table name.
            base.DsMeta = new System.Data.DataSet();
            DataSet ds = base.DsMeta;
            try
            {
               
                // Hier die notwendigen Hilfsdaten
                ds.Tables.Add(this.GetHilfsDatenLeer("COCDefinition", StDeletedRow.Show));
                
            }
            catch (System.Exception exc)
            {
                throw exc;
            }
        }

        public void GetDaten(string fk_COCToProduct)
        {
            // Wraps the key in a one-element array. The key must be a Guid string, because
            // SetDefaultValues parses param[0].
            GetDaten(new string[] { fk_COCToProduct });

        }

        public void GetDaten(string[] param)
        {
            System.Data.DataSet ds = new System.Data.DataSet();
            try
            {
                // hier der Zugriff auf die Datenbank
                IDataAccessObject cmd = getDataAccessObject("COCToProductToOutput");
                ds.Tables.Add(cmd.GetDaten(param));
                // Clear followed by Merge replaces the previously loaded rows. Merging DsMetaDaten
                // afterwards puts the helper tables into the same set as the data.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
                // Must run after the merge, because the COCToProductToOutput table it changes is
                // only guaranteed in DsDaten from here on. A null param[0], or one that is not a
                // Guid, throws here and is rethrown.
                SetDefaultValues(param[0]);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        public void Update()
        {
            try
            {

                IDataAccessObject cmd = getDataAccessObject("COCToProductToOutput", true);
                // The steps run in the order begin, update, commit. A failure in the update or the
                // commit rolls the transaction back before the exception is rethrown.
                BeginnTran();
                cmd.Update(DsDaten.Tables["COCToProductToOutput"]);
                CommitTran();
            }
            catch (System.Exception exc)
            {
                RollBackTran();
                throw exc;
            }
        }

        /// <summary>
        /// Default Werte für neuen COC- Output
        /// </summary>
        /// <param name="fk_product">FK_COCToProduct</param>
        public void SetDefaultValues(string fk_product)
        {
            // Defaults apply to rows created after this call: the parent key from fk_product, an
            // empty Guid for Einheit, the current year as Saison, and zero for FK_Definition and
            // Menge. Both timestamps are fixed to the time of this call, not the time of row
            // creation. Creator and editor come from the logged-in user's PK_Person, which must
            // parse as a Guid.
            DsDaten.Tables["COCToProductToOutput"].Columns["FK_COCToProduct"].DefaultValue = new System.Guid(fk_product);
            DsDaten.Tables["COCToProductToOutput"].Columns["Einheit"].DefaultValue = System.Guid.Empty;
            DsDaten.Tables["COCToProductToOutput"].Columns["Saison"].DefaultValue = DateTime.Now.Year;
            DsDaten.Tables["COCToProductToOutput"].Columns["FK_Definition"].DefaultValue = 0;
            DsDaten.Tables["COCToProductToOutput"].Columns["TimeStampAnl"].DefaultValue = System.DateTime.Now;
            DsDaten.Tables["COCToProductToOutput"].Columns["TimeStamp"].DefaultValue = System.DateTime.Now;
            DsDaten.Tables["COCToProductTOOutput"].Columns["FK_UserAnl"].DefaultValue = new System.Guid(Midetec.eCLib.User.PK_Person);
            DsDaten.Tables["COCToProductTOOutput"].Columns["FK_User"].DefaultValue = new System.Guid(Midetec.eCLib.User.PK_Person);
            DsDaten.Tables["COCToProductTOOutput"].Columns["Menge"].DefaultValue = 0;

        }


        /// <summary>
        /// Retrieves all seasons between the settings and returns a XML data table.
        /// </summary>
        /// <param name="typ">Change of year for which year numbers used to create the season.</param>
        /// <returns>DataTable with all seasons as seasonname and value.</returns>
        protected System.Data.DataTable GetAlleSaisonen(string typ)
        {
            // The fallback range runs from last year to next year: if the current year is Y, start
            // is Y-1 and end is Y+1.
            Int32 start = DateTime.Now.Year - 1;
            Int32 ende = start + 2;
            try
            {
                // The settings override the fallback. Convert.ToInt16 throws for text that is not
                // a number or exceeds 32767, and any such failure restores both fallback values.
                start = Convert.ToInt16(LoadEinstellung("FSC-SaisonStart"));
                ende = Convert.ToInt16(LoadEinstellung("FSC-SaisonEnde"));

            }
            catch { start = DateTime.Now.Year - 1; ende = start + 2; }
            // A value of 0 falls back separately for each end. Start 0 becomes Y-1. End 0 becomes
            // start+2, computed from the possibly configured start, so a configured start S with
            // end 0 gives S to S+2.
            if (start.Equals(0)) start = DateTime.Now.Year - 1;
            if (ende.Equals(0)) ende = start + 2;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            System.Xml.XmlTextWriter wrtr = new System.Xml.XmlTextWriter(new StringWriter(sb));
            wrtr.WriteStartElement("root");
            // Saisonen
            for (int i = start; i <= ende; i++)
            {
                // Each year becomes one hilSaison element whose name and value hold the same text.
                // ReadXml then infers a hilSaison table with string columns name and value.
                wrtr.WriteStartElement("hilSaison");
                wrtr.WriteElementString("name", i.ToString());
                wrtr.WriteElementString("value", i.ToString());
                wrtr.WriteEndElement();
            }
            wrtr.WriteEndElement();
            wrtr.Close();
            System.Data.DataSet Saisondaten = new System.Data.DataSet();
            Saisondaten.ReadXml(new StringReader(sb.ToString()));
            // Copy detaches the table from the temporary DataSet. A table that still belongs to
            // one DataSet cannot be added to another.
            return Saisondaten.Tables[0].Copy();

        }
    }
}
