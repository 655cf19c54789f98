/*
 * A User subclass that stores only a language, or a language together with a user key kept as a
 * string in PKUser.
 */
using System;

namespace BusinessLayerBase.Authentication
{
    public class UserExt : User
    {
        public UserExt(string sprache)
        {
            this.sprache = sprache;
        }

        public UserExt(Guid pk_User, string sprache)
            
        {
            PKUser = pk_User.ToString();
            this.sprache = sprache;
            }
    }
}
