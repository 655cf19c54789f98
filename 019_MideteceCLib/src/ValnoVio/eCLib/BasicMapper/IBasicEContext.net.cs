using System;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// This interface is for using inside the eCert system
    /// </summary>
    public interface ISession
    {
        /// <summary>
        /// start transaction
        /// </summary>
        void BeginTransaction();

        /// <summary>
        /// close session
        /// </summary>
        void Close();

        /// <summary>
        /// commit session
        /// </summary>
        void Flush();

        /// <summary>
        /// Lädt das Object über die übergebene ObjectId des
        /// gegebenen Typs.
        /// </summary>
        /// <param name="objectIdentifier">Identifiziert das Objekt.</param>
        /// <param name="typeOfObject">Typ des Objekts.</param>
        /// <returns></returns>
        object Load(ObjectIdentifier objectIdentifier, Type typeOfObject);

        /// <summary>
        /// Speicher ein Objekt.
        /// </summary>
        /// <param name="objectToSave"></param>
        void Save(object objectToSave);

        /// <summary>
        /// Löscht ein Objekt.
        /// </summary>
        /// <param name="objectToDelete">Zu löschendes Objekt.</param>
        void Delete(object objectToDelete);

        /// <summary>
        /// Erstellt das Objekt und setzt das übergebene Identifier.
        /// </summary>
        /// <param name="objectIdentifier">Identifiziert das Objekt</param>
        /// <param name="typeOfObject">Typ des Objekts.</param>
        /// <returns>Objekt.</returns>
        object Create(ObjectIdentifier objectIdentifier, Type typeOfObject);
    }

    /// <summary>
    /// ISession.BeginTransaction returns void, so an ITransaction is never handed out through
    /// ISession.
    /// </summary>
    public interface ITransaction
    {
        /// <summary>
        /// Commit and Rollback each end the transaction, so call exactly one of them.
        /// </summary>
        void Commit();

        void Rollback();

    }
}
