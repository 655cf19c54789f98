using System;

namespace torvoZa.UI.Localization.Persistence
{
  /// <summary>
  /// Classes implementing the <see cref="LocalizationDataStorage"/> interface provide functionality to store and retrieve localization data
  /// in an persistence storage.
  /// </summary>
  public abstract class LocalizationDataStorage
  {
    /// <summary>
    /// Loads localization data from the underlying persistence storage.
    /// </summary>
    /// <param name="objectNames">String array containing names of objects to be loaded from the storage</param>
    /// <returns>A <see cref="LocalizationDataSet"/></returns>
    public abstract LocalizationDataSet Load(string[] objectNames);

    /// <summary>
    /// Saves the spefied <see cref="LocalizationDataSet"/> to the underlying persistence storage.
    /// </summary>
    /// <param name="data">The <see cref="LocalizationDataSet"/> to be saved</param>
    public abstract void Save(LocalizationDataSet data);
  }
}
