/*
 * Base for the data classes in this namespace: DsDaten and DsMetaDaten wrap the inherited Daten
 * and MetaDaten, and DsMeta keeps metadata in the Ticket for web apps or in each subclass's
 * _DsMeta slot otherwise. It also caches once per process whether the installation is online, by
 * reading OrganisationVersion. It reads typed system settings from the Ticket and falls back to a
 * default when a setting is missing.
 */
#region

using System;
using System.Data;
using BusinessLayerBase;
using IBusinessLayerBase;
using IDataAccessLayerBase;

#endregion

namespace Midetec.ActiveDirectoryAccessLib
{
    public abstract class ActiveDirectoryAccessBaseDataLib : BusinessBaseObject
    {
        private string EmptyDatasSetName = new DataSet().DataSetName;

        protected ActiveDirectoryAccessBaseDataLib()
        {
        }

        protected override string DataLayerName
        {
            get { return "Midetec.eCDal"; }
        }

        public virtual void GetMetaDaten()
        {
        }

        /// <param name="objectName">Klassen-Name</param>
        /// <returns></returns>
        protected DataTable GetHilfsDaten(string objectName)
        {
            return null;
        }

        /// <summary>
        ///     Dataset für Routine-Informationen, wird die Routine ohne WebDienste benutzt, z.B. per Referenz
        /// </summary>
        protected virtual DataSet _DsMeta
        {
            // The base returns null and drops writes, so a subclass must override this to keep
            // metadata outside web apps.
            get { return null; }
            set { }
        }

        /// <summary>
        ///     Dataset für Routine-Informationen, in der Variablen wird CorrelationDataSet oder _DsMeta benutzt
        /// </summary>
        /// <returns></returns>
        protected DataSet DsMeta
        {
            get
            {
                // Web apps reread the metadata on every access from the Ticket entry keyed "DS_M"
                // plus this object's ToString(). Without a Ticket, the last DsMetaDaten value is
                // returned.
                if (ApplicationSettings.IsWebApp)
                {
                    if (Ticket != null)
                        DsMetaDaten = (DataSet) Ticket["DS_M" + ToString()];
                    return DsMetaDaten;
                }
                else
                    return _DsMeta;
            }
            set
            {
                if (ApplicationSettings.IsWebApp)
                {
                    DsMetaDaten = value;
                    if (Ticket != null)
                        Ticket["DS_M" + ToString()] = DsMetaDaten;
                }
                else
                {
                    _DsMeta = value;
                }
            }
        }


        public DataSet DsDaten
        {
            get
            {
                // Only a DataSet that still has the default name is renamed: one made by new
                // DataSet() comes back as "DsDaten", and one named otherwise keeps its name.
                if ((Daten != null) && (Daten.DataSetName == EmptyDatasSetName))
                    Daten.DataSetName = "DsDaten";
                return Daten;
            }
            set { Daten = value; }
        }

        public DataSet DsMetaDaten
        {
            get
            {
                if ((MetaDaten != null) && (MetaDaten.DataSetName == EmptyDatasSetName))
                    MetaDaten.DataSetName = "DsMetaDaten";
                return MetaDaten;
            }
            set { MetaDaten = value; }
        }


        public string Sprache
        {
            get
            {
                if (Ticket == null)
                    return null;
                return Ticket.User.Sprache;
            }
        }

        private static bool isOnline = true;
        private static bool isOnlineIsSet = false;

        /// <summary>
        ///     Gibt an ob die ECLeistungAbrechnung Software als Online Version installiert ist oder nicht.
        /// </summary>
        public static bool IsOnline
        {
            get { return CheckIfOnline(); }
        }

        private static bool CheckIfOnline()
        {
            // The check runs only on the first call, and every instance then reuses the static
            // result, even if the version table changes.
            if (!isOnlineIsSet)
            {
                var organisationVersion = new OrganisationVersion();
                organisationVersion.GetDaten(new string[] { });
                // Offline needs exactly one row whose Version is "offline" in any letter case,
                // such as "OFFLINE". Zero rows or several rows leave the result online.
                if (organisationVersion.DsDaten.Tables["OrganisationVersion"].Rows.Count == 1)
                {
                    if (organisationVersion.DsDaten.Tables["OrganisationVersion"].Rows[0]["Version"].ToString()
                            .ToLower() == "Offline".ToLower())
                    {
                        isOnline = false;
                    }
                }

                isOnlineIsSet = true;
            }

            return isOnline;
        }

        private static string LoadEinstellung(string name, string standardValue)
        {
            string val = null;
            if (Ticket != null)
                val = Ticket.SysEinstellungen[name];
            if (val == null || val == string.Empty)
                val = standardValue;
            return val;
        }

        public static T LoadEinstellung<T>(string name, T NotFoundRetValue)
        {
            try
            {
                // The setting string is converted to T, so LoadEinstellung<int>("x", 5) with a
                // stored "abc" fails the conversion and returns 5. A missing or empty setting
                // converts the default's own string back.
                return (T) Convert.ChangeType(LoadEinstellung(name, NotFoundRetValue.ToString()), typeof(T));
            }
            catch
            {
                return NotFoundRetValue;
            }
        }
    }
}
