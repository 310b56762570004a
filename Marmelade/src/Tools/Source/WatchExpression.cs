/*
 * Evaluates a watch expression typed by the user to a 64-bit integer and returns it as decimal
 * text, or as "Error: " followed by the exception message. ReadToken is a lexer that leaves the
 * current token in mCurrentToken and returns the index just past it. A chain of recursive-descent
 * methods consumes those tokens, one method per precedence level from logical OR down to primary
 * terms. Names are looked up through the source manager for the given CPU, which ParseExpression
 * stores in fields before parsing. Because the token and the index are shared state, one instance
 * must not parse two expressions at once.
 */
using System;
using System.Text;
using Marmelade.Core;

namespace Marmelade.Tools.Source
{
	public class WatchExpression
	{
		/// <summary>
		/// Primes the lexer with the first token, so the top level is called with _bGetToken false.
		/// For "2+3*4", the multiply level binds 3*4 to 12 before the add level returns 14, so the
		/// result is "14". An empty string reaches AnalysePrimary on End and yields "Error: Invalid
		/// expression.".
		/// </summary>
		public string ParseExpression(SourceMgr _SourceMgr, CPUMgr _CPU, string _sExpression)
		{
			mSource	= _SourceMgr;
			mCPU	= _CPU;
		
			try
			{
				int	i		= ReadToken(_sExpression, 0);
				long	Result	= AnalyseLogicalOr(_sExpression, ref i);
				
				return Result.ToString();
			}
			catch (Exception e)
			{
				return "Error: " + e.Message;
			}
		}
		
		private enum Token
		{
			End,
			
			Name,
			Number,
			
			Plus,
			Minus,
			Multiplication,
			Division,
			
			Equal,
			NotEqual,
			Greater,
			GreaterEqual,
			Lesser,
			LesserEqual,

			LogicalAnd,
			LogicalOr,
			LogicalNegate,
			
			And,
			Xor,
			Or,
			Negation,
			LeftShift,
			RightShift,
			
			StartParenthese,
			EndParenthese,

			Variable,
			Type,
		};

		SourceMgr	mSource;
		CPUMgr		mCPU;
		/// <summary>
		/// Lookahead shared by all levels; when any Analyse method returns, it holds the first
		/// token that method did not consume.
		/// </summary>
		Token		mCurrentToken;
		/// <summary>
		/// Set by ReadToken for Name and Number tokens and read by AnalysePrimary before the next
		/// ReadToken overwrites it.
		/// </summary>
		string		msName = "";
		long		miNumber	= 0;
		
		/// <summary>
		/// Each level parses its left operand with the caller's _bGetToken. Then, while the
		/// lookahead is its operator, it passes true so the next level reads the token after the
		/// operator. Both sides are always evaluated, so "1 || x" still looks up x and fails if x
		/// is undefined. The result is 1 or 0.
		/// </summary>
		private long AnalyseLogicalOr(string _sStr, ref int _iIndex, bool _bGetToken = false)
		{
			long	A	= AnalyseLogicalAnd(_sStr, ref _iIndex, _bGetToken);
			
			while (mCurrentToken == Token.LogicalOr)
			{
				bool		B;

				B	= (AnalyseLogicalAnd(_sStr, ref _iIndex, true) != 0);
				
				A	= (A != 0 || B) ? 1 : 0;
			}
			
			return A;
		}
		
		/// <summary>
		/// Works like the || level for &amp;&amp;, one level tighter, so "2 &amp;&amp; 3" gives 1.
		/// </summary>
		private long AnalyseLogicalAnd(string _sStr, ref int _iIndex, bool _bGetToken = false)
		{
			long	A	= AnalyseBitwiseOr(_sStr, ref _iIndex, _bGetToken);
			
			while (mCurrentToken == Token.LogicalAnd)
			{
				bool		B;

				B	= (AnalyseBitwiseOr(_sStr, ref _iIndex, true) != 0);
				
				A	= (A != 0 && B) ? 1 : 0;
			}
			
			return A;
		}
		
		/// <summary>
		/// Bitwise |, ^ and &amp; sit below equality, as in C, so "1 | 2 == 2" is 1 | (2 == 2),
		/// which is 1.
		/// </summary>
		private long AnalyseBitwiseOr(string _sStr, ref int _iIndex, bool _bGetToken = false)
		{
			long	A	= AnalyseBitwiseXor(_sStr, ref _iIndex, _bGetToken);
			
			while (mCurrentToken == Token.Or)
				A	|= AnalyseBitwiseXor(_sStr, ref _iIndex, true);
			
			return A;
		}

		private long AnalyseBitwiseXor(string _sStr, ref int _iIndex, bool _bGetToken = false)
		{
			long	A	= AnalyseBitwiseAnd(_sStr, ref _iIndex, _bGetToken);
			
			while (mCurrentToken == Token.Xor)
				A	^= AnalyseBitwiseAnd(_sStr, ref _iIndex, true);
			
			return A;
		}

		private long AnalyseBitwiseAnd(string _sStr, ref int _iIndex, bool _bGetToken = false)
		{
			long	A	= AnalyseRelationalEqualOrNot(_sStr, ref _iIndex, _bGetToken);
			
			while (mCurrentToken == Token.And)
				A	&= AnalyseRelationalEqualOrNot(_sStr, ref _iIndex, true);
			
			return A;
		}

		/// <summary>
		/// The loop makes chains group from the left, so "1 == 1 == 1" is (1 == 1) == 1, which is
		/// 1.
		/// </summary>
		private long AnalyseRelationalEqualOrNot(string _sStr, ref int _iIndex, bool _bGetToken = false)
		{
			long	A	= AnalyseRelationalGreaterLess(_sStr, ref _iIndex, _bGetToken);
			
			do
			{
				switch (mCurrentToken)
				{
					case Token.Equal:
					{
						A	= (A == AnalyseRelationalGreaterLess(_sStr, ref _iIndex, true)) ? 1 : 0;
						break;
					}
					case Token.NotEqual:
					{
						A	= (A != AnalyseRelationalGreaterLess(_sStr, ref _iIndex, true)) ? 1 : 0;
						break;
					}
					default:
					{
						return A;
					}				
				}
			}while (true);
		}

		/// <summary>
		/// ReadToken maps '&lt;' to Token.Greater and '&gt;' to Token.Lesser, and these cases
		/// compare the other way round, so the text keeps its usual meaning. For example, "3 &lt;
		/// 5" reaches the Greater case and gives 1.
		/// </summary>
		private long AnalyseRelationalGreaterLess(string _sStr, ref int _iIndex, bool _bGetToken = false)
		{
			long	A	= AnalyseBitwiseShift(_sStr, ref _iIndex, _bGetToken);
			
			do
			{
				switch (mCurrentToken)
				{
					case Token.Greater:
					{
						A	= (A < AnalyseBitwiseShift(_sStr, ref _iIndex, true)) ? 1 : 0;
						break;
					}
					case Token.GreaterEqual:
					{
						A	= (A <= AnalyseBitwiseShift(_sStr, ref _iIndex, true)) ? 1 : 0;
						break;
					}
					case Token.Lesser:
					{
						A	= (A > AnalyseBitwiseShift(_sStr, ref _iIndex, true)) ? 1 : 0;
						break;
					}
					case Token.LesserEqual:
					{
						A	= (A >= AnalyseBitwiseShift(_sStr, ref _iIndex, true)) ? 1 : 0;
						break;
					}
					default:
					{
						return A;
					}
				}
			}
			while (true);
		}

		/// <summary>
		/// The shift count is cast to int, and C# uses only its low six bits when shifting a long,
		/// so "1 &lt;&lt; 65" gives 2.
		/// </summary>
		private long AnalyseBitwiseShift(string _sStr, ref int _iIndex, bool _bGetToken = false)
		{
			long	A	= AnalyseAddAndSub(_sStr, ref _iIndex, _bGetToken);
			
			do
			{
				switch (mCurrentToken)
				{
					case Token.LeftShift:
					{
						A	<<= (int)AnalyseAddAndSub(_sStr, ref _iIndex, true);
						break;
					}
					case Token.RightShift:
					{
						A	>>= (int)AnalyseAddAndSub(_sStr, ref _iIndex, true);
						break;
					}
					default:
					{
						return A;
					}
				}
			}
			while (true);
		}
		
		private long AnalyseAddAndSub(string _sStr, ref int _iIndex, bool _bGetToken = false)
		{
			long	A	= AnalyseMulAndDiv(_sStr, ref _iIndex, _bGetToken);
			
			do
			{
				switch (mCurrentToken)
				{
					case Token.Plus:
					{
						A	+= AnalyseMulAndDiv(_sStr, ref _iIndex, true);
						break;
					}
					case Token.Minus:
					{
						A	-= AnalyseMulAndDiv(_sStr, ref _iIndex, true);
						break;
					}
					default:
					{
						return A;
					}
				}
			}
			while (true);
		}
		
		/// <summary>
		/// Long division truncates toward zero, so "7 / 2" is 3 and "-7 / 2" is -3. Dividing by
		/// zero throws, and ParseExpression turns that into an error string.
		/// </summary>
		private long AnalyseMulAndDiv(string _sStr, ref int _iIndex, bool _bGetToken = false)
		{
			long	A	= AnalysePrimary(_sStr, ref _iIndex, _bGetToken);
			
			do
			{
				switch (mCurrentToken)
				{
					case Token.Multiplication:
					{
						A	*= AnalysePrimary(_sStr, ref _iIndex, true);
						break;
					}
					case Token.Division:
					{
						A	/= AnalysePrimary(_sStr, ref _iIndex, true);
						break;
					}
					default:
					{
						return A;
					}
				}
			}
			while (true);
		}
		
		/// <summary>
		/// Reads a new token first only when asked. Every case ends with the lookahead on the token
		/// after the term, which the binary levels rely on. Unary -, ~ and ! apply to the next
		/// primary only, so "-2*3" is (-2)*3.
		/// </summary>
		private long AnalysePrimary(string _sStr, ref int _iIndex, bool _bGetToken = false)
		{
			if (_bGetToken)
				_iIndex	= ReadToken(_sStr, _iIndex);
		
			switch (mCurrentToken)
			{
				case Token.Number:
				{
					long	iVal	= miNumber;
					
					_iIndex	= ReadToken(_sStr, _iIndex);
					
					return iVal;
				}
				case Token.Name:
				{
					uint var;
					
					var	= mSource.GetVarIdByName(mCPU, msName);
					// Reads past the name, as for a number, so "a + 1" goes on with the '+'.
					_iIndex	= ReadToken(_sStr, _iIndex);
					// An id of 0 is treated as undefined and becomes an error; a value that
					// long.Parse cannot read also throws.
					if (var != 0)
						return long.Parse(mSource.GetVarValue(var));

					throw new Exception("Undefined variable " + msName);
				}
				case Token.LogicalNegate:
				{
					return (AnalysePrimary(_sStr, ref _iIndex, true) != 0) ? 0 : 1;
				}
				case Token.Negation:
				{
					return ~AnalysePrimary(_sStr, ref _iIndex, true);
				}
				case Token.Minus:
				{
					return -AnalysePrimary(_sStr, ref _iIndex, true);
				}
				case Token.StartParenthese:
				{
					// Passes true so the token after '(' is read; "()" therefore fails in
					// AnalysePrimary on ')'.
					long	Result = AnalyseLogicalOr( _sStr, ref _iIndex, true);
					
					if (mCurrentToken != Token.EndParenthese)
						throw new Exception("Invalid expression.");
				
					_iIndex	= ReadToken(_sStr, _iIndex);
					
					return Result;
				}
			}
				
			throw new Exception("Invalid expression.");
		}
		
		/// <summary>
		/// Skips white space, classifies the token found there and returns the index just past it.
		/// At the end of the string it sets Token.End and returns the index unchanged. Any
		/// character not matched below also gives Token.End, so parsing stops at it.
		/// </summary>
		private int ReadToken(string _sStr, int _iIndex)
		{
			_iIndex	= StringUtil.SkipSpace(_sStr, _iIndex);
			
			if (_iIndex >= _sStr.Length)
			{
				mCurrentToken	= Token.End;
			
				return _iIndex;
			}
			
			switch (_sStr[_iIndex])
			{
				case '+': mCurrentToken = Token.Plus; break;
				case '-': mCurrentToken = Token.Minus; break;
				case '/': mCurrentToken = Token.Division; break;
				case '*': mCurrentToken = Token.Multiplication; break;

				case '(': mCurrentToken = Token.StartParenthese; break;
				case ')': mCurrentToken = Token.EndParenthese; break;
			
				case '&':
				{
					// Checks that the next character is in range before peeking. For "&&" the
					// index moves onto the second '&', so the final +1 steps past both.
					if (_iIndex + 1 < _sStr.Length && _sStr[_iIndex+1] == '&')
					{
						_iIndex++;
						
						mCurrentToken = Token.LogicalAnd; 
					}
					else
						mCurrentToken = Token.And; 
					break;
				}
				
				case '!':
				{
					if (_iIndex + 1 < _sStr.Length && _sStr[_iIndex+1] == '=')
					{
						_iIndex++;
						
						mCurrentToken = Token.NotEqual; 
					}
					else
						mCurrentToken = Token.LogicalNegate; 
					break;
				}

				case '<':
				{
					if (_iIndex + 1 < _sStr.Length && _sStr[_iIndex+1] == '=')
					{
						_iIndex++;
						
						mCurrentToken = Token.GreaterEqual; 
					}
					else if (_iIndex + 1 < _sStr.Length && _sStr[_iIndex+1] == '<')
					{
						_iIndex++;
						
						mCurrentToken = Token.LeftShift; 
					}
					else
						mCurrentToken = Token.Greater; 
					break;
				}
			
				case '>':
				{
					if (_iIndex + 1 < _sStr.Length && _sStr[_iIndex+1] == '=')
					{
						_iIndex++;
						
						mCurrentToken = Token.LesserEqual; 
					}
					else if (_iIndex + 1 < _sStr.Length && _sStr[_iIndex+1] == '>')
					{
						_iIndex++;
						
						mCurrentToken = Token.RightShift; 
					}
					else
						mCurrentToken = Token.Lesser; 
					break;
				}
				
				case '^': mCurrentToken = Token.Xor; break;
				
				case '|':
				{
					if (_iIndex + 1 < _sStr.Length && _sStr[_iIndex+1] == '|')
					{
						_iIndex++;
						
						mCurrentToken = Token.LogicalOr; 
					}
					else
						mCurrentToken = Token.Or; 
					break;
				}

				
				case '~': mCurrentToken = Token.Negation; break;
				
				default:
				{
					// '=' has no case of its own: only "==" makes a token, and a single '=' falls
					// through to Token.End.
					if (_iIndex + 1 < _sStr.Length && _sStr[_iIndex] == '=' && _sStr[_iIndex + 1] == '=')
					{
						_iIndex++;
						
						mCurrentToken = Token.Equal;
					}
					else if (char.IsDigit(_sStr[_iIndex]))
					{
						// The helpers return the index after the last character; subtracting 1
						// lets the common +1 at the end land just past the number or name.
						_iIndex 		= StringUtil.GetInteger(_sStr, _iIndex, out miNumber) - 1;
						mCurrentToken	= Token.Number;
					}
					else if (char.IsLetter(_sStr[_iIndex]) || _sStr[_iIndex] == '_')
					{
						_iIndex 		= StringUtil.GetWord(_sStr, _iIndex, out msName) - 1;
						mCurrentToken	= Token.Name;
					}
					else
						mCurrentToken		= Token.End;
					break;
				}
			}
			
			return _iIndex + 1;
		}
	
		/// <summary>
		/// Helpers that scan a string by index. Most of them return the index where scanning
		/// stopped, which is the string length when they run off the end.
		/// </summary>
		private class StringUtil
		{
			public static int SkipSpace(string _sStr, int _iStartIndex)
			{
				while (_iStartIndex < _sStr.Length && char.IsWhiteSpace(_sStr[_iStartIndex]))
					_iStartIndex++;
				
				return _iStartIndex;
			}
			
			
			/// <summary>
			/// Stops at '\n', so the next line is not skipped, but passes over '\r' and other white
			/// space.
			/// </summary>
			public static int SkipSpaceToEndOfLine(string _sStr, int _iStartIndex)
			{
				while (_iStartIndex < _sStr.Length && char.IsWhiteSpace(_sStr[_iStartIndex]) && _sStr[_iStartIndex] != '\n')
					_iStartIndex++;
				
				return _iStartIndex;
			}


			/// <summary>
			/// Returns the string length when the character does not occur.
			/// </summary>
			public static int SkipTo(string _sStr, int _iStartIndex, char _cChar)	
			{
				while (_iStartIndex < _sStr.Length && _sStr[_iStartIndex] != _cChar )
					_iStartIndex++;
					
				return _iStartIndex;
			}


			public static bool IsValidWordChar(char _cChar)
			{
				return (char.IsLetterOrDigit(_cChar) || _cChar == '_');
			}

			
			/// <summary>
			/// Bases up to 10 accept only the digits below the base. Above 10, any decimal digit is
			/// accepted plus letters counted from 'A' in either case, so base 16 accepts 0-9, a-f
			/// and A-F.
			/// </summary>
			public static bool IsValidDigitChar(char _cChar, int _iBase = 10)
			{
				if (_iBase <= 10)
				{
					if (!char.IsDigit(_cChar))
						return false;
						
					if (_cChar - '0' >= _iBase)
						return false;
						
					return true;
				}
				else
				{
					if (char.IsDigit(_cChar))
						return true;
					
					int	c	= char.ToUpper(_cChar) - 'A';
					
					return (c >= 0 && c < _iBase - 10);
				}
			}


			/// <summary>
			/// A leading "0x" selects base 16 and any other leading '0' selects base 8, so "0x1F"
			/// is 31 and "017" is 15; only a lowercase x is recognised. An empty digit run, as for
			/// "0" alone, gives 0, as does any conversion that throws.
			/// </summary>
			public static int GetInteger(string _sStr, int _iStartIndex, out long _iValue)
			{
				StringBuilder sb	= new StringBuilder(128);
				int	b				= 10;
			
				_iStartIndex 	= SkipSpace(_sStr, _iStartIndex);
				
				if (_iStartIndex + 1 < _sStr.Length && _sStr[_iStartIndex] == '0' && _sStr[_iStartIndex+1] == 'x')
				{
					_iStartIndex	+= 2;
					b				= 16;
				}
				else if (_sStr[_iStartIndex] == '0')
				{
					_iStartIndex	++;
					b				= 8;
				}
				
				while (_iStartIndex < _sStr.Length && IsValidDigitChar(_sStr[_iStartIndex], b))
				{
					sb.Append(_sStr[_iStartIndex]);
					_iStartIndex++;
				}
				
				try
				{
					_iValue	= Convert.ToInt64(sb.ToString(), b);
				}
				catch (System.Exception)
				{
					_iValue	= 0;
				}			
				return _iStartIndex;
			}


			/// <summary>
			/// Collects letters, digits and underscores; the out value is null, not empty, when
			/// none are found.
			/// </summary>
			public static int GetWord(string _sStr, int _iStartIndex, out string _sCommand)
			{
				StringBuilder	sb = new StringBuilder(128);
				
				_iStartIndex = SkipSpace(_sStr, _iStartIndex);
				
				while (_iStartIndex < _sStr.Length && IsValidWordChar(_sStr[_iStartIndex]))
				{
					sb.Append(_sStr[_iStartIndex]);
					_iStartIndex++;
				}
				
				if (sb.Length == 0)
					_sCommand	= null;
				else
					_sCommand	= sb.ToString();

				return _iStartIndex;
			}


			/// <summary>
			/// Returns the text up to the first occurrence of _sEnd and the index past that
			/// terminator. When there is no terminator, it returns the rest of the string and the
			/// string length.
			/// </summary>
			public static int GetCharTo(string _sStr, int _iStartIndex, string _sEnd, out string _sString)
			{
				int	iEnd;
			
				if (_iStartIndex >= _sStr.Length)
				{
					_sString	= "";
					return _iStartIndex;
				}
					
				iEnd	= _sStr.IndexOf(_sEnd, _iStartIndex);
				
				if (iEnd == -1)
				{
					_sString	= _sStr.Substring(_iStartIndex);
					return _sStr.Length;
				}
				else
				{
					_sString 	= _sStr.Substring(_iStartIndex, iEnd - _iStartIndex);
					return iEnd + _sEnd.Length;
				}
			}


			/// <summary>
			/// Reads a double-quoted string with backslash escapes. Without an opening quote it
			/// returns an empty string and the index after the white space. An unterminated string
			/// runs to the end.
			/// </summary>
			public static int GetString(string _sStr, int _iStartIndex, out string _sString)
			{
				StringBuilder	sb = new StringBuilder(128);
				
				_iStartIndex = SkipSpace(_sStr, _iStartIndex);
				
				if (_iStartIndex >= _sStr.Length || _sStr[_iStartIndex] != '"')
				{
					_sString	= "";
					return _iStartIndex;
				}
				
				_iStartIndex++;
				
				while (_iStartIndex < _sStr.Length && _sStr[_iStartIndex] != '"')
				{
					// A backslash as the last character is copied as it stands, since the escape
					// check needs a following character.
					if (_iStartIndex + 1 < _sStr.Length && _sStr[_iStartIndex] == '\\')
					{
						_iStartIndex++;
						
						switch (_sStr[_iStartIndex])
						{
							case '"' :
							{
								sb.Append('"');
								break;
							}
							case 'n' :
							{
								sb.Append('\n');
								break;
							}
							case 'r' :
							{
								sb.Append('\r');
								break;
							}
							case 't' :
							{
								sb.Append('\t');
								break;
							}
							case '\\':
							{
								sb.Append('\\');
								break;
							}
							// Unknown escapes, and \s, keep the backslash, so "\q" stays as two
							// characters.
							case 's' :
							default :
							{
								sb.Append('\\');
								sb.Append(_sStr[_iStartIndex]);
								break;
							}
						}

					}
					else
						sb.Append(_sStr[_iStartIndex]);
					
					_iStartIndex++;
				}
				
				if (_iStartIndex < _sStr.Length && _sStr[_iStartIndex] == '"')
					_iStartIndex++;
				
				_sString	= sb.ToString();
				
				return _iStartIndex;
			}
			
			
			/// <summary>
			/// Returns the difference of the first mismatched characters, 0 when _sSubString
			/// matches in full at _iIndex, and -0x10000 when _sStr ends first.
			/// </summary>
			public static int CompareSubString(string _sStr, int _iIndex, string _sSubString)
			{
				int	iIndex	= 0;
				int	cr		= 0;
				
				while (_iIndex < _sStr.Length && iIndex < _sSubString.Length)
				{
					cr	= _sStr[_iIndex] - _sSubString[iIndex];
					
					if (cr != 0)
						return cr;
				
					_iIndex++;
					iIndex++;
				}
				
				if (iIndex < _sSubString.Length)
					return -0x10000;
					
				return cr;
			}

		};
	}
}
