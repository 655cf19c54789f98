/*
 * Answers the adapter library's queries about system settings and attribute visibility. Settings
 * are read from BusinessBaseObject.Ticket's SysEinstellungen on every call, and attributes come
 * from LocObjectStoreProvider.
 */
using Midetec.ProzedurAdapter.Settings;
using IBusinessLayerBase;

namespace BusinessLayerBase.PA
{
    public class ProzedurAdapterSettingsProvider : IProzedurAdapterSettingsProvider
    {
        #region IProzedurAdapterSettingsService Members

        public string GetSysSetting(string key)
        {
            var ticket = BusinessBaseObject.Ticket;
            return ticket.SysEinstellungen[key];
        }

        public bool HasSysSetting(string key)
        {
            var ticket = BusinessBaseObject.Ticket;
            return ticket.SysEinstellungen.ContainsKey(key);
        }

        /// <summary>
        /// A Guid goes to the Guid overload of isModulSet. Any other value is checked by its
        /// ToString text, so name must not be null.
        /// </summary>
        public bool GetSysSettingModuleSet(object name)
        {
            var ticket = BusinessBaseObject.Ticket;
            if (name is System.Guid)
                return ticket.SysEinstellungen.isModulSet((System.Guid)name);
            else
                return ticket.SysEinstellungen.isModulSet(name.ToString());
        }

        public bool GetAttributeVisible(string objekt, string attribut)
        {
            // An attribute with no entry from GetLocAttribute counts as visible.
            var locAttr = LocObjectStoreProvider.GetLocAttribute(objekt, attribut);

            if (locAttr != null)
            {
                return locAttr.Visible;
            }
            else
            {
                return true;
            }
        }

        #endregion
    }
}
