using Ecert.Onsite.DocumentBase;
using System;
using System.Threading;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Abstrakte Klasse zum Synchronisieren
    /// einzelner Kundenaufträge.
    /// </summary>
    public abstract class OrderItemSynchronizer
    {
        /// <summary>
        /// Object für den Lock.
        /// </summary>
        protected object lockObject = new object();

        /// <summary>
        /// Flag zum Abbruch des Synchronisierens.
        /// </summary>
        protected bool quit;

        /// <summary>
        /// The background loop (Synchronize) of the instance.
        /// </summary>
        protected System.Threading.Tasks.Task loop;

        /// <summary>
        /// Ends the loop as the program ends: quit is set and the loop woken for its last pass,
        /// which is awaited briefly. Left running, the loop's thread is aborted at the end and its
        /// catch-all shows a message box that keeps the program from ending.
        /// </summary>
        protected void Stop(AutoResetEvent wake)
        {
            quit = true;
            wake.Set();
            loop.Wait(1000);
        }

        /// <summary>
        /// Synchronisieren den übergebenen Kundenauftrag und
        /// ruft die Action auf.
        /// </summary>
        /// <param name="orderItem">Kundenauftrag.</param>
        /// <param name="action">Aktion der aufgerufen werden soll.</param>
        public abstract void Synchonice(OrderItem orderItem, Action<OrderItem> action);

        /// <summary>
        /// Prüft ob die aktuellen Arbeiten für diesen Kundenauftrag durchgeführt
        /// werden kann oder nicht.
        /// </summary>
        /// <param name="orderItem">Kundenauftrag.</param>
        /// <returns>True wenn Berechtigung vorhanden ist,
        /// andernfalls false.</returns>
        public abstract bool CheckOrderItemWorking(OrderItem orderItem);

        /// <summary>
        /// Prüft ob auf für den Kundenauftrag Dokumente mit Fehlern gibt.
        /// </summary>
        /// <param name="orderItem">Kundenauftrag.</param>
        /// <returns>true falls mindestens ein Dokument mit Fehlern vorhanden ist,
        /// andernfalls false.</returns>
        public abstract bool CheckOrderItemForErrorDocuments(OrderItem orderItem);

        /// <summary>
        /// Synchronisiert alle Kundenaufträge.
        /// </summary>
        public abstract void Synchronize();

        /// <summary>
        /// Prüft ob für den übergebenen Kundenauftrag
        /// eine Datei auf dem Dokumentenserver existiert.
        /// Wird diese gefunden wird die Datei and den Cache
        /// des Kundenauftrages angehängt.
        /// </summary>
        /// <param name="orderItem"></param>
        protected abstract void CheckDocuments(OrderItem orderItem);
    }
}
