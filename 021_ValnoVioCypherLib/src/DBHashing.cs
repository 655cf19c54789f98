/*
 * SQL CLR function that hashes the trimmed login followed by the password, using Hashing's default
 * SHA-1, lowercasing and fixed salt.
 */
using System;
using Microsoft.SqlServer.Server;


namespace ValnoVio.CypherLib
{
	public class DBHashing
	{
		[Microsoft.SqlServer.Server.SqlFunction(IsDeterministic = true, IsPrecise = true)]
		public static string encryptLogin(string login, string password)
		{
			Hashing hashing = new Hashing();
			return hashing.Compute(login.Trim() + password);
		}
	}
}
