/*
 * Loads the contact links of several persons for one link type and category into one table, and
 * then deletes the chosen rows and saves them in a transaction. The two keys are set once in the
 * constructor and used by every load.
 */
using System;
using System.Collections.Generic;
using System.Data;


namespace Midetec.eCLib
{
    public class PersonContactRemove : eCDataLib
    {
        private const string DataTableName = "PersonContactRemove";

        public DataTable DtPersonContactRemove => GetDataTable(DataTableName, false);

        public Guid PkKategorieZuVerknuepfungsart { get; private set; }

        public Guid PkVerknuepfungsartZuPerson { get; private set; }

        public PersonContactRemove(
            Guid pkKategorieZuVerknuepfungsart,
            Guid pkVerknuepfungsartZuPerson): base()
        {
            PkKategorieZuVerknuepfungsart = pkKategorieZuVerknuepfungsart;
            PkVerknuepfungsartZuPerson = pkVerknuepfungsartZuPerson;
        }


        /// <summary>
        /// Holt alle Person zum gegeben VKA
        /// </summary>
        /// <param name="liPkPerson"></param>
        public void GetData(List<Guid> liPkPerson)
        {
            // The person keys are joined into one string with "|", for example two keys become
            // "a|b", and an empty list gives an empty string.
            string pkPersons = string.Join("|", liPkPerson);

            // Parameter order is the link-type-to-person key, then the category key, then the
            // joined person keys.
            FillDaten(
                DataTableName,
                new string[] { PkVerknuepfungsartZuPerson.ToString(), PkKategorieZuVerknuepfungsart.ToString(), pkPersons },
                default(BusinessLayerBase.BusinessBaseObject.SearchMethod)
            );
        }


        /// <summary>
        /// Ändert den INACTIVE Flag von Adressdaten
        /// </summary>
        /// <param name="liSelectedPks"></param>
        public void RemoveData(List<Guid> liSelectedPks)
        {
            foreach (var pk in liSelectedPks)
            {
                // Rows.Find needs a primary key on the table; a key not present makes Find return
                // null, and the Delete call then throws.
                DtPersonContactRemove.Rows.Find(pk).Delete();
            }

            var dao = getDataAccessObject(DataTableName, true);
            // The rows are already marked deleted before the transaction starts; a rollback does
            // not restore them in the in-memory table.
            BeginnTran();

            try
            {
                dao.Update(this.DtPersonContactRemove);
                CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
