/*
 * Reads data for the REST service: the role GUIDs of a person as upper-case strings, and the list
 * of methods that need no authentication. Both calls reset DsDaten first, and nothing is ever
 * written back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Midetec.eCLib;
using Midetec.eCDal;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DataAccessLayerBase;

namespace Midetec.eCLib.Controller
{
    /// <summary>
    /// Rollen einer Person und Methoden ohne Authentifizierung für den RestService
    /// </summary>
    public class ServiceRoles : eCDataLib, IDataLib
    {

        #region Daten
        /// <summary>
        /// Returns one upper-case role string per row; a person with no rows gets an empty array.
        /// </summary>
        public string[] GetDaten(string pk_person)
        {
            List<string> listOfRoles = new List<string>();
            // Reset clears the DataSet, so tables loaded earlier on this instance are gone.
            DsDaten.Reset();

            IDataAccessObject dal = this.getDataAccessObject("RestServiceRoles");
            DataTable dt = dal.GetDaten(pk_person.ToString());
            foreach (DataRow row in dt.Rows)
            {
                // The GUID is formatted and then upper-cased, so it reads as hyphenated upper-case
                // hex.
                listOfRoles.Add(row.Field<Guid>("Role").ToString().ToUpper());
            }
            return listOfRoles.ToArray();
        }

        /// <summary>
        /// Returns the loaded table directly instead of adding it to DsDaten.
        /// </summary>
        public DataTable GetMethodsWithoutAuthentication()
        {
            List<string> listOfRoles = new List<string>();
            DsDaten.Reset();

            IDataAccessObject dal = this.getDataAccessObject("GetNotAuthenticatedMethods");
            DataTable dt = dal.GetDaten();
            return dt;
        }
        #endregion Daten
        #region IDataLib Members

        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Update alle geänderten Werte im Dataset in der Datenbank ab
        /// </summary>
        public void Update()
        {
            // Read-only layer: saving is not supported.
            throw new NotSupportedException();
        }

        #endregion

    }
}
