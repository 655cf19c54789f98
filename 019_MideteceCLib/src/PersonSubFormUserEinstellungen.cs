/*
 * Loads and saves a user's person form settings as five tables in DsDaten. GetDaten empties
 * DsDaten and merges in one table from each of five data access objects, all queried with the same
 * parameter array. Update writes the same five tables back in that order inside one transaction
 * and rolls back if any write fails. CopyUserEinstellungenFromUserToUser works only in the
 * database, through a stored procedure, and leaves DsDaten unchanged, so GetDaten must run again
 * before copied settings can be seen.
 */
using System;

using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// handelt und verwendet Einstellungen einer Personsubform für 
    /// den User
    /// </summary>
    public class PersonSubFormUserEinstellungen :
        eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        /// <summary>
        /// Statisches DataSet für Metadaten der Klasse
        /// </summary>
        private static System.Data.DataSet _dsMeta;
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
        /// <summary>
        /// Konstruktor
        /// </summary>
        public PersonSubFormUserEinstellungen()
        {

        }
        /// <summary>
        /// Legt das statische DataSet für die Metadaten der Klasse an
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            // Constraints are switched off on the metadata set, and no tables are added to it
            // here.
            DsMeta.EnforceConstraints = false;
        }
        /// <summary>
        /// lädt die Einstellungen der Personsubforms für den User in das DataSet
        /// </summary>
        /// <param name="param">string[] mit den Parametern für den Datenzugriff</param>
        public void GetDaten(string[] param)
        {
            // Clear removes rows but keeps tables and schema, so the merges below refill the same
            // tables. It runs before any fetch, so if a fetch throws, only the tables merged up to
            // that point hold data.
            this.DsDaten.Clear();

            IDataAccessObject DaoPersonSubFormEinstellungen = getDataAccessObject("PersonSubFormEinstellungen");
            IDataAccessObject DaoPersonSubFormEinstellungenStartForms = getDataAccessObject("PersonSubFormEinstellungenStartForms");
            IDataAccessObject DaoPersonSubFormUserGruppen = getDataAccessObject("PersonSubFormUserGruppen");
            IDataAccessObject DaoPersonSubFormEinstellungenPersonSubForm = getDataAccessObject("PersonSubFormEinstellungenPersonSubForm");
            IDataAccessObject DaoPersonSubFormZuPersonSubFormUserGruppen = getDataAccessObject("PersonSubFormZuPersonSubFormUserGruppen");

            // Merge adds the table if DsDaten has none of that name; otherwise it merges the rows
            // into the existing table.
            this.DsDaten.Merge(DaoPersonSubFormEinstellungen.GetDaten(param));
            this.DsDaten.Merge(DaoPersonSubFormEinstellungenStartForms.GetDaten(param));
            this.DsDaten.Merge(DaoPersonSubFormUserGruppen.GetDaten(param));
            this.DsDaten.Merge(DaoPersonSubFormEinstellungenPersonSubForm.GetDaten(param));
            this.DsDaten.Merge(DaoPersonSubFormZuPersonSubFormUserGruppen.GetDaten(param));
        }
        /// <summary>
        /// übergibt in das DataSet enthaltenen Tabellen zum Speichern an die DataAccessLayer
        /// </summary>
        public void Update()
        {
            try
            {
                // Each object is obtained with true as second argument, while GetDaten obtains its
                // objects without it.
                IDataAccessObject DaoPersonSubFormEinstellungen = getDataAccessObject("PersonSubFormEinstellungen",true);
                IDataAccessObject DaoPersonSubFormEinstellungenStartForms = getDataAccessObject("PersonSubFormEinstellungenStartForms",true);
                IDataAccessObject DaoPersonSubFormUserGruppen = getDataAccessObject("PersonSubFormUserGruppen",true);
                IDataAccessObject DaoPersonSubFormEinstellungenPersonSubForm = getDataAccessObject("PersonSubFormEinstellungenPersonSubForm",true);
                IDataAccessObject DaoPersonSubFormZuPersonSubFormUserGruppen = getDataAccessObject("PersonSubFormZuPersonSubFormUserGruppen",true);

                this.BeginnTran();
                DaoPersonSubFormEinstellungen.Update(this.DsDaten.Tables["PersonSubFormEinstellungen"]);
                DaoPersonSubFormEinstellungenStartForms.Update(this.DsDaten.Tables["PersonSubFormEinstellungenStartForms"]);
                DaoPersonSubFormUserGruppen.Update(this.DsDaten.Tables["PersonSubFormUserGruppen"]);
                DaoPersonSubFormEinstellungenPersonSubForm.Update(this.DsDaten.Tables["PersonSubFormEinstellungenPersonSubForm"]);
                DaoPersonSubFormZuPersonSubFormUserGruppen.Update(this.DsDaten.Tables["PersonSubFormZuPersonSubFormUserGruppen"]);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                // Rolls back every write of this call before the exception is passed on.
                this.RollBackTran();
                throw ex;
            }

        }

        

        /// <summary>
        /// kopiert die Einstellungen zwischen zwei Benutzern 
        /// </summary>
        /// <param name="PK_UserSource"></param>
        /// <param name="PK_UserDestination"></param>
        public void CopyUserEinstellungenFromUserToUser(Guid PK_UserSource, Guid PK_UserDestination)
        {
            // The names must match the stored procedure's parameter names, since values are passed
            // by name.
            ProzedurParameterCollection parameters = new ProzedurParameterCollection();
            parameters.Add("@PK_UserSource", PK_UserSource);
            // Both user keys go to the procedure unchecked; Guid.Empty is passed like any other
            // value.
            parameters.Add("@PK_UserDestination", PK_UserDestination);

            this.ExecuteProcedurNonQuery("eCert_PersonSubFormCopyUserEinstellungen@Copy", parameters);
        }
    }
}
