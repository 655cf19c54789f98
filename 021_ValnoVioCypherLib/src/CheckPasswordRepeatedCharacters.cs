/*
 * Gives -20 for three identical characters in a row, e.g. "aaa". Since the tracker starts as ' ',
 * two leading spaces already count.
 */
namespace ValnoVio.CypherLib
{
	public class CheckPasswordRepeatedCharacters:ICheckPasswordPart
	{

		#region ICheckPasswordPart-Member

		public int Check(string password)
		{
			int counter = 0;
			char lastChar = ' ';
			
			foreach(char c in password)
			{
				if (counter >= 2)
				{
					return -20;
				}

				if (c == lastChar)
				{
					counter++;
				}
				else
				{
					counter = 0;
				}

				lastChar = c;

			}
			
			return counter >= 2 ? -20 : 0;
		}

		#endregion
	}
}
