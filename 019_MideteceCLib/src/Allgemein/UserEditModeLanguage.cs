/*
 * Loads user edit-mode language rows into DsDaten and writes them back. GetDaten replaces DsDaten
 * with the UserEditModeLanguage query and, given a first parameter, adds the same query for en-gb
 * as UserEditModeEnglisch. GetEditModeAttributeByName fetches a table through addDsTable, and
 * Update saves only the UserEditModeLanguage table.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using System.Linq;

namespace Midetec.eCLib.Allgemein
{
    public class UserEditModeLanguage : eCDataLib, IDataLib
    {
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            DsDaten.Merge(getDataAccessObject("UserEditModeLanguage").GetDaten(param));
            // With no parameters only the first query runs, so UserEditModeEnglisch is absent.
            if (param.Count() > 0)
            {
                DataTable dtNew = getDataAccessObject("UserEditModeLanguage").GetDaten(new string[] { param[0], "en-gb" });
                // Renaming keeps the English rows in a table of their own rather than in one named
                // like the first result.
                dtNew.TableName = "UserEditModeEnglisch";
                DsDaten.Merge(dtNew);
            }
        }

        public DataTable GetEditModeAttributeByName(string objekt, string attribut)
        {
            return addDsTable("EditModeAttributeByName", objekt, attribut);
        }


        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject doaUpdate = getDataAccessObject("UserEditModeLanguage", true);
            try
            {
                // The update runs in a transaction; any failure rolls back, and the exception is
                // passed on to the caller.
                BeginnTran();
                doaUpdate.Update(DsDaten.Tables["UserEditModeLanguage"]);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }
    }
}
