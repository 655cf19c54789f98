/*
 * Loads a web-service provider's key, name, address and login from the WSProvider lookup as soon
 * as the object is constructed.
 */
using System;
using System.Data;
using Midetec.ActiveDirectoryAccessClient;

namespace Midetec.eCLib.Reminder
{
    public class ProviderInfo : eCDataLib
    {
        #region Properties

        public Guid PK_Provider { get; set; }
        public string Name { get; set; }
        public Uri URI { get; set; }

        public string Benutzername { get; set; }
        public string Password { get; set; }

        public ProviderInfo(Guid PK_Provider)
        {
            GetDaten<Guid>(PK_Provider);
        }

        /// <summary>
        /// The key is passed as text through ToString, so any T works. Only the first row is read,
        /// and an empty result or a null or relative Url makes this throw.
        /// </summary>
        public void GetDaten<T>(T param)
        {
            IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSProvider");
            using (DataTable dt = dao.GetDaten(new string[] { param.ToString() }, "WSProvider"))
            {
                PK_Provider = dt.Rows[0].Field<Guid>("PK_WSProvider");
                Name = dt.Rows[0].Field<string>("Name");
                URI = new Uri(dt.Rows[0].Field<string>("Url"));
                Benutzername = dt.Rows[0].Field<string>("Benutzername");
                Password = dt.Rows[0].Field<string>("Passwort");
            }
        }

        #endregion
    }
}
