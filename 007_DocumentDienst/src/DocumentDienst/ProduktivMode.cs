namespace DocumentDienst
{
    class ProduktivMode : Mode
    {
        /// <summary>
        /// Instanziert den Produktivmodus.
        /// </summary>
        /// <param name="produktivPath"></param>
        public ProduktivMode(string produktivPath)
            : base(produktivPath)
        {
            // Both base and path get the productive directory. There is no fallback directory.
            path = produktivPath;
        }
    }
}
