/*
 * Returns menu rows for a given name straight from the Menue data-access object. The class keeps
 * no metadata of its own, and GetDaten and Update do nothing.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;

using BusinessLayerBase;

using Midetec.eCDal;

using IDataAccessLayerBase;

namespace Midetec.eCLib.Allgemein
{
    public class BuildMenue : eCDataLib, IDataLib
    {
        public DataTable GetMenu(String name)
        {
            IDataAccessObject daten = this.getDataAccessObject("Menue");
            return daten.GetDaten(name);
        }
        public void GetDaten(string[] param)
        {
        }
        public void Update()
        {
        }
    }
}
