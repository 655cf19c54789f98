/*
 * Edits the multiplier items of one checklist within one Kontrolle. GetDatenMultiplier loads them
 * and sets column defaults so new rows inherit both keys; GetMultiplierTextTemplate finds the item
 * text pattern; RecalcItems turns a count and a pattern into numbered rows; Update saves the table
 * in a transaction. In the web app an extra one-row table, AddElementsParameter, holds a count of
 * 1 and an empty template.
 */
using System;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using DataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    public class KontrolleChecklisteMultiplierItem : eCDataLib, IDataLib
    {
        #region Membervariablen
        #region _DsMeta-Slot
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        #endregion
        #endregion



        #region Konstruktoren
        public KontrolleChecklisteMultiplierItem() { }
        #endregion

        #region Zugriffsfunktionen
        // XML-Kommentare in englischer Sprache, sonst wird es mit Lokalisierungsfehlern kompliziert...

        public DataTable DT_KontrolleChecklisteMultiplierItem
        { get { return DsDaten.Tables[STR_KontrolleChecklisteMultiplierItem]; } }
        #endregion

        #region virtuelle Überschreibungen
        public override void GetMetaDaten()
        {
            // Metadatenspeicherfläche erzeugen:
            DsMeta = new DataSet();
        }
        #endregion




        public const string STR_KontrolleChecklisteMultiplierItem = "KontrolleChecklisteMultiplierItem";
        public const string DataTableNameAddElements = "AddElementsParameter";



        public void GetDatenMultiplier(Guid FK_Kontrolle, Guid ID_Checkliste)
        {
            RegisterAutoSetPK(addDsTable(STR_KontrolleChecklisteMultiplierItem, FK_Kontrolle.ToString(), ID_Checkliste.ToString()));

            // These defaults fill both keys and an order of 0 into any row made by NewRow, such as
            // those RecalcItems adds.
            DT_KontrolleChecklisteMultiplierItem.Columns["FK_Kontrolle"].DefaultValue = FK_Kontrolle;
            DT_KontrolleChecklisteMultiplierItem.Columns["ID_Checkliste"].DefaultValue = ID_Checkliste;
            DT_KontrolleChecklisteMultiplierItem.Columns["ItemOrder"].DefaultValue = 0;

            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                DataTable dataTableAddElements = new DataTable(DataTableNameAddElements);
                AddColumnWithValuesToDataTable(dataTableAddElements, "Count", typeof(int), 1, false);
                AddColumnWithValuesToDataTable(dataTableAddElements, "TextTemplate", typeof(string), "", false);
                // Exactly one row is added, so the parameter table always offers one set of
                // values.
                dataTableAddElements.Rows.Add(dataTableAddElements.NewRow());
                addDsTable(dataTableAddElements);
            }
        }

        /// <summary>
        /// Der TextTemplate herausfinden
        /// </summary>
        public string GetMultiplierTextTemplate(Guid FK_Checkliste, string language)
        {
            // logic:
            //   1. if multilingual localisation exists, use it
            //   2. if multilingual localisation not exists, and language="de", the use non-multilingual localisation from Checkliste (German)
            //   3. else take nothing at all
            Mehrsprachigkeit objMehrsprachigkeit = new Mehrsprachigkeit();
            objMehrsprachigkeit.GetDaten(FK_Checkliste, Mehrsprachigkeit.LocalisierungsartEnum.MultiplierTextTemplate, null);
            string s = objMehrsprachigkeit.GetText(language, null);
            // Fallback when the localisation is empty: read the CheckListe row by key and use its
            // MultiplierTextTemplate only if exactly one row came back; otherwise the empty result
            // is returned.
            if (string.IsNullOrEmpty(s))
            {
                FillDaten("CheckListe", FK_Checkliste, BusinessBaseObject.SearchMethod.GET);
                DataTable tbl = Daten.Tables["CheckListe"];
                if (tbl.Rows.Count == 1)
                    s = tbl.FieldWithCheck<string>("MultiplierTextTemplate", 0);
            }

            return s;
        }

        public void RecalcItems(int count, string template, bool replace)
        {
            // Snapshot of current rows only, so rows already marked deleted are not counted.
            var rows = DT_KontrolleChecklisteMultiplierItem.Select("", "", DataViewRowState.CurrentRows);
            if (replace)
            {
                // Zeilen löschen
                foreach (var row in rows)
                {
                    // Rows added since the last load vanish at once; loaded rows stay in the table
                    // marked Deleted.
                    row.Delete();
                }
            }

            // fetch the number which will be used first
            int number = rows.Length + 1; // for a first new row, number
            bool something = false;
            foreach (DataRow dr in DT_KontrolleChecklisteMultiplierItem.Rows)
            {
                if (dr.RowState == DataRowState.Deleted) continue;
                something = true;
                break;
            }

            // If no live row is left, for instance after replace, numbering restarts at 1.
            if (!something) number = 1;

            // Finds the highest ItemOrder among live rows and starts one above it: orders 0, 2 and
            // 5 give new orders 6, 7 and so on.
            int orderNumber = 0;
            foreach (DataRow dr in DT_KontrolleChecklisteMultiplierItem.Rows)
            {
                if (dr.RowState == DataRowState.Deleted) continue;

                if (dr.FieldI<int>("ItemOrder", 0) > orderNumber) orderNumber = dr.FieldI<int>("ItemOrder", 0);
            }

            orderNumber++;

            // Every # in the template becomes the row number: template "Point #", count 2 and
            // first number 4 give "Point 4" and "Point 5".
            string format = template.Replace("#", "{0}");

            for (int i = 0; i < count; i++)
            {
                // NewRow already applies the column defaults, so only text and order are set here.
                var row = DT_KontrolleChecklisteMultiplierItem.NewRow();
                DT_KontrolleChecklisteMultiplierItem.Rows.Add(row);

                row["ItemText"] = string.Format(format, number);
                row["ItemOrder"] = orderNumber;

                number++;
                orderNumber++;
            }
        }

        /// <summary>
        /// nicht implementiert!!!
        /// </summary>
        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// schreibt die DatenSets in die DB
        /// </summary>
        public void Update()
        {
            var objKontrolleChecklisteMultiplierItem = getDataAccessObject(STR_KontrolleChecklisteMultiplierItem, true);

            try
            {
                BeginnTran();
                objKontrolleChecklisteMultiplierItem.Update(DsDaten.Tables[STR_KontrolleChecklisteMultiplierItem]);
                CommitTran();
            }
            catch
            {
                // Failure rolls back and rethrows the original exception.
                RollBackTran();
                throw;
            }
        }

       
    }
}
