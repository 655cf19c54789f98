/*
 * Grades password strength by starting from 100 and adding the penalties of eight rule checks:
 * length, lowercase, uppercase, digit, special character, username, repeated characters and rising
 * sequences. Each check returns 0 or a negative number, so the score is at most 100 and can fall
 * below zero. The two Check overloads turn the score into a grade, and CheckValue returns the raw
 * number. All three run the same checks in the same order; only the text given to the username
 * check differs.
 */
namespace ValnoVio.CypherLib
{
	public class PasswordChecker
	{
		/// <summary>
		/// A null password throws at the first check's Length access.
		/// </summary>
		public PasswordStrengthEnum Check(string password)
		{
			PasswordStrengthEnum resultGradingStrongEnum = PasswordStrengthEnum.Strong;
			int resultValue = 100;
			
			CheckPasswordLength checkPasswordLength = new CheckPasswordLength();
			resultValue += checkPasswordLength.Check(password);

			CheckPasswordSmallCharacters checkPasswordSmallCharacters = new CheckPasswordSmallCharacters();
			resultValue += checkPasswordSmallCharacters.Check(password);

			CheckPasswordBigCharacters checkPasswordBigCharacters = new CheckPasswordBigCharacters();
			resultValue += checkPasswordBigCharacters.Check(password);

			CheckPasswordNumbers checkPasswordNumbers = new CheckPasswordNumbers();
			resultValue += checkPasswordNumbers.Check(password);

			CheckPasswordSpezialCharacter checkPasswordSpezialCharacter = new CheckPasswordSpezialCharacter();
			resultValue += checkPasswordSpezialCharacter.Check(password);

			CheckPasswordContainsUsername checkPasswordContainsUsername = new CheckPasswordContainsUsername("");
			resultValue += checkPasswordContainsUsername.Check(password);

			CheckPasswordRepeatedCharacters checkPasswordRepeatedCharacters = new CheckPasswordRepeatedCharacters();
			resultValue += checkPasswordRepeatedCharacters.Check(password);

			CheckPasswordCharacterOrDigitSequence checkPasswordCharacterOrDigitSequence = new CheckPasswordCharacterOrDigitSequence();
			resultValue += checkPasswordCharacterOrDigitSequence.Check(password);
			
			// A score of 80 to 100 stays Strong, 61 to 79 is Middle, and 60 or less is Weak.
			if (resultValue < 80 && resultValue > 60)
			{
				resultGradingStrongEnum = PasswordStrengthEnum.Middle;
			}
			else if (resultValue <= 60)
			{
				resultGradingStrongEnum = PasswordStrengthEnum.Weak;
			}

			return resultGradingStrongEnum;
		}

		/// <summary>
		/// Example with username "bob": "Password1" loses 5 for length 9 and 20 for having no
		/// special character, passes the rest, and its 75 gives Middle.
		/// </summary>
		public PasswordStrengthEnum Check(string password,string username)
		{
			PasswordStrengthEnum resultGradingStrongEnum = PasswordStrengthEnum.Strong;
			int resultValue = 100;

			CheckPasswordLength checkPasswordLength = new CheckPasswordLength();
			resultValue += checkPasswordLength.Check(password);

			CheckPasswordSmallCharacters checkPasswordSmallCharacters = new CheckPasswordSmallCharacters();
			resultValue += checkPasswordSmallCharacters.Check(password);

			CheckPasswordBigCharacters checkPasswordBigCharacters = new CheckPasswordBigCharacters();
			resultValue += checkPasswordBigCharacters.Check(password);

			CheckPasswordNumbers checkPasswordNumbers = new CheckPasswordNumbers();
			resultValue += checkPasswordNumbers.Check(password);

			CheckPasswordSpezialCharacter checkPasswordSpezialCharacter = new CheckPasswordSpezialCharacter();
			resultValue += checkPasswordSpezialCharacter.Check(password);

			CheckPasswordContainsUsername checkPasswordContainsUsername = new CheckPasswordContainsUsername(username);
			resultValue += checkPasswordContainsUsername.Check(password);

			CheckPasswordRepeatedCharacters checkPasswordRepeatedCharacters = new CheckPasswordRepeatedCharacters();
			resultValue += checkPasswordRepeatedCharacters.Check(password);

			CheckPasswordCharacterOrDigitSequence checkPasswordCharacterOrDigitSequence = new CheckPasswordCharacterOrDigitSequence();
			resultValue += checkPasswordCharacterOrDigitSequence.Check(password);

			if (resultValue < 80 && resultValue > 60)
			{
				resultGradingStrongEnum = PasswordStrengthEnum.Middle;
			}
			else if (resultValue <= 60)
			{
				resultGradingStrongEnum = PasswordStrengthEnum.Weak;
			}

			return resultGradingStrongEnum;
		}

		/// <summary>
		/// Returns the score without grading. For example, "abc" scores -15: it loses 35 for length
		/// and 20 each for no capital, no digit, no special character and the rising run, with 0
		/// for the username.
		/// </summary>
		public int CheckValue(string password)
		{
			int resultValue = 100;

			CheckPasswordLength checkPasswordLength = new CheckPasswordLength();
			resultValue += checkPasswordLength.Check(password);

			CheckPasswordSmallCharacters checkPasswordSmallCharacters = new CheckPasswordSmallCharacters();
			resultValue += checkPasswordSmallCharacters.Check(password);

			CheckPasswordBigCharacters checkPasswordBigCharacters = new CheckPasswordBigCharacters();
			resultValue += checkPasswordBigCharacters.Check(password);

			CheckPasswordNumbers checkPasswordNumbers = new CheckPasswordNumbers();
			resultValue += checkPasswordNumbers.Check(password);

			CheckPasswordSpezialCharacter checkPasswordSpezialCharacter = new CheckPasswordSpezialCharacter();
			resultValue += checkPasswordSpezialCharacter.Check(password);

			// Here the username check always compares against this fixed literal.
			CheckPasswordContainsUsername checkPasswordContainsUsername = new CheckPasswordContainsUsername("samplename");
			resultValue += checkPasswordContainsUsername.Check(password);

			CheckPasswordRepeatedCharacters checkPasswordRepeatedCharacters = new CheckPasswordRepeatedCharacters();
			resultValue += checkPasswordRepeatedCharacters.Check(password);

			CheckPasswordCharacterOrDigitSequence checkPasswordCharacterOrDigitSequence = new CheckPasswordCharacterOrDigitSequence();
			resultValue += checkPasswordCharacterOrDigitSequence.Check(password);

			return resultValue;
		}
	}
}
