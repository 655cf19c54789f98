/*
 * Scores 0 if the password holds at least one ASCII lowercase letter a to z, otherwise -20.
 */
using System.Text.RegularExpressions;

namespace ValnoVio.CypherLib
{
	public class CheckPasswordSmallCharacters:ICheckPasswordPart
	{

		#region ICheckPasswordPart-Member

		public int Check(string password)
		{
			Regex regex = new Regex("[a-z]");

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
