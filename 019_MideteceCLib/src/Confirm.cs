/*
 * Builds and reads encrypted confirmation links whose payload has the form code&k=key. buildLink
 * encrypts the payload with the CryptTools default key and appends it to home after ?confirm=. The
 * two getters decrypt such a value and return its code part or its key part, and turn any failure
 * into a fixed invalid result.
 */
using System;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for Confirm.
	/// </summary>
	public class Confirm
	{
		private Confirm()
		{}

		public static Enumerations.ConfirmationCode getConfirmationCode(string confirmationCodeKey)
		{
			try
			{
				string confirmationCodeTmp = CryptTools.DES3DecryptString(confirmationCodeKey);
				// Enum.Parse accepts a member name or its number, so "IssueAccess&k=abc" yields
				// IssueAccess. Bad Base64, a wrong key or an unknown name all end in Invalid.
				return (Enumerations.ConfirmationCode)Enum.Parse(typeof (Enumerations.ConfirmationCode), confirmationCodeTmp.Split( new char[]{'&'} )[0]);
			}
			catch 
			{
				return Enumerations.ConfirmationCode.Invalid;
			}
		}
		public static string getConfirmationKey(string confirmationCodeKey)
		{
			try
			{
					string confirmationCodeTmp = CryptTools.DES3DecryptString(confirmationCodeKey);
					// For "IssueAccess&k=abc", the second &-part is "k=abc" and its second =-part
					// is "abc". A key containing & or = is cut off at that character.
					return confirmationCodeTmp.Split( new char[]{'&'} )[1].Split(new char[]{'='})[1];
			}
			catch
			{
				return "THIS_KEY_IS_INVALID";
			}

		}

		public static string buildLink(string home, string code, string key)
		{

			
				string link = home;
				link += "?confirm=";
				string toEncrypt = code + "&k=" + key;
				string encrypted = CryptTools.DES3EncryptString(toEncrypt);
				return link + encrypted;
			
		}

	}
}
