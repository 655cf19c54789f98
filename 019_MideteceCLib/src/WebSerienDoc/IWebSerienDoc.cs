/*
 * Declares document operations on objects, each taking an IWebSerienDokMaster that supplies
 * document kind and keys. All but CopyDocuments also take an IWordIntegrationService.
 */
using System;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.WebSerienDoc
{
    public interface IWebSerienDoc
    {
        void copyRefreshDocuments(Guid fk_ObjectAlt, Guid fk_ObjectNeu,
            IWordIntegrationService service, IWebSerienDokMaster _Master);

        void CopyDocuments(Guid fk_ObjectAlt, Guid fk_ObjectNeu, IWebSerienDokMaster _Master);

        void recreateDocuments(Guid fk_Objekt,
            IWordIntegrationService service, IWebSerienDokMaster _Master);

        void refreshDokumente(Guid fkAusloeser, DateTime timeStamp,
            IWordIntegrationService service, IWebSerienDokMaster _Master);
    }
}
