using System;
using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class MenueAdministration : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public MenueAdministration()
        { }

        /// <summary>
        /// Methode die die Daten der Metadaten Tabellen aus der Datenbank holt.
        /// Die Metadaten Tabellen müssen im DataSet DsMetaDaten gespeichert werden.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = this.DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Methode die die Daten aus der Datenbank holt.
        /// </summary>
        public void GetDaten(string[] param)
        {
            // GetDaten replaces the shared static DsMeta with the query result, so the metadata
            // later merged into DsDaten is this data table again.
            DsMeta = new DataSet();
            DataSet ds = this.DsMeta;

            try
            {
                IDataAccessObject dao = getDataAccessObject("MenueAdministration");
                dao.Sprache = Sprache;
                dao.User = this.User;
                ds.Tables.Add(dao.GetDaten(param));

                //alle Daten löschen. Die Datei dsDaten ist nur für JointQuery
                //erforderlich, dort wird mit Per Programm gesetzten Eigenschaften
                //ein neuer Eintrag erzeugt.
                DsDaten.Clear();

                //Sicherstellen, dass alle Datensätze das richtige Datenformat haben
                //mit Merge neuer in alten umwandeln.
                DsDaten.Merge(ds);
                // Merging DsMetaDaten here merges the same table once more.
                DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Methode um Änderungen in der Datenbank zu speichern.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject dao = getDataAccessObject("MenueAdministration", true);
                // Das gesamte Update in Transaktionskontext:
                BeginnTran();

                // Das Update durchführen:
                dao.Update(this.DsDaten.Tables[0]);

                // Transaktion abschließen
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
