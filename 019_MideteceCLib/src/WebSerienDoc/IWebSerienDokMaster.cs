/*
 * Defines the document kinds and what a document master supplies: form keys, file kinds, object
 * keys and a table.
 */
using System;
using System.Data;
using DocumentManagerBase;

namespace Midetec.eCLib.WebSerienDoc
{
    public enum WebSerienDokumentArt {
        /// <summary>
        /// Later members count up implicitly, QMHandbuchQDoc 1 to Mitarbeiter 4, so inserting one
        /// shifts later numbers.
        /// </summary>
        undefined = 0,
        QMHandbuchQDoc,
        QMHandbuchHilfsmittel,
        Stellenbeschreibung,
        Mitarbeiter
    }
    public interface IWebSerienDokMaster
    {
        WebSerienDokumentArt DokumentArt { get; }
        FilemanagerFormKey FileManagerFormDocument { get; }
        FilemanagerFormKey FileManagerFormVorlage { get; }
        int FK_SystemFileArtDokument { get; }
        int FK_SystemFileArtVorlage { get; }
        Guid PK_DocKatMod { get; }
        Guid FK_Person { get; }
        Guid PK_Objekt { get; }
        DataTable getTable4Doc(DataTable views, out string name_pk);
    }
}
