using System;
using BusinessLayerBase;
using Midetec.Core;

namespace Midetec.eCLib.InspectionBodyPortal
{
	/// <summary>
	/// Abfrageklasse für die Datenquelle InspectionCustomerSearch.
	/// </summary>
	public class InspectionCustomerSearch : InspectionOrderQuickBase
	{

        public Guid PkKontrollstelle { get; set; }

        /// <summary>
        /// The inspection body is looked up from the person once, when the object is constructed.
        /// </summary>
        public InspectionCustomerSearch(Guid fkPersonKontrollstelle)
        {
            FacilitySealUse FS_Kzas_Kzsas = new FacilitySealUse();
            PkKontrollstelle = FS_Kzas_Kzsas.GetKontrollstelleZuPerson(fkPersonKontrollstelle);

        }

        /// <summary>
        /// Daten der aktuellen Tabelle mit passender Anzahl und Reihenfolge von Parametern holen.
        /// </summary>
        /// <param name="parameters">Parameter für den Datenbankzugriff entsprechend verwendbare Parameter.</param>
        /// <param name="procedureName">Name der Datenquelle, Methode verifiziert lediglich analog vorbereitete Parameterliste.</param>
        public void GetDaten(IDataAccessLayerBase.ProzedurParameter[] parameters, string procedureName)
        {
            System.Diagnostics.Debug.Assert(procedureName == "InspectionCustomerSearch", "Richtige Prozedur?");

            // Uses getDataAccessObject, not the PA variant used by InspectionOrderSearch. The
            // procedure name must be InspectionCustomerSearch, which is checked only in debug
            // builds.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(procedureName);

            addDsTable(dao.GetDaten(parameters));
        }
    }
}
