using System;

namespace ValnoVio.eCInterfaces
{
    /// <summary>
    /// Contract for plug-in factories that build objects from a type name, optionally qualified by
    /// an assembly name after a comma.
    /// </summary>
    public interface IeCFactory
    {
        object createInstance(string AssemblyQualifiedName);
    }

    /// <summary>
    /// Routes requests either to a registered sub-factory keyed by assembly simple name, or to the
    /// local getLocalInstance override.
    /// </summary>
    public abstract class eCBaseFactory : IeCFactory
    {
        /// <summary>
        /// Keys are assembly simple names (text before the first comma of Assembly.FullName);
        /// values are IeCFactory instances.
        /// </summary>
        private System.Collections.Hashtable factories = new System.Collections.Hashtable();

        #region IeCFactory Members

        /// <summary>
        /// Erzeugt eine neues Objekt nach AssemblyQualifieName
        /// </summary>
        /// <param name="AssemblyQualifiedName">Name, der im AssemblyQualifiedName enthalten sein muss</param>
        /// <returns>Instanz des Datenanbieter</returns>
        /// <remarks>
        /// Wird diese Methode aufgerufen, dann wird interner eine CreateInstance je nach AssemblyQualifieldName aufgerufen.
        /// </remarks>
        public object createInstance(string AssemblyQualifiedName)
        {
            string TheFullClassname, TheAssemblyQualifiedName;
            
            // Only the first comma splits, so "A.B, MyAsm, Version=1.0" gives class "A.B" and key
            // "MyAsm, Version=1.0", which will not match a simple-name key.
            int i = AssemblyQualifiedName.IndexOf(",");
            if (i != -1)
            {

                TheAssemblyQualifiedName = AssemblyQualifiedName.Substring(i + 1).Trim();
                TheFullClassname = AssemblyQualifiedName.Substring(0, i).Trim();

                // A missing key yields null from Hashtable, so an unregistered assembly returns
                // null rather than throwing.
                IeCFactory TheFactory = (IeCFactory)factories[TheAssemblyQualifiedName];
                if (TheFactory != null)
                {
                    // The sub-factory receives only the class name, without a comma, so it
                    // resolves through its own local path.
                    return TheFactory.createInstance(TheFullClassname);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                TheFullClassname = AssemblyQualifiedName.Trim();
                // A name without a comma is resolved by the derived class; the base implementation
                // returns null.
                return getLocalInstance(TheFullClassname);

            }

        }
        #endregion


        /// <summary>
        /// Gibt ein lokale Instanz nach dem angegebenen Namen zurück
        /// </summary>
        /// <param name="fullClassName">Name der Klasse auf die instanziert werden soll</param>
        /// <returns>Objektinstanz</returns>
        protected virtual object getLocalInstance(string fullClassName)
        {
            return null;
        }

        /// <summary>
        /// Registers a factory under the simple name of the assembly that defines its type; null is
        /// ignored.
        /// </summary>
        public void register(IeCFactory factory)
        {
            if (factory == null)
                return;

            string AssemblyName;
            string FactoryAssemblyName;

            FactoryAssemblyName = factory.GetType().Assembly.FullName;

            int i = FactoryAssemblyName.IndexOf(",");
            if (i != -1)
            {
                AssemblyName = FactoryAssemblyName.Substring(0, i).Trim();
            }
            else
                return;

            // Hashtable.Add throws if a factory from the same assembly is already registered.
            factories.Add(AssemblyName, factory);
        }

    }
}
