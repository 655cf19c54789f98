namespace ValnoVio.Shared.Checkliste.Erfuellungsgrad
{
    using System;
    using System.Data;

    /// <summary>Berechnungsverfahren für die Erfüllungsgrade.</summary>
    public interface IErfuellungsGradCalc : IDisposable
    {
        /// <summary>Zeile der Kontrolle.</summary>
        DataRow DrKontrolle { get;}
        /// <summary>
        /// Pairs of table names changed by Berechnen, for saving afterwards.
        /// </summary>
        Tuple<string, string>[] DataTables { get; }
        /// <summary>Berechnet die Werte der Zeile der Kontrolle und die der Erfüllungsgrad-Tabelle.</summary>
        /// <param name="data">Datenquelle, alle benötigten Daten.</param>
        void Berechnen(IErfGradBerechnValues data);
    }
}
