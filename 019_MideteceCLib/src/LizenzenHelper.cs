/*
 * Holds the licence state in static fields and uses it to decide whether a new login may start and
 * to keep a periodic ping for the current session. Reload refreshes the licence row and the
 * online-user table from a Lizenzen object. NewLoginAllowed reloads and compares the count of
 * licence-consuming users with the licence limit. StartPinging sends a first ping, then a Windows
 * Forms timer repeats it. When licensing is enabled, a later ping that finds neither its own ping
 * nor a free licence stops the timer and raises PingLost. StopPinging stops the timer and deletes
 * the session's ping.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
	public static class LizenzenHelper
	{
        static Lizenzen objLizenzen;
        static DataTable dtLizenz;
        static DataTable dtUserOnline;
        static DataRow drLizenz;
        static bool CheckLizenz;

		/// <summary>
		/// Licence checking starts off and is switched on only if Reload finds a licence row with
		/// Enabled set.
		/// </summary>
		static LizenzenHelper()
		{
            CheckLizenz = false;

            objLizenzen = new Lizenzen();
			Reload();
		}
        public static Lizenzen LizenzenObjekt
        {
            get { return objLizenzen; }
        }

        /// <summary>
        /// While there is no licence row these getters return permissive values. For example,
        /// LizenzenAnzahl and PingIntervall return Int32.MaxValue and GültigBis returns
        /// DateTime.MaxValue.
        /// </summary>
        public static Guid PK_Lizenz
        {
            get
            {
                if (drLizenz != null)
                    return (Guid)drLizenz["PK_Lizenz"];
                else
                    return Guid.Empty;
            }
        }
        public static string Firma
        {
            get
            {
                if (drLizenz != null && objLizenzen.IsNotNull(drLizenz["Firma"]))
                    return drLizenz["Firma"].ToString();
                else
                    return null;
            }
        }
        public static int LizenzenAnzahl
        {
            get
            {
                if (drLizenz != null)
                    return (int)drLizenz["Lizenzen"];
                else
                    return Int32.MaxValue;
            }
        }
        public static DateTime GültigBis
        {
            get
            {
                if (drLizenz != null && objLizenzen.IsNotNull(drLizenz["GueltigBis"]))
                    return (DateTime)drLizenz["GueltigBis"];
                else
                    return DateTime.MaxValue;
            }
        }

        public static bool Enabled
        {
            get
            {
                return CheckLizenz;
            }
        }
        public static int PingIntervall
        {
            get
            {
                if (drLizenz != null)
                    return (int)drLizenz["PingIntervall"];
                else
                    return Int32.MaxValue;
            }
        }



        private static Guid _SessionGuid;
        public static Guid SessionGuid
        {
            get
            {
                return _SessionGuid;
            }
        }
        /// <summary>
        /// The fields are only overwritten when the new data contains the table or a row, so an
        /// empty result keeps the previous dtLizenz, drLizenz, CheckLizenz and dtUserOnline.
        /// </summary>
        public static void Reload()
        {
            objLizenzen.GetDaten(new string[0]);
            // Of the Lizenz table, only the first row is read.
            if (objLizenzen.DsDaten.Tables.Contains("Lizenz"))
                dtLizenz = objLizenzen.DsDaten.Tables["Lizenz"];
            if (dtLizenz != null && dtLizenz.Rows.Count > 0)
                drLizenz = dtLizenz.Rows[0];

            if (drLizenz != null)
            {
                CheckLizenz = (bool)drLizenz["Enabled"];
            }

            if (objLizenzen.DsDaten.Tables.Contains("UserOnline"))
                dtUserOnline = objLizenzen.DsDaten.Tables["UserOnline"];
        }

        /// <summary>
        /// When checking is disabled the result is OK without reloading. Otherwise fresh data
        /// decides, and expiry is checked before the user count.
        /// </summary>
        public static LizenzStatus NewLoginAllowed()
        {
            LizenzStatus status = LizenzStatus.OK;
            if (CheckLizenz)
            {
                Reload();
                if (GültigBis < DateTime.Now)
                {
                    status = LizenzStatus.LizenzAbgelaufen;
                }
                else
                {
                    // Web users, system admins and users marked DoesNotConsumeLicence are not
                    // counted. With 5 licences, 5 counted users give AlleLizenzenVergeben and 4
                    // give OK.
                    DataRow[] LicenceConsumingUser = dtUserOnline.Select("WebUser = 0 and SysAdminUser = 0 and DoesNotConsumeLicence = 0");
                    if (LicenceConsumingUser.Length >= LizenzenAnzahl)
                        status = LizenzStatus.AlleLizenzenVergeben;
                }
            }

            return status;
        }

        /// <summary>
        /// StartPinging, every tick and StopPinging all use _SessionGuid, so the GUID in effect
        /// when pinging starts is also the one that gets deleted.
        /// </summary>
        public static Guid GenerateNewSessionGuid()
        {
            _SessionGuid = Guid.NewGuid();
            return _SessionGuid;
        }

        public static void StartPinging()
        {
            StartPinging(false);
        }
        /// <summary>
        /// PingIntervall is in minutes: 5 gives 5 * 1000 * 60 = 300000 ms. Without a licence row
        /// the interval is 180000 ms, which is three minutes.
        /// </summary>
        public static void StartPinging(bool IsWebUser)
        {
            SendPing(true, IsWebUser);
            timePing = new System.Windows.Forms.Timer();
            // Int32.MaxValue marks the missing licence row, so it is replaced by the fixed
            // interval rather than multiplied.
            if (PingIntervall != Int32.MaxValue)
                timePing.Interval = PingIntervall * 1000 * 60;
            else
            {
                timePing.Interval = 180 * 1000;
            }

            // The web-user flag is stored in Tag because the Tick handler has no other way to get
            // it.
            timePing.Tag = IsWebUser;
            timePing.Tick += timePing_Tick;
            timePing.Start();
        }
        /// <summary>
        /// DeletePing runs even when no timer is active. The handler is detached before Dispose so
        /// the static event no longer references it.
        /// </summary>
        public static void StopPinging()
        {
            if (timePing != null)
            {
                timePing.Stop();
                timePing.Tick -= timePing_Tick;
                timePing.Dispose();
                timePing = null;
            }

            DeletePing();
        }

        /// <summary>
        /// Counts from the last loaded dtUserOnline without reloading. Unlike NewLoginAllowed,
        /// users marked DoesNotConsumeLicence are counted.
        /// </summary>
        public static int GetUserOnlineCount()
        {
            DataRow[] rows = dtUserOnline.Select("WebUser = 0 and SysAdminUser = 0");
            return rows.Length;
        }

        static System.Windows.Forms.Timer timePing;

        public static event EventHandler PingLost;

        public enum LizenzStatus
        {
            OK,
            LizenzAbgelaufen,
            AlleLizenzenVergeben
        }

        private static void SendPing(bool FirstPing)
        {
            SendPing(FirstPing, false);
        }
        /// <summary>
        /// The first ping, and every ping while checking is off, is sent unconditionally. The
        /// single | evaluates both operands, and both are plain bools.
        /// </summary>
        private static void SendPing(bool FirstPing, bool WebUser)
        {
            if (!Enabled | FirstPing)
                objLizenzen.SendPing(_SessionGuid, WebUser);
            else
            {
                // NewLoginAllowed is reached only when no ping exists for this session, so a
                // session that lost its entry can still continue if a licence is free.
                if (objLizenzen.CheckExistsPing(_SessionGuid) || NewLoginAllowed() == LizenzStatus.OK)
                    objLizenzen.SendPing(_SessionGuid, WebUser);
                else
                {
                    // Only the timer is stopped; the Tick handler stays attached. PingLost is
                    // raised with a null sender.
                    timePing.Stop();
                    if (PingLost != null)
                        PingLost(null, new EventArgs());
                }
            }
        }
        private static void DeletePing()
        {
            objLizenzen.DeletePing(_SessionGuid);
        }

        private static void timePing_Tick(object sender, EventArgs e)
        {
            SendPing(false, (bool)timePing.Tag);
        }
	}
}
