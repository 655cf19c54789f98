/*
 * Takes 5 points per character short of 10, e.g. length 6 gives -20, while lengths 10 and above
 * give 0.
 */
namespace ValnoVio.CypherLib
{
	public class CheckPasswordLength:ICheckPasswordPart
	{

		#region ICheckPasswordPart-Member

		public int Check(string password)
		{
			if (password.Length > 10)
			{
				return 0;
			}
			else
			{
				return (10 - password.Length) * -5;
			}
		}

		#endregion
	}
}
