namespace ValnoVio.eCInterfaces
{
    /// <summary>
    /// Zentrales Interface für die Erstellung aller eCert Objekte.
    /// </summary>
    public interface IeCFactory
    {
        /// <summary>
        /// Erstellt eine Instanz des angegebenen Typs.
        /// </summary>
        /// <param name="AssemblyQualifiedName">Der Assembly qualifizierte Name der Objektinstanz.
        ///</param>
        /// <returns>Instanz des angegebenen Typs</returns>
        object createInstance(string AssemblyQualifiedName);

        /// <summary>
        /// Registriert eine Factory im eCert Factory-Cluster.
        /// </summary>
        /// <param name="factory">eCert Factory Instanz</param>
        void register(IeCFactory factory);
    }
}
