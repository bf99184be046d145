/*
 * Splits an expression string into typed tokens and provides a cursor with recursive-descent
 * helpers that parse literals, arrays and identifiers from it. Setting Text tokenizes the whole
 * string at once, appends an EOF token and resets the cursor to 0. The Parse methods then read
 * Current and advance with MoveNext, each leaving the cursor on the first token after what it
 * consumed. Every token keeps its leading whitespace in Part, so summing Part lengths maps a token
 * index back to a character offset for the syntax exceptions that CreateException builds. Only the
 * source text and the cursor are serialized; the token array is rebuilt after deserialization.
 */
namespace DataObjects.NET.Offline.Helpers
{
	[System.Serializable]
	public class TokenCollection : System.Collections.ICollection, System.Collections.IEnumerable, System.Runtime.Serialization.IDeserializationCallback
	{
		/// <summary>
		/// Includes the trailing EOF token, so empty or whitespace-only text gives a count of 1.
		/// </summary>
		public int Count
		{
			get
			{
				return this.tokens.Length;
			}
		}
		private string text;
		/// <summary>
		/// Not serialized; OnDeserialization rebuilds the array from text.
		/// </summary>
		[System.NonSerialized]
		private Token[] tokens;
		private int currentIndex;
		public Token this[int tokenIndex]
		{
			get
			{
				return this.tokens[tokenIndex];
			}
		}
		public int CurrentIndex
		{
			get
			{
				return this.currentIndex;
			}
			set
			{
				// The valid range includes the EOF token, so the last valid index is Count - 1 and
				// moving past it throws here.
				if (value >= this.tokens.Length || value < 0)
				{
					throw new System.ArgumentOutOfRangeException("value", value, "Index is out of bound");
				}
				this.currentIndex = value;
			}
		}
		public Token Current
		{
			get
			{
				return this.tokens[this.currentIndex];
			}
		}
		public int CurrentPosition
		{
			get
			{
				return this.GetTokenStartPosition(this.currentIndex);
			}
		}
		/// <summary>
		/// Returns the offset where the token's Part begins, which includes its leading whitespace.
		/// For "a  b", token 1 starts at offset 1, the first space, not at offset 3 where b is.
		/// </summary>
		public int GetTokenStartPosition(int tokenIndex)
		{
			int position = 0;
			for (int i = 0; i < tokenIndex; i++)
			{
				position += this.tokens[i].Part.Length;
			}
			return position;
		}
		/// <summary>
		/// The setter throws before assigning, so the cursor stays on EOF and the syntax exception
		/// points there.
		/// </summary>
		public void MoveNext()
		{
			try
			{
				this.CurrentIndex++;
			}
			catch (System.ArgumentOutOfRangeException)
			{
				throw this.CreateException("unexpected end of expresssion");
			}
		}
		public void MovePrev()
		{
			// At index 0 the setter's ArgumentOutOfRangeException propagates unchanged.
			this.CurrentIndex--;
		}
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				// Each pass skips whitespace from partStart, then classifies the token by its
				// first character. Part runs from partStart, so whitespace is attached to the
				// following token, and trailing whitespace produces no token.
				string text = value;
				int i = 0;
				int tokenStart;
				int partStart;
				int length = text.Length;
				System.Collections.ArrayList tokenList = new System.Collections.ArrayList();
				while (i < text.Length)
				{
					partStart = i;
					while (i < length && char.IsWhiteSpace(text, i))
					{
						i++;
					}
					if (i >= length)
					{
						break;
					}
					// Single-quoted identifier, kept with its quotes; a doubled '' does not end
					// it, so 'it''s' is one token. An unclosed quote throws with the position at
					// the end of the text.
					if (text[i] == '\'')
					{
						tokenStart = i;
						while (true)
						{
							if (++i >= length)
							{
								throw new DataObjects.NET.Exceptions.IncorrectExpressionSyntaxException("' expected", text, i);
							}
							if (text[i] == '\'')
							{
								i++;
								if (i >= length || text[i] != '\'')
								{
									break;
								}
							}
						}
						tokenList.Add(new Token(TokenType.QuotedIdentifier, text.Substring(tokenStart, i - tokenStart), text.Substring(partStart, i - partStart)));
					}
					else
					{
						// Double-quoted string, using the same rule with doubled "" as an escape.
						if (text[i] == '"')
						{
							tokenStart = i;
							while (true)
							{
								if (++i >= length)
								{
									throw new DataObjects.NET.Exceptions.IncorrectExpressionSyntaxException("\" expected", text, i);
								}
								if (text[i] == '"')
								{
									i++;
									if (i >= length || text[i] != '"')
									{
										break;
									}
								}
							}
							tokenList.Add(new Token(TokenType.String, text.Substring(tokenStart, i - tokenStart), text.Substring(partStart, i - partStart)));
						}
						else
						{
							// An identifier starts with a letter or underscore and continues with
							// letters, digits or underscores.
							if (char.IsLetter(text, i) || text[i] == '_')
							{
								tokenStart = i;
								while (i < length && (char.IsLetterOrDigit(text, i) || text[i] == '_'))
								{
									i++;
								}
								tokenList.Add(new Token(TokenType.Identifier, text.Substring(tokenStart, i - tokenStart), text.Substring(partStart, i - partStart)));
							}
							else
							{
								// A sign belongs to a number only when a digit follows
								// immediately, so -5 is one Number token but - 5 is a Char
								// followed by a Number. Only digits follow, so 1.5 yields Number,
								// Char, Number.
								if (char.IsDigit(text, i) || ((text[i] == '+' || text[i] == '-') && i + 1 < length && char.IsDigit(text, i + 1)))
								{
									tokenStart = i;
									i++;
									while (i < length && char.IsDigit(text, i))
									{
										i++;
									}
									tokenList.Add(new Token(TokenType.Number, text.Substring(tokenStart, i - tokenStart), text.Substring(partStart, i - partStart)));
								}
								else
								{
									// Any other character becomes a one-character Char token.
									tokenStart = i;
									i++;
									tokenList.Add(new Token(TokenType.Char, text.Substring(tokenStart, i - tokenStart), text.Substring(partStart, i - partStart)));
								}
							}
						}
					}
				}
				// The EOF token's text " " is what CreateException renders as EOF.
				tokenList.Add(new Token(TokenType.EOF, " ", " "));
				this.tokens = (Token[])tokenList.ToArray(typeof(Token));
				this.text = text;
				this.currentIndex = 0;
			}
		}
		/// <summary>
		/// Parses {a, b, ...} into object[], and {} gives an empty array. The first-item check
		/// rejects {,1}, and after a comma ParseObject rejects {1,} because } is not an object. The
		/// final MoveNext leaves the cursor after }.
		/// </summary>
		public object[] ParseArray()
		{
			if (this.Current.Text != "{")
			{
				throw this.CreateException(new string[]
				{
					"{"
				});
			}
			this.MoveNext();
			System.Collections.ArrayList items = new System.Collections.ArrayList();
			bool isFirst = true;
			while (true)
			{
				if (this.Current.Text == ",")
				{
					if (isFirst)
					{
						throw this.CreateException(new string[]
						{
							"<object>",
							"}"
						});
					}
					this.MoveNext();
				}
				else
				{
					if (this.Current.Text == "}")
					{
						break;
					}
					if (!isFirst)
					{
						throw this.CreateException(new string[]
						{
							",",
							"}"
						});
					}
				}
				object value = this.ParseObject();
				items.Add(value);
				isFirst = false;
			}
			this.MoveNext();
			return items.ToArray();
		}
		/// <summary>
		/// Dispatches on token type: identifiers are accepted only as booleans, numbers are read as
		/// Int32, and a { Char starts a nested array.
		/// </summary>
		public object ParseObject()
		{
			switch (this.Current.Type)
			{
			case TokenType.String:
				return this.ParseString();
			case TokenType.Number:
				return this.ParseInt32();
			case TokenType.Identifier:
				return this.ParseBoolean();
			case TokenType.Char:
				if (this.Current.Text == "{")
				{
					return this.ParseArray();
				}
				throw this.CreateException(new string[]
				{
					"<object>"
				});
			default:
				throw this.CreateException(new string[]
				{
					"<object>"
				});
			}
		}
		public string ParseString()
		{
			if (this.Current.Type != TokenType.String)
			{
				throw this.CreateException(new string[]
				{
					"<string>"
				});
			}
			string result = TokenCollection.UnquoteString(this.Current.CaseSensitiveText);
			this.MoveNext();
			// A following token whose Part begins with a letter or digit touches the closing quote
			// with no whitespace, as in "ab"c, and is rejected. The error points at that following
			// token.
			if (this.Current.Type != TokenType.EOF && char.IsLetterOrDigit(this.Current.Part[0]))
			{
				throw this.CreateException("unexpected symbol at the end of string constant");
			}
			return result;
		}
		public bool ParseBoolean()
		{
			if (this.Current.Type != TokenType.Identifier || (this.Current.Text != "true" && this.Current.Text != "false"))
			{
				throw this.CreateException(new string[]
				{
					"true",
					"false"
				});
			}
			bool result = bool.Parse(this.Current.Text);
			this.MoveNext();
			return result;
		}
		public int ParseInt32()
		{
			if (this.Current.Type != TokenType.Number)
			{
				throw this.CreateException(new string[]
				{
					"<integer>"
				});
			}
			// int.Parse throws OverflowException for values outside the Int32 range, such as
			// 3000000000.
			int result = int.Parse(this.Current.CaseSensitiveText);
			this.MoveNext();
			// Rejects text like 12abc, where an identifier directly follows the digits; MovePrev
			// moves the error position back onto the number.
			if (this.Current.Type != TokenType.EOF && char.IsLetterOrDigit(this.Current.Part[0]))
			{
				this.MovePrev();
				throw this.CreateException(new string[]
				{
					"<integer>"
				});
			}
			return result;
		}
		public long ParseInt64()
		{
			if (this.Current.Type != TokenType.Number)
			{
				throw this.CreateException(new string[]
				{
					"<integer>"
				});
			}
			long result = long.Parse(this.Current.CaseSensitiveText);
			this.MoveNext();
			if (this.Current.Type != TokenType.EOF && char.IsLetterOrDigit(this.Current.Part[0]))
			{
				this.MovePrev();
				throw this.CreateException(new string[]
				{
					"<integer>"
				});
			}
			return result;
		}
		public string ParseIdentifier()
		{
			if (this.Current.Type != TokenType.Identifier && this.Current.Type != TokenType.QuotedIdentifier)
			{
				throw this.CreateException(new string[]
				{
					"<identifier>"
				});
			}
			string text;
			if (this.Current.Type == TokenType.QuotedIdentifier)
			{
				text = TokenCollection.UnquoteIdentifier(this.Current.CaseSensitiveText);
			}
			else
			{
				text = this.Current.CaseSensitiveText;
			}
			// Only a quoted identifier can unquote to empty, as with ''.
			if (text.Length == 0)
			{
				throw this.CreateException("empty quoted identifiers aren't allowed");
			}
			this.MoveNext();
			return text;
		}
		/// <summary>
		/// Reads identifiers joined by dots, so a.'b c'.d gives a.b c.d.
		/// </summary>
		public string ParseDottedIdentifier()
		{
			if (this.Current.Type != TokenType.Identifier && this.Current.Type != TokenType.QuotedIdentifier)
			{
				throw this.CreateException(new string[]
				{
					"<identifier>"
				});
			}
			string text;
			string result = "";
			if (this.Current.Type == TokenType.QuotedIdentifier)
			{
				text = TokenCollection.UnquoteIdentifier(this.Current.CaseSensitiveText);
			}
			else
			{
				text = this.Current.CaseSensitiveText;
			}
			if (text.Length == 0)
			{
				throw this.CreateException("empty quoted identifiers aren't allowed");
			}
			result = text;
			this.MoveNext();
			while (true)
			{
				// The dot's Part must be exactly ".", so whitespace before the dot ends the name;
				// in "a .b" only a is consumed.
				if (this.Current.Type != TokenType.Char || !(this.Current.Part == "."))
				{
					break;
				}
				this.MoveNext();
				if (this.Current.Type != TokenType.Identifier && this.Current.Type != TokenType.QuotedIdentifier)
				{
					throw this.CreateException(new string[]
					{
						"<identifier>"
					});
				}
				// Part equals the text only when there is no whitespace after the dot, so "a. b"
				// throws.
				if (this.Current.Part != this.Current.CaseSensitiveText)
				{
					throw this.CreateException(new string[]
					{
						"<identifier>"
					});
				}
				if (this.Current.Type == TokenType.QuotedIdentifier)
				{
					text = TokenCollection.UnquoteIdentifier(this.Current.CaseSensitiveText);
				}
				else
				{
					text = this.Current.CaseSensitiveText;
				}
				if (text.Length == 0)
				{
					throw this.CreateException("empty quoted identifiers aren't allowed");
				}
				result = result + "." + text;
				this.MoveNext();
			}
			return result;
		}
		/// <summary>
		/// Returns the name unchanged when it starts with a letter or underscore and continues with
		/// letters, digits or underscores. Otherwise it wraps the name in single quotes and doubles
		/// inner ones, so it's becomes 'it''s' and 1a becomes '1a'.
		/// </summary>
		public static string QuoteIdentifier(string identifier)
		{
			if (identifier == null)
			{
				throw new System.ArgumentNullException("identifier");
			}
			if (identifier.Length == 0)
			{
				throw new System.ArgumentException("Identifier is an empty string.", "identifier");
			}
			int i = 0;
			int length = identifier.Length;
			while (i < length)
			{
				if ((i == 0) ? !char.IsLetter(identifier[i]) : !char.IsLetterOrDigit(identifier[i]))
				{
					if (identifier[i] != '_')
					{
						return "'" + identifier.Replace("'", "''") + "'";
					}
				}
				i++;
			}
			return identifier;
		}
		/// <summary>
		/// Strings shorter than 2 characters are returned as they are. A leading ' strips both ends
		/// and halves doubled quotes; any other first character only strips the first and last
		/// characters.
		/// </summary>
		public static string UnquoteIdentifier(string identifier)
		{
			int length = identifier.Length;
			if (length < 2)
			{
				return identifier;
			}
			if (identifier[0] == '\'')
			{
				return identifier.Substring(1, length - 2).Replace("''", "'");
			}
			return identifier.Substring(1, length - 2);
		}
		public static string QuoteString(string str)
		{
			return "\"" + str.Replace("\"", "\"\"") + "\"";
		}
		/// <summary>
		/// Only text starting with " is unquoted; anything else, including strings under 2
		/// characters, is returned unchanged.
		/// </summary>
		public static string UnquoteString(string str)
		{
			int length = str.Length;
			if (length < 2)
			{
				return str;
			}
			if (str[0] == '"')
			{
				return str.Substring(1, length - 2).Replace("\"\"", "\"");
			}
			return str;
		}
		public DataObjects.NET.Exceptions.IncorrectExpressionSyntaxException CreateException(string message, int tokenIndex)
		{
			return new DataObjects.NET.Exceptions.IncorrectExpressionSyntaxException(message, this.text, this.GetTokenStartPosition(tokenIndex));
		}
		public DataObjects.NET.Exceptions.IncorrectExpressionSyntaxException CreateException(string message)
		{
			return this.CreateException(message, this.CurrentIndex);
		}
		/// <summary>
		/// Joins the expected tokens with " \ " and drops the leading separator with Substring(3),
		/// so {",", "}"} yields ',' \ '}' expected. A " " entry is written as EOF. An empty array
		/// throws ArgumentException.
		/// </summary>
		public DataObjects.NET.Exceptions.IncorrectExpressionSyntaxException CreateException(string[] expectedTokens, int tokenIndex)
		{
			if (expectedTokens.Length == 0)
			{
				throw new System.ArgumentException("StopTokens is an empry array.", "stopTokens");
			}
			string expected = "";
			foreach (string token in expectedTokens)
			{
				if (token == " ")
				{
					expected += " \\ EOF";
				}
				else
				{
					expected = expected + " \\ '" + token + "'";
				}
			}
			return this.CreateException(expected.Substring(3) + " expected", tokenIndex);
		}
		public DataObjects.NET.Exceptions.IncorrectExpressionSyntaxException CreateException(string[] expectedTokens)
		{
			return this.CreateException(expectedTokens, this.CurrentIndex);
		}
		public void CopyTo(System.Array array, int index)
		{
			this.tokens.CopyTo(array, index);
		}
		public object SyncRoot
		{
			get
			{
				return this.tokens.SyncRoot;
			}
		}
		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}
		public System.Collections.IEnumerator GetEnumerator()
		{
			return this.tokens.GetEnumerator();
		}
		public TokenCollection(string text)
		{
			this.Text = text;
		}
		/// <summary>
		/// Rebuilds the token array from the serialized text; the Text setter also sets
		/// currentIndex back to 0.
		/// </summary>
		public void OnDeserialization(object sender)
		{
			this.Text = this.text;
		}
	}
}
