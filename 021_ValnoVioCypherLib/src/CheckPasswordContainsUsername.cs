/*
 * Gives -20 when the username occurs anywhere in the password as literal, case-sensitive text.
 * Regex.Escape stops characters such as '.' or '*' in the name from acting as a pattern.
 */
using System.Text.RegularExpressions;

namespace ValnoVio.CypherLib
{
	public class CheckPasswordContainsUsername:ICheckPasswordPart
	{
		private string username;

		public CheckPasswordContainsUsername(string username)
		{
			
			this.username = username;
		}

		#region ICheckPasswordPart-Member

		public int Check(string password)
		{
			Regex regex = new Regex(Regex.Escape(username));

			if (regex.IsMatch(password))
			{
				return -20;
			}
			else
			{
				return 0;
			}
		}

		#endregion
	}
}
