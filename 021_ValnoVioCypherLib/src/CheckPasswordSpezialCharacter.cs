/*
 * Returns 0 at the first character that is not a word character (letter, digit or underscore), and
 * -20 otherwise, including for an empty password.
 */
using System.Text.RegularExpressions;

namespace ValnoVio.CypherLib
{
	public class CheckPasswordSpezialCharacter:ICheckPasswordPart
	{

		#region ICheckPasswordPart-Member

		public int Check(string password)
		{
			Regex regex = new Regex(@"\w");
			foreach (char s in password)
			{
				string s2 = new string(s, 1);
				if (!regex.IsMatch(s2))
				{
					return 0;
				}
				
			}
			
			return -20;
		}

		#endregion
	}
}
