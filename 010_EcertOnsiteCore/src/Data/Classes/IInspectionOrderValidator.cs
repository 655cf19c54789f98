using System;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// Definiert einen Validator für eine Inspection Order.
    /// </summary>
    public interface IInspectionOrderValidator
  {
      /// <summary>
      /// Ein Identifier für diesen Validator.
      /// </summary>
      Guid Identifier { get; }

      /// <summary>
      /// Pattern für die Nachricht, die bei einem nicht bestandenen Validierungs-Verfahren generiert wird.
      /// </summary>
      string MessagePattern { get; set; }

      /// <summary>
      /// Führt die Validierung für eine Order aus.
      /// </summary>
      /// <param name="order">Die zu prüfende Order.</param>
      /// <param name="properties">Weitere Validierungs-Eigenschaften.</param>
      /// <param name="result">Validierungs-Ergebnis, das erfolgreich sein muss.</param>
      void Validate(InspectionOrder order, ValidatorProperties properties, ValidationResult result);
  }
}
