using System.Collections.Generic;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Unlike Enumerable.First, this returns null on an empty sequence instead of throwing. Calls
    /// on EnumerableRowCollection&lt;DataRow&gt; in this namespace bind to this method.
    /// </summary>
    public static class IEnumerableExtention
    {
        /// <summary>
        /// Erste Element einer IEnumerable Sequenz
        /// auf Basis von ausführung von FirstOrDefault()
        /// 
        /// wenn kein Element vorhanden?
        /// dann wird null zurück gegeben
        /// äquivalent zu FirstOrDefault()
        /// die Verschreibung auf null
        /// wäre gelogener weise äquivalent zu
        /// FirstOrNull, das diese aber nicht existent ist 
        /// es soll aber in der begrifflichkeit klar werden 
        /// das es das erste vorhandene Element ist ansonsten
        /// null zurück gegeben wird
        /// </summary>
        /// <param name="iEnumerable">
        /// die Sequence 
        /// für die Ermittlung
        /// der Erste Element
        /// </param>
        /// <returns>
        /// erstes Element der Sqquenz 
        /// oder null
        /// </returns>
        public static DataRow First(this EnumerableRowCollection<DataRow> iEnumerable)
        {
            foreach (var v in iEnumerable)
            {
                return v;
            }
            return null;
        }
    }
}
