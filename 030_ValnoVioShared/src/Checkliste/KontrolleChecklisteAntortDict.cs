/*
 * Builds a lookup of each checklist's possible answers, keyed by FK_Checkliste, from a table of
 * answer rows, turning each row into a KontrolleChecklisteAntwort. Find returns a copy of one
 * checklist's answers in the order the rows were read, or an empty array for an unknown checklist.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Midetec.Core.Data;

namespace ValnoVio.Shared.Checkliste
{
    public class KontrolleChecklisteAntortDict
    {
        private Dictionary<Guid, List<KontrolleChecklisteAntwort>> dictAw = new Dictionary<Guid, List<KontrolleChecklisteAntwort>>();

        public KontrolleChecklisteAntortDict(DataTable dtAntworten)
        {
            foreach (DataRow dr in dtAntworten.Select())
            {
                Guid fk_kcl = dr.Field<Guid>("FK_Checkliste");

                List<KontrolleChecklisteAntwort> antworten;
                // Rows for the same checklist are appended to one list. No answer is dropped as a
                // duplicate here.
                if (this.dictAw.ContainsKey(fk_kcl))
                {
                    antworten = this.dictAw[fk_kcl];
                }
                else
                {
                    antworten = new List<KontrolleChecklisteAntwort>();
                    this.dictAw.Add(fk_kcl, antworten);
                }

                //KontrolleCheckListeAntwort_SP
                Guid pk_CheckListeZuKontrollErgebnis = (Guid)dr["PK_CheckListeZuKontrollErgebnis"];
                int fk_KontrollErgebnis = (int)dr["FK_KontrollErgebnis"];
                bool standardErgebnis = (bool)dr["Standard"];
                // ToString turns a DBNull hint into an empty string, and a DBNull Value becomes 0.
                string hinweistext = dr["Hinweistext"].ToString();
                decimal value = dr["Value"] == System.DBNull.Value ? decimal.Zero: (decimal)dr["Value"];

                // FK_DataType, Beschreibung and MeasurementField are optional columns. When a
                // column is missing the answer gets 0, an empty string or false.
                int fk_DataType=0;
                if (dr.Table.Columns.Contains("FK_DataType"))
                {
                    fk_DataType = Midetec.Core.Data.DataTableExtensions.FieldI<int>(dr, "FK_DataType",0);
                }
                
                string description=string.Empty;
                if (dr.Table.Columns.Contains("Beschreibung"))
                {
                    description = Midetec.Core.Data.DataTableExtensions.FieldI<string>(dr, "Beschreibung");
                }

                bool measurementField = false;
                if(dr.Table.Columns.Contains("MeasurementField"))
                {
                    measurementField = Midetec.Core.Data.DataTableExtensions.FieldI<bool>(dr, "MeasurementField");                    
                }

                antworten.Add(new KontrolleChecklisteAntwort(pk_CheckListeZuKontrollErgebnis, fk_KontrollErgebnis, standardErgebnis, hinweistext, value,fk_DataType, description,measurementField));
            }
        }
        public KontrolleChecklisteAntwort[] Find(Guid fk_Checkliste)
        {
            if (this.dictAw.ContainsKey(fk_Checkliste))
            {
                // ToArray hands out a new array, so callers cannot change the stored list.
                return this.dictAw[fk_Checkliste].ToArray();                
            }
            return new KontrolleChecklisteAntwort[] { };
        }
    }
}
