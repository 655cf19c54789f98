using System;
using System.Data;
using System.Net.Mail;

namespace Midetec.eCLib
{
    public class Mail
    {
        /// <summary>
        /// All settings are static fields, so they are shared by the whole process;
        /// LoadSmtpMailConfiguration overwrites them.
        /// </summary>
        static MailTypeEnum MailType_;
        static string SmtpServer_ = null;
        static string username;
        static string password;

        /// <summary>
        /// gibt zurück wie Mails an den Mailserver weitergeleitet werden sollen
        /// </summary>
        public static MailTypeEnum MailType
        {
            get { return MailType_; }
            set { MailType_ = value; }
        }
        
        /// <summary>
        /// gibt den Smtp Server zurück der zum Senden der Mails verwendet wird
        /// </summary>
        public static string SmtpServer
        {
            get { return SmtpServer_; }
            set { SmtpServer_ = value; }
        }

        /// <summary>
        /// gibt die Smtp Server Port zurück der zum Senden der Mails verwendet wird
        /// </summary>
        public static string SmtpServerPort
        {
            get;
            set;
        }

        private static bool useauthentication = false;
        
        /// <summary>
        /// gibt zurück ob SMTP- Server Zugangsdaten benötigt werden
        /// </summary>
        public static bool Useauthentication
        {
            get { return useauthentication; }
            set { useauthentication = value; }
        }

        /// <summary>
        /// gibt den Benutzernamen für den SMTP- Server zurück
        /// </summary>
        public static string Username
        {
            get { return username; }
            set { username = value; }
        }

        /// <summary>
        /// gibt das Passwort für den SMTP- Server zurück
        /// </summary>
        public static string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// gibt die Standard Mail Adresse für eine Person zurück
        /// </summary>
        /// <param name="PK_Person">Person ID</param>
        /// <returns></returns>
        public static string StandardMailAdresse(string PK_Person)
        {
            eMail mail = new eMail();
            mail.GetDaten(new string[] { PK_Person });
            // An address is returned only when exactly one row matches; no rows or several rows
            // give an empty string.
            if (mail.DsDaten.Tables["Get_eMail"].Rows.Count == 1)
            {
                return mail.DsDaten.Tables["Get_eMail"].Rows[0]["Kontakt"].ToString();
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// die Smtp Servereinstellungen aus der Datenbank holen.
        /// </summary>
        public static void LoadSmtpMailConfiguration()
        {
            MailConfiguration mCongig = new MailConfiguration();

            //smtp config holen
            SmtpServer = mCongig.LoadEinstellung("Mail.Profiles.Client.Smtp.Servername");
            username = mCongig.LoadEinstellung("Mail.Profiles.Client.Smtp.Username");
            password = mCongig.LoadEinstellung("Mail.Profiles.Client.Smtp.Password");
            // The port uses an empty string as the default when no setting exists.
            SmtpServerPort = mCongig.LoadEinstellung("Mail.Profiles.Client.Smtp.Port", string.Empty);

            // Authentication turns on only when both username and password are non-empty; it is
            // never turned off here, so a later load keeps an earlier true.
            if (username != null && username != string.Empty && password != null && password != string.Empty)
                Useauthentication = true;

            //Einstellungen zum Mailen ob Outlook, smtp benutzt wird
            mCongig.GetDaten(new string[] { });
            DataRow[] dr = mCongig.Daten.Tables[0].Select("Name = 'Mail.Profiles.Client.SendType'");
            DataRow[] drServer = mCongig.Daten.Tables[0].Select("Name = 'Mail.Profiles.Client.Smtp.Servername'");
            // The server read from the full configuration table is used only when the
            // single-setting lookup gave nothing.
            if ((SmtpServer == null || SmtpServer == string.Empty) && drServer.Length == 1)
                SmtpServer = drServer[0]["Wert"].ToString();

            // MailType changes only with exactly one SendType row; otherwise the last value is
            // kept. Any value other than smtp or office365 (not case-sensitive) means outlook.
            if (dr.Length == 1)
            {
                string where = dr[0]["Wert"].ToString().ToLower();
                if (where == "smtp")
                {
                    MailType = MailTypeEnum.smtp;
                }
                else if (where == "office365")
                {
                    MailType = MailTypeEnum.office365;
                }
                else
                {
                    MailType = MailTypeEnum.outlook;
                }
            }
        }

        /// <summary>
        /// die Smtp Servereinstellungen aus der Datenbank holen.
        /// </summary>
        public static string LoadFaxSmtpMailConfiguration()
        {
            Fax mailConfig = new Fax();

            //smtp config holen
            return mailConfig.LoadEinstellung("Mail.Profiles.Fax.Smtp.Servername", "192.168.100.204");
        }
    }
}
