/*
 * Answers whether the current user holds at least one of the given document roles. Each overload
 * loads one row of role flags for a document and the logged-in user through CheckDokumentRolle,
 * then reads the columns named after the requested roles.
 */
namespace ValnoVio.DocumentManager
{
	using System;
    using ValnoVio.DocumentManagerBase;
    using ValnoVio.DocumentManager.DataLib;
    using BusinessLayerBase;

    public class DokumentRollePrequisit : IRollenPrequisit
    {
        /// <summary>
        /// The lookup is keyed by the document's PK, the ticket user's person key and the item's
        /// CheckRollen value.
        /// </summary>
        public bool Check(TransferItem transferItem, params DokumentRolle[] dokumentRollen)
        {
            CheckDokumentRolle checkDokumentRolle = new CheckDokumentRolle();
            checkDokumentRolle.GetDaten(new string[] { transferItem.Document_.PK.ToString(), BusinessBaseObject.Ticket.User.PK_Person, transferItem.CheckRollen.ToString() });
 
            bool pruefsummeOk = false;

            // Roles are tried in order, and the loop stops at the first column that reads true.
            // With no roles passed or no row returned, the result stays false. Example: if the
            // first role's column is false and the second's is true, the result is true.
            foreach (DokumentRolle dr in dokumentRollen)
            {
                if (checkDokumentRolle.DsDaten.Tables["DokumentRollenCheck"].Rows.Count > 0)
                {
                    pruefsummeOk = Convert.ToBoolean(checkDokumentRolle.DsDaten.Tables["DokumentRollenCheck"].
                        Rows[0][Enum.GetName(typeof(DokumentRolle), dr)]);

                    if (pruefsummeOk)
                    {
                        break;
                    }
                }
            }
            
            return pruefsummeOk;
        }

        /// <summary>
        /// Same role test, but keyed only by the given document key and the user, without a
        /// CheckRollen value.
        /// </summary>
        public bool Check(string pk_Document, params DokumentRolle[] dokumentRollen)
        {
            CheckDokumentRolle checkDokumentRolle = new CheckDokumentRolle();
            checkDokumentRolle.GetDaten(new string[] { pk_Document.ToString(), BusinessBaseObject.Ticket.User.PK_Person });

            bool pruefsummeOk = false;

            foreach (DokumentRolle dr in dokumentRollen)
            {
                if (checkDokumentRolle.DsDaten.Tables["DokumentRollenCheck"].Rows.Count > 0)
                {
                    pruefsummeOk = Convert.ToBoolean(checkDokumentRolle.DsDaten.Tables["DokumentRollenCheck"].
                        Rows[0][Enum.GetName(typeof(DokumentRolle), dr)]);

                    if (pruefsummeOk)
                    {
                        break;
                    }
                }
            }

            return pruefsummeOk;
        }
    }
}
