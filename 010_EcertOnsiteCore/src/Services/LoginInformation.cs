/*
 * Carries one login's profile, user name, password, full name, save-password choice and hashing
 * algorithm setting.
 */
using System.Security.Cryptography;
using ValnoVio.CypherLib;
namespace Ecert.Onsite.Core.Services
{
	public class LoginInformation
	{
		public string Profile { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public string Fullname { get; set; }
		public bool SavePassword { get; set; }
		public HashingAlgorithmEnum SettingHashingAlgorithm { get; set; }
	}
}
