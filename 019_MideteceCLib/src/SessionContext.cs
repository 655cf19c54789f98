/*
 * Holds the session's current user and language in static fields. The static constructor presets a
 * user with a fixed key string, while Sprache stays null until it is assigned.
 */
using System;

namespace Midetec.eCLib
{
	public class UserType
	{
		public string PK_User;
	}

	public class SessionContext
	{
		#region Attribute
		private static UserType _user; 
		private static string _sprache;

		#endregion
		#region Konstruktor
		static SessionContext()
		{
			_user = null;
			_sprache = null;
			UserType usr = new UserType();
			usr.PK_User = Convert.ToString("B1C94E00-CF52-4B67-BA60-004565D4010C");
			_user = usr;
			}
			#endregion
		#region Eigenschaften
		public static UserType User
		{
			set {_user = value;}
			get {return _user;}
		}
		public static string Sprache
		{
			set {_sprache = value;}
			get {return _sprache;}
		}
		#endregion

    }
}
