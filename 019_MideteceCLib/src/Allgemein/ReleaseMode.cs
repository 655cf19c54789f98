/*
 * Tracks, for one application identity, whether release mode is on, when a release is planned and
 * how long the warning and reminder intervals are, reading one row through the "ReleaseMode" data
 * access object. Refresh loads and stores these values. With AutoRefresh on, the getters of
 * IsReleaseMode, ReleasePlanDate, RemindInMinutes and the private WarningTimeMinutes first call
 * RefreshDataIfNeeded, which reloads through Refresh when GetIsRefreshNeeded reports stale data.
 * Two flags keep the refresh and the staleness check from re-entering each other through those
 * getters.
 */
using System;
using ValnoVio.eCInterfaces;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCLib.Allgemein
{
    public class ReleaseMode : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        private int m_remindInMinutes;
        private int m_warningTimeMinutes;
        private bool m_isReleaseMode;
        private DateTime? m_releasePlanDate;
        private string m_appIdentity = null;
        /// <summary>
        /// m_isRefreshing is set for the whole of Refresh, and m_isCheckingRefresh for the
        /// GetIsRefreshNeeded call inside RefreshDataIfNeeded; both are plain fields without
        /// locking.
        /// </summary>
        private bool m_isRefreshing;
        private bool m_isCheckingRefresh;

        public ReleaseMode()
        {
            m_appIdentity = System.Configuration.ConfigurationManager.AppSettings["ApplicationIdentity"];

            if (string.IsNullOrEmpty(m_appIdentity))
                throw new ArgumentNullException("Missing Key/value 'ApplicationIdentity' in app.config!");

            // MinValue means the data was never loaded, which GetIsRefreshNeeded treats as stale,
            // so the first read with AutoRefresh on loads the data.
            LastRefreshTime = DateTime.MinValue;
        }

        public ReleaseMode(string appIdentity)
        {
            if (string.IsNullOrEmpty(appIdentity))
                throw new ArgumentNullException("appIdentity");

            m_appIdentity = appIdentity;

            LastRefreshTime = DateTime.MinValue;
        }

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DataSet _ds = new DataSet();

            DsMeta = _ds;
        }

        void IDataLib.GetDaten(string[] param)
        {
        }

        void IDataLib.Update()
        {
        }

        DataSet IDataLib.DsDaten
        {
            get
            {
                return DsDaten;
            }
            set
            {
            }
        }

        DataSet IDataLib.DsMetaDaten
        {
            get
            {
                return DsMetaDaten;
            }
            set
            {
            }
        }

        public bool AutoRefresh { get; set; }

        public int RemindInMinutes
        {
            get
            {
                RefreshDataIfNeeded();
                return m_remindInMinutes;
            }
            set
            {
                m_remindInMinutes = value;
            }
        }

        private int WarningTimeMinutes
        {
            get
            {
                RefreshDataIfNeeded();
                return m_warningTimeMinutes;
            }
            set
            {
                m_warningTimeMinutes = value;
            }
        }

        public DateTime LastRefreshTime { get; private set; }

        public bool IsReleaseMode
        {
            get
            {
                RefreshDataIfNeeded();
                return m_isReleaseMode;
            }
            private set
            {
                m_isReleaseMode = value;
            }
        }

        public DateTime? ReleasePlanDate
        {
            get
            {
                RefreshDataIfNeeded();
                return m_releasePlanDate;
            }
            private set
            {
                m_releasePlanDate = value;
            }
        }

        public TimeSpan GetTimeToRelease()
        {
            if (!ReleasePlanDate.HasValue)
                return TimeSpan.Zero;

            // The result is positive while the planned date lies ahead and negative after it; for
            // example, planned 14:30 at 14:10 gives 20 minutes. Each ReleasePlanDate read may
            // itself trigger a refresh.
            return ReleasePlanDate.Value.Subtract(DateTime.Now);
        }

        public bool IsReleaseScheduled
        {
            get
            {
                if (!ReleasePlanDate.HasValue)
                    return false;

                var timeToRelease = GetTimeToRelease();
                // Example: with the default 30-minute window, 20 minutes to go gives true, while
                // 45 minutes or an already passed date give false.
                return timeToRelease.TotalMinutes > 0 && timeToRelease.TotalMinutes <= WarningTimeMinutes;
            }
        }

        public string GetReleaseModeLoginError()
        {
            return AttributBez("ReleaseModeWarning", "Resources.ERROR.NoLoginDuringReleaseMode") ?? "NoLoginDuringReleaseMode";
        }

        public string GetReleaseModeServiceError()
        {
            return AttributBez("ReleaseModeWarning", "Resources.ERROR.ServiceUnavailableDuringReleaseMode") ?? "ServiceUnavailableDuringReleaseMode";
        }

        public void Refresh()
        {
            // The flag is cleared in finally, so a failed load does not block later refreshes.
            if (m_isRefreshing)
                return; // prevent recursive call

            m_isRefreshing = true;
            try
            {
                using (DataTable releaseModeData = GetReleaseModeData(m_appIdentity))
                {
                    // Defaults are reset once the data is read, so NULL columns in the row fall
                    // back to a 5 minute reminder and a 30 minute warning window, and a failed
                    // load keeps the previous values.
                    IsReleaseMode = false;
                    ReleasePlanDate = null;
                    RemindInMinutes = 5;
                    WarningTimeMinutes = 30;

                    // GetReleaseModeData throws on an empty result, so row 0 exists. The
                    // ReleaseMode column is cast directly and must not be null.
                    DataRow row = releaseModeData.Rows[0];
                    IsReleaseMode = (bool)row["ReleaseMode"];

                    if (!row.IsNull("ReleasePlanDate"))
                        ReleasePlanDate = (DateTime)row["ReleasePlanDate"];
                    if (!row.IsNull("WarningTimeMinutes"))
                        WarningTimeMinutes = (int)row["WarningTimeMinutes"];
                    if (!row.IsNull("RemindInMinutes"))
                        RemindInMinutes = (int)row["RemindInMinutes"];
                }

                // Only a successful load moves LastRefreshTime, so after a swallowed SqlException
                // the next check still finds the data stale.
                LastRefreshTime = DateTime.Now;
            }
            catch (SqlException ex)
            {
                // Other SqlExceptions are rethrown, and non-SQL exceptions, such as the one for an
                // unknown identity, pass through unchanged; the flag is still reset.
                if (ex.ErrorCode == -2146232060)
                    return; // don't refresh if access to database server is lost

                throw ex;
            }
            finally
            {
                m_isRefreshing = false;
            }
        }

        private DataTable GetReleaseModeData(string appIdentity)
        {
            IDataAccessLayerBase.IDataAccessObject _da = getDataAccessObject("ReleaseMode");
            var data = _da.GetDaten(new String[] { appIdentity });
            if (data.Rows.Count == 0)
                throw new Exception("Invalid application identity (" + appIdentity + ")");

            return data;
        }

        private void RefreshDataIfNeeded()
        {
            // With AutoRefresh off, the values change only through explicit Refresh calls. The
            // second condition matters because GetIsRefreshNeeded reads IsReleaseScheduled, whose
            // getters call back into this method.
            if (!AutoRefresh || m_isCheckingRefresh)
                return;

            bool isRefreshNeeded;
            m_isCheckingRefresh = true;
            try
            {
                isRefreshNeeded = GetIsRefreshNeeded();
            }
            finally
            {
                m_isCheckingRefresh = false;
            }

            if (isRefreshNeeded)
                Refresh();
        }

        /// <summary>
        /// Gets a value whether a refresh of the release data from the database is needed.
        /// True, when the data is older than 5 minutes or when we are close to the release time
        /// and data is older (only every 1 minute).
        /// </summary>
        public bool GetIsRefreshNeeded()
        {
            // Example: with the last refresh at 10:00, at 10:03 a reload follows only if a release
            // is scheduled within the warning window, and from 10:05 a reload always follows.
            // IsReleaseScheduled is read while m_isCheckingRefresh is set, so it uses the stored
            // values.
            return LastRefreshTime == DateTime.MinValue ||
                   DateTime.Now.Subtract(LastRefreshTime).TotalMinutes >= 5 || (DateTime.Now.Subtract(LastRefreshTime).TotalMinutes >= 1 && IsReleaseScheduled);
        }
    }
}
