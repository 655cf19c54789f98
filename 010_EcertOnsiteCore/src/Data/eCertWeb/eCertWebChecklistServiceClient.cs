/*
 * Calls a SOAP checklist service, whose address comes from the eCertWebService app setting, for
 * one Sammelauftrag key and one user key given to the constructor. ServiceClientExistsAndIsAlive
 * creates the SOAP client, so it must run before the other service methods, which use _service
 * without creating it. Every request carries a key that GetSecretKey builds from both keys and the
 * current time. The lock and editing queries log failures and rethrow them, while the liveness
 * check returns false instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Configuration;
using System.ServiceModel;

using Ecert.Onsite.Core.eCertWebChecklistService;

namespace Ecert.Onsite.Core.Data.eCertWeb
{
    public class eCertWebChecklistServiceClient
    {
        private string _serviceUrl;
        private ChecklistServiceSoapClient _service;

        private bool _isAlive = false;

        private Guid _pkKonZertSammelauftrag;
        private Guid _fkUser;


        public eCertWebChecklistServiceClient(Guid pkKonZertSammelauftrag, Guid fkUser)
        {
            _pkKonZertSammelauftrag = pkKonZertSammelauftrag;
            _fkUser = fkUser;
               
            // When the setting is missing, _serviceUrl stays null and
            // ServiceClientExistsAndIsAlive returns false without contacting the service.
            if (ConfigurationManager.AppSettings.AllKeys.Contains<string>("eCertWebService") == true)
            {
                _serviceUrl = ConfigurationManager.AppSettings["eCertWebService"].ToString();
            }
        }



        public bool ServiceClientExistsAndIsAlive()
        {
            if (string.IsNullOrEmpty(_serviceUrl) == true)
            {
                return false;
            }

            try
            {
                // Each call builds a new client and points it at the configured URL, replacing any
                // earlier client.
                _service = new ChecklistServiceSoapClient();
                _service.Endpoint.Address = new EndpointAddress(_serviceUrl);

                // IsAlive is called twice: the first result is stored in _isAlive, and the
                // returned value comes from a second call.
                _isAlive = _service.IsAlive(); // erster Zugriff auf den Service
                return _service.IsAlive();
            }
            catch (Exception ex)
            {
                // Any exception, including an invalid URL rejected by EndpointAddress, is logged
                // and turned into a false result.
                WriteErrorLog(ex);
            }

            return false;
        }



        /// b) Wenn Client online, abfragen ob schon ein Mitarbeiter dieses Objekt bearbeitet
        public List<Guid> GetKontrolleChecklisteLocks()
        {
            List<Guid> liPkKontrolleCheckliste = new List<Guid>();

            try
            {
                string secretKey = this.GetSecretKey();


                // die PK der allen im aktuellen Sammelauftrag gesperrten Kontrollen bestimmen
                liPkKontrolleCheckliste = _service.GetKontrolleChecklisteLocksOfAllUsers(secretKey, _pkKonZertSammelauftrag).ToList();

                if (liPkKontrolleCheckliste == null)
                {
                    throw new Exception("Error GetKontrolleChecklisteLocksOfAllUsers: Server method error");
                }
            }
            catch (Exception exc)
            {
                WriteErrorLog(exc);

                throw;
            }

            return liPkKontrolleCheckliste;
        }

        public void SendKontrolleChecklisteLocksToAllusers(List<Guid> liPkKontrolleCheckliste)
        {
            // A null or empty list returns early, without building a key or calling the service.
            if (liPkKontrolleCheckliste == null || liPkKontrolleCheckliste.Count == 0)
            {
                return;
            }

            try
            {
                string secretKey = this.GetSecretKey();

                // The list is copied into the service's ArrayOfGuid type before it is sent.
                ArrayOfGuid ArrayOfGuidliPkKontrolleCheckliste = new ArrayOfGuid();
                ArrayOfGuidliPkKontrolleCheckliste.AddRange(liPkKontrolleCheckliste);                

                _service.SendChecklistLocksToAllUsers(secretKey, _pkKonZertSammelauftrag, _fkUser, ArrayOfGuidliPkKontrolleCheckliste);
            }
            catch (Exception exc)
            {
                WriteErrorLog(exc);

                throw;
            }
        }



        public List<Guid> GetKonZertSammelauftragWhereUserIsEditingWeb()
        {
            List<Guid> liPkKonZertSammelauftrag;

            try
            {
                // Each request gets a freshly built key, because the key includes the current
                // time.
                string secretKey = this.GetSecretKey();

                // Liste der SammelauftragsIds, wo der User auf der Webseite bearbeitet bearbeitet:

                liPkKonZertSammelauftrag = _service.GetKonZertSammelauftragWhereUserIsEditingWeb(secretKey, _fkUser).ToList();
            }
            catch (Exception exc)
            {
                WriteErrorLog(exc);

                throw;
            }

            return liPkKonZertSammelauftrag;
        }




        #region Sonstiges
        private void WriteErrorLog(Exception ex)
        {
        }

        private string GetSecretKey()
        {
            // Joins the Sammelauftrag key, the user key and the local time formatted with the
            // de-DE culture, separated by '|', then encrypts the string with ValnoVio.CypherLib.
            // For example, keys A and B produce "A|B|" followed by the time.
            string requestPart = _pkKonZertSammelauftrag.ToString() + "|";
            requestPart += _fkUser.ToString() + "|";
            requestPart += DateTime.Now.ToString(new CultureInfo("de-DE"));

            return new ValnoVio.CypherLib.Cypher().Encrypt(requestPart);
        }
        #endregion
    }
}
