using System;
using System.Data;
using BusinessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    /// <summary>Klasse mit Methoden/Funktionen zur Bearbeitung der Objekte in der Tabelle [KonZertSammelauftragFunktion].
    /// Tabelle für das DataSet vom Typ fix.</summary>
    public class KonZertSammelauftragFunktion : eCDataLib, IDataLib
    {
        #region methoden

        /// <summary>
        /// Loads the functions of one collective order into the data set.
        /// </summary>
        public void GetDatenFunktion(Guid FK_KonzertSammelauftrag)
        {
            addDsTable("KonZertSammelauftragFunktion", FK_KonzertSammelauftrag.ToString());
        }

        #endregion

        #region IDatalegacy
        public void GetDaten(string[] param)
        {
        }
        #endregion

        #region IDatalib
        public void Update()
        {
        }
        #endregion
    }
}
