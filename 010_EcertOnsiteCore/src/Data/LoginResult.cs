/*
 * Outcome of a login; the web service loader fills Success, FK_User, Username and Message and
 * leaves the other properties unset.
 */
using System;

namespace Ecert.Onsite.Core.Data
{
    public class LoginResult
    {
        public Boolean Success { get; set; }

        public bool OverrideReleaseMode { get; set; }

        public Guid FK_User { get; set; }

        public string Username { get; set; }

        public string Message { get; set; }

        public Version Version { get; set; }
    }
}
