namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// Objekt welches summiert werden kann.
    /// </summary>
    /// <typeparam name="T">Typ des Summanden</typeparam>
    public interface ISummable<T>
    {
        #region Methods

        /// <summary>Addiert eine Zahl mit dem Objekt.</summary>
        /// <param name="param1">Der zu addierende Versatz</param>
        T Add(T param1);
        #endregion
    }
}
