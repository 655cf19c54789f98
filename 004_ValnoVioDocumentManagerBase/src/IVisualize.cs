namespace ValnoVio.DocumentManagerBase
{
    using System;

    /// <summary>Schnittstelle zur Visualisierung der Transferdaten</summary>
    public interface IVisualize
    {
        #region Schnittstelle

        /// <summary>Methode zum Hinzufügen eines Transferitems</summary>
        /// <param name="transferItem">Das entsprechende Transferitems</param>
        void Add(TransferItem transferItem);

        /// <summary>Methode zum Aktualisieren eines Transferitems</summary>
        /// <param name="transferItem">Das entsprechende Transferitem</param>
        void Update(TransferItem transferItem);

        /// <summary>Methode zum Registrieren eines Löschtransfervorganges</summary>
        /// <param name="visualizerCommand">Das entsprechende Kommando</param>
        void RegisterDeleteVisualizerCommand(VisualizerCommandDelete visualizerCommand);

        /// <summary>Methode zum Registrieren eines Neustarttransfervorganges</summary>
        /// <param name="visualizerCommand">Das entsprechende Kommando</param>
        void RegisterRestartVisualizerCommand(VisualizerCommandRestart visualizerCommand);

        /// <summary>Methode zum Aktivieren</summary>
        void Activate();

        /// <summary>Methode zum Deaktivieren</summary>
        void Deactivate();

        /// <summary>Methode zum Schließen</summary>
        void Close();

        /// <summary>Methode zum Filtern eines Transfervorganges</summary>
        /// <param name="pk">Der Primärschlüssel des Transfervorganges</param>
        void Filter(Guid pk);

        /// <summary>Methode zum Hinzufügen eines gefilterten Primärschlüsseln</summary>
        /// <param name="pk">Der Primärschlüssel des Transfervorganges</param>
        void AddFilter(Guid pk);

        /// <summary>Methode zum Setzen des "Visible"-Property, bzw. der DeactivationMode.</summary>
        /// <param name="deactivationMode">Der entsprechende Visibility-Modus.</param>
        void SetDisplayMode(DeactivationMode deactivationMode);
        #endregion

        #region Eigenschaften

        /// <summary>Eigenschaft zur Erkennung, ob es sich um einen globalen Visualisierer im DM Handling handelt. Er selbst entscheidet dann, welcher Transfer visualisiert wird.</summary>
        bool Global { get; }
        /// <summary>
        /// Reports whether this visualizer has already been disposed. Nothing in this interface
        /// stops calls after disposal, so a caller that keeps a visualizer across transfers should
        /// check this before calling Add or Update.
        /// </summary>
        bool Disposed { get; }
        #endregion
    }
}
