/*
 * Scores 0 when the password contains any digit, otherwise -20. Note that \d also matches Unicode
 * decimal digits, not only 0 to 9.
 */
using System.Text.RegularExpressions;

namespace ValnoVio.CypherLib
{
	public class CheckPasswordNumbers:ICheckPasswordPart
	{

		#region ICheckPasswordPart-Member

		public int Check(string password)
		{
			Regex regex = new Regex(@"\d");

			if (regex.IsMatch(password))
			{
				return 0;
			}
			else
			{
				return -20;
			}
		}

		#endregion
	}
}
