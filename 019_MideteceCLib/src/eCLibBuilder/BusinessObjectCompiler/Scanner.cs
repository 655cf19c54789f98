/*
 * Splits an expression string into a flat token list: runs of letters, digits and underscores
 * become one token, '=' and the single quote become one-character tokens, and whitespace, ';' and
 * all other characters are dropped. Scan appends to Result without clearing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
	/// <summary>
	/// Zerlegt den String z.B. 'lDsArtDaten(key(ArtKey);'
	/// ist einfacher Scanner (steht wohl in der Theatie Computerwissenschaft "3-ler EBNF" bzw. ... )
	/// </summary>
    public class Scanner
    {
		private string scanExpression;
		private int position = 0;
		private List<object> result = new List<object>();
		

        #region Properties
	
		public List<object> Result
		{
			get { return result; }
			set { result = value; }
		}
	
		#endregion
	
		/// <summary>
		/// Example: "lDsArtDaten(key(ArtKey);" gives lDsArtDaten, key and ArtKey, since the
		/// parentheses and ';' fall to the skipping cases.
		/// </summary>
		public void Scan(string scanExpression)
		{
			position = -1;
			this.scanExpression = scanExpression;
			
			char currentChar = GetNextChar();
			while (currentChar != '\0')
			{
				if (Char.IsWhiteSpace(currentChar))
				{
					currentChar = GetNextChar();
				}
				else if (Char.IsLetterOrDigit(currentChar))
				{
					StringBuilder sb = new StringBuilder();
					
					// A token must start with a letter or digit, as a leading underscore is
					// dropped by the default case, but may continue with underscores.
					while (Char.IsLetterOrDigit(currentChar)|| currentChar =='_')
					{
						sb.Append(currentChar);
						currentChar = GetNextChar();
						if (currentChar == '\0')
						{
							break;
						}
					}				
					result.Add(sb.ToString());
				}
				else
                {
                    switch (currentChar)
                    {
                        case ';':
                            currentChar = GetNextChar();
                            break;
                        case '=':
                            result.Add(currentChar.ToString());
                            currentChar = GetNextChar();
                            break;
                        case '\'':
                            result.Add(currentChar.ToString());
                            currentChar = GetNextChar();
                            break;
                        default:
                            currentChar = GetNextChar();
                            break;
                    }
                }
			}
		}
		
		/// <summary>
		/// Position starts at -1 so the first call reads index 0; past the end it returns '\0',
		/// which ends both loops, so an empty string adds nothing.
		/// </summary>
		private char GetNextChar()
		{
			position ++;
		    return position < scanExpression.Length ? scanExpression[position] : '\0';
		}
		
	}
}
