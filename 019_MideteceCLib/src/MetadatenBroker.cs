using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using System.Collections.Generic;

namespace Midetec.eCLib
{
	/// <summary>
	/// Stellt globale Methoden für den Zugriff auf Hilfstabellen bzw. Metadaten bereit!
	/// </summary>
	public class MetadatenBroker : eCDataLib
	{
        /// <summary>
        /// Static and shared by the whole process. It only records which metadata names were
        /// requested; the values stay null.
        /// </summary>
        public static Dictionary<string, string> _ht = new Dictionary<string, string>();

        /// <summary>
        /// eine bestimmte Metadatentabelle zu der Zusammenstellung an Metadatentabellen hinzufügen.
        /// </summary>
        public static void AddMetadaten(string metadaten)
        {
            // Dictionary.Add throws if the name is already there, so callers must check first, as
            // CheckMetadaten does.
            _ht.Add(metadaten, null);
        }

        /// <summary>
        /// Metadatencontainer für einen erneuten Abruf vorbereiten; DsMeta-Ds leeren. Bestimmte Information aus BO oder Helper holen
        /// </summary>
        public static void Refresh()
        {
            // Clearing the user roles and the name registry together makes the next request for
            // any metadata load it again.
            Midetec.eCLib.User.ResetUserRollen();
            _ht.Clear();
            RefreshHilfsDaten();
            RefreshLocAll();
        }

        /// <summary>
        /// Methode für die Behebung des Threadingproblemes in BusinessLayerBase 3.32.9
        /// Um die Umstellung der Anwendungsserver auf BusinessLayerBase zu erleichtern,
        /// wird der Zugriff auf BusinessLayerBase über eine LIB Methode gekapselt, damit
        /// hier eine einzige Austauschstelle vorhanden ist.
        /// mit dieser Methode wird geprüft, ob der Zugriff auf die Die Metadaten in dieser
        /// Session vorher gesetzt worden sind.
        /// Mit einer weiteren Methode wird danach die Ht gelpert, da sie für jeden Aufruf anders
        /// geschieht.
        /// 
        /// Hinweis: Da die verwendeten Dictionaries (Hashtables) aus den Datenobjekten (Klassen mit 
        /// public static DataSet ds) über den Scope hinwaus erhalten bleibt, muss bei der Erst- 
        /// implementierung dieser Methode unbedingt sichergestellt werden, dass bei Aufrufen die nicht
        /// direkt über den Anwender gestartet wurden (z.B. Jobs) auch ein Ht.Clear vorgenommen wird
        /// (am Ende des Scopes).
        /// </summary>
        /// <param name="metadaten">Aufzurufende Metadaten</param>
        /// <returns>True wenn auf bestehenden BO- oder Ht-Eintrag zugegriffen wird, false wenn neue 
        /// Metadaten aufgerufen werden.</returns>
        public static bool CheckMetadaten(string metadaten)
        {
            // In the web app the result depends on the session ticket, not on the static
            // dictionary. This keeps requests from different sessions from sharing each other's
            // state.
            if (ApplicationSettings.IsWebApp)
            {
                if (BusinessBaseObject.Ticket != null && BusinessBaseObject.Ticket["DS_M" + metadaten] != null)
                    return true;
                else
                    return false;
            }
            else
            {
                if (!ApplicationSettings.IsDesignMode)
                {
                    bool boAndHt = false;
                    // The first call for a name returns false and records the name, and later
                    // calls return true. Background jobs must call Refresh when they finish, or
                    // the names stay marked as loaded.
                    boAndHt = _ht.ContainsKey(metadaten);
                    if (!boAndHt)
                        AddMetadaten(metadaten);
                    return boAndHt;
                }
                else
                    return true;
            }
        }
    }
}
