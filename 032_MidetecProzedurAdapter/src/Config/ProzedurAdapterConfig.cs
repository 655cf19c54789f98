/*
 * Builds one adapter's configuration from a database row plus the rows of its conditions, turning
 * each condition row into a ProzedurAdapterBedingung. All values are read once in the constructor;
 * most are exposed read-only, while the three Xml strings and Bedingungen can be set afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Midetec.ProzedurAdapter.Config
{
    public class ProzedurAdapterConfig
    {
        public string MainProcedureXml { get; set; }
        public string AdapterProzedurXml { get; set; }
        public string AdapterProzedurCustomXml { get; set; }
        public Guid PK_ProzedurAdapter { get; private set; }
        public int FK_DatenModul { get; private set; }
        public int FK_HaupKategorie { get; private set; }
        public int FK_Auspraegung { get; private set; }
        public string Code { get; private set; }
        public string HauptProzedur { get; private set; }
        public string AdapterProzedur { get; private set; }
        public string AdapterProzedurCustom { get; private set; }
        public bool StandardAuspraegung { get; private set; }
        public bool ParametersSaved { get; private set; }
        public Dictionary<string, string> TargetProcedures { get; private set; }
        public ProzedurAdapterBedingung[] Bedingungen { get; set; }

        public ProzedurAdapterConfig(DataRow drAdapter, DataRow[] drBedingungen, string nameSpace)
        {
            // Field<T> with a value type throws InvalidCastException when the column holds DBNull,
            // so these four columns must have values.
            PK_ProzedurAdapter = drAdapter.Field<Guid>("PK_ProzedurAdapter");
            FK_DatenModul = drAdapter.Field<Int32>("FK_DatenModul");
            FK_HaupKategorie = drAdapter.Field<Int32>("FK_HaupKategorie");
            FK_Auspraegung = drAdapter.Field<Int32>("FK_Auspraegung");

            // ToString turns DBNull into an empty string, whereas Field<string> below yields null,
            // so a missing AdapterProzedurCustom is null but a missing Code is empty.
            Code = drAdapter["Code"].ToString();
            HauptProzedur = drAdapter["HauptProzedur"].ToString();
            AdapterProzedur = drAdapter["AdapterProzedur"].ToString();
            AdapterProzedurCustom = drAdapter.Field<string>("AdapterProzedurCustom");
            StandardAuspraegung = drAdapter.Field<bool>("StandardAuspraegung");
            ParametersSaved = drAdapter.Field<bool>("ParametersSaved");
            TargetProcedures = new Dictionary<string, string>();

            // One condition per row, kept in row order; an empty array gives no conditions, while
            // a null array throws on Length.
            Bedingungen = new ProzedurAdapterBedingung[drBedingungen.Length];
            for (int i = 0; i < drBedingungen.Length; i++)
            {
                Bedingungen[i] = new ProzedurAdapterBedingung(drBedingungen[i]);
            }
        }


    }
}
