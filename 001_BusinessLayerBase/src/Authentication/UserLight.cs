/*
 * Holds basic user details supplied by the caller, with no database access. The GUID key is fixed
 * at construction and also exposed as a string; Sprache and SpracheUI are plain properties with no
 * fallback between them.
 */
using System;
using IBusinessLayerBase.Authentication;

namespace BusinessLayerBase.Authentication
{
    public class UserLight : IUserLight
    {
        private Guid pk_User;

        public UserLight(Guid pk_User, string vorname, string nachname, string username)
        {
            this.pk_User = pk_User;
            Vorname = vorname;
            Nachname = nachname;
            UserName = username;
        }

        public Guid PK_UserUI { get { return pk_User; } }

        /// <summary>
        /// Converted on each read using the default Guid string format.
        /// </summary>
        public string PK_User { get { return pk_User.ToString(); } }


        public string UserName { get; set; }

        public string Nachname { get; set; }

        public string Vorname { get; set; }

        public string FullName
        {
            get { return string.Format("{0} {1}", Nachname, Vorname).Trim(); }
        }

        public string Sprache { get; set; }


        public string SpracheUI { get; set; }
    }
}
