using System;

namespace Ecert.Onsite.Modules.Base.ServiceImpl
{
    /// <summary>
    /// One named user setting, kept by UserSettingsService in its SettingsHolder and saved with it
    /// by the BinaryFormatter, so the value must be serializable too.
    /// </summary>
    [Serializable]
    public class Setting
    {
        public Setting(string name, object value)
        {
            this.Name = name;
            this.Value = value;
        }

        public string Name { get; private set; }
        public object Value { get; set; }
    }
}
