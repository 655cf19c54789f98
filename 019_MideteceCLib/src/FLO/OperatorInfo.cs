/*
 * Loads the responsibilities lookup table as metadata and fills the data for one person: system
 * groups, free groups and responsibilities. The metadata lives in a static field, so every
 * OperatorInfo instance sees the same set. GetDaten clears the data set, reloads the three tables
 * and then merges the metadata into it, so the lookup tables sit next to the person's rows.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.FLO
{
    public class OperatorInfo: eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the metadata set is shared by all instances; the _DsMeta override below
        /// points the base class at this field.
        /// </summary>
        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get { return OperatorInfo._dsMeta; }
            set { OperatorInfo._dsMeta = value; }

        }

        public OperatorInfo()
        {

        }
        /// <summary>
        /// Konstruktor mit Übernahme der Daten
        /// </summary>
        /// <param name="daten"></param>
        public OperatorInfo(DataSet daten)
            : this()
        {
            this.Daten = daten;
        }


        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            DataSet mdr = this.DsMeta;
            
            try
            {
                // liefer Metadaten für die Verantwortlichkeiten zurück.
                IDataAccessLayerBase.IDataAccessObject daoVerantwortlichkeit = getDataAccessObject("Verantwortlichkeit");
                DataTable tblVerantwortlichkeit = daoVerantwortlichkeit.GetDaten();
                // Renamed so the lookup is found under "hilVerantwortlichkeit" once merged into
                // the data.
                tblVerantwortlichkeit.TableName = "hilVerantwortlichkeit";
                mdr.Tables.Add(tblVerantwortlichkeit);
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Parameter (Interface-Methode)
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            
        }

        /// <summary>
        /// Anzeige der Operator-Info (Dateien, Informationen)
        /// </summary>
        /// <param name="fk_Person"></param>
        /// <param name="anzeigeImWeb"></param>
        public void GetDaten(Guid fk_Person, bool anzeigeImWeb)
        {
            //Beide Tabellen.
            DsDaten.Clear();
            // The same data source is queried twice with the person key. Only the last argument
            // differs ("1" here, "0" below), and each result is stored under its own table name.
            this.addDsTable("OperatorInfo", "SystemGruppenZuPerson", false, fk_Person.ToString(), "1"); 
            this.addDsTable("OperatorInfo", "FreieGruppenZuPerson", false, fk_Person.ToString(), "0");
            // anzeigeImWeb is passed as bool.ToString(), so the query receives "True" or "False";
            // the middle parameter is null.
            this.addDsTable("Verantwortlichkeiten", new string[] { fk_Person.ToString(), null, anzeigeImWeb.ToString() });
            this.DsDaten.Merge(this.DsMetaDaten);
        }


        public void Update()
        {

        }
    }
}
