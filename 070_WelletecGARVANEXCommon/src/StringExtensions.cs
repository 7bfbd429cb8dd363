/*
 * Provides string extension methods for stream conversion, replacement, line splitting and
 * joining, removal of control characters, whitespace collapsing, quoting for SQL and shell text, a
 * read-only SQL check, version-gated script extraction, URL parameter parsing and wildcard
 * matching. Most methods stand alone, but several build on shared helpers. Empty, NoEmpty and Yes
 * rely on TrimUndue; FewerLines and FindHtmlHRefs rely on SplitIntoLines. IsCleanSelect chains
 * NormalizeWhiteSpaceQuickly, TrimUndue and ContainsSemicolonOutsideStrings, and LikeAs uses
 * SplitAndKeep and LikePart. The only shared state is the pair of static fields that BashEscape
 * reads.
 */
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using static Welletec.GARVANEX.Common.CommonData;

namespace Welletec.GARVANEX.Common
{
  public static partial class StringExtensions
  {

	/// <summary>
	/// Pairs a wildcard fragment with the position LikeAs found it at in the tested value; an index
	/// of -1 from IndexOf or LastIndexOf means the fragment is absent, which Found reports as
	/// false.
	/// </summary>
	public class LikePart
	{
	  public string part;
	  public int index;

	  public bool Found => index >= 0;

	  public LikePart(string part, int index)
	  {
		this.part = part;
		this.index = index;
	  }
	}

	public static Stream ToStream(this string value)
	{
	  return value.ToStream(Encoding.UTF8);
	}

	public static Stream ToStream(this string value, Encoding encoding)
	{
	  // A null value is treated as empty and gives an empty stream; the MemoryStream starts at
	  // position 0, so it can be read at once.
	  return new MemoryStream(encoding.GetBytes(value ?? ""));
	}

	public static bool EqualsIgnoreCase(this string a, string b)
	{
	  return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Lists each UTF-16 code unit as a decimal number separated by spaces, e.g. "AB" gives "65
	/// 66"; every number is added with a leading space and Substring(1) drops the first one.
	/// </summary>
	public static string StringCode(this string value)
	{
	  string ret = "";
	  foreach (char a in value.ToArray())
	  {
		ret = $"{ret} {(int)a}";
	  }
	  return ret.Substring(1);
	}

	/// <summary>
	/// Replaces each whole string in array order, so later entries see the output of earlier ones:
	/// on "ab" with ["a", "bb"] and "b", "ab" becomes "bb", then "b".
	/// </summary>
	public static string ReplaceAny(this string value, string[] replaceThis, string replaceTo)
	{
	  foreach (string a in replaceThis)
	  {
		value = value.Replace(a, replaceTo);
	  }
	  return value;
	}

	/// <summary>
	/// Treats replaceThis as a set of single characters, each replaced on its own:
	/// "a-b_c".ReplaceAny("-_", " ") gives "a b c".
	/// </summary>
	public static string ReplaceAny(this string value, string replaceThis, string replaceTo)
	{
	  foreach (char a in replaceThis.ToArray())
	  {
		value = value.Replace(a.ToString(), replaceTo);
	  }
	  return value;
	}

	public static string FixEncodingForBlazor(this string input)
	{
	  if (string.IsNullOrEmpty(input))
		return input;
	  // A repair is attempted only when the text holds U+FFFD or a control character other than
	  // LF, CR or tab; otherwise the input comes back untouched.
	  bool needsFixing = input.Any(c =>
		  c == '\uFFFD' ||
		  c > '\uFFFF' ||
		  char.IsControl(c) && c != '\n' && c != '\r' && c != '\t');

	  if (needsFixing)
	  {
		try
		{
		  // Re-encodes the text with one code page and reads the bytes back as UTF-8, accepting
		  // the result only if no U+FFFD appears. Three code pages are tried in a fixed order. Any
		  // exception, such as a code page the runtime can't provide, just moves on to the next
		  // attempt.
		  byte[] bytes = Encoding.GetEncoding(1251).GetBytes(input);
		  string result = Encoding.UTF8.GetString(bytes);
		  if (!result.Any(c => c == '\uFFFD'))
		  { return result; }
		}
		catch { }
		try
		{
		  byte[] bytes = Encoding.GetEncoding(866).GetBytes(input);
		  string possibleFixed = Encoding.UTF8.GetString(bytes);
		  if (!possibleFixed.Any(c => c == '\uFFFD'))
		  { return possibleFixed; }
		}
		catch { }
		try
		{
		  byte[] bytes = Encoding.GetEncoding(20866).GetBytes(input);
		  string possibleFixed = Encoding.UTF8.GetString(bytes);
		  if (!possibleFixed.Any(c => c == '\uFFFD'))
		  { return possibleFixed; }
		}
		catch { }

	  }
	  return input;
	}
	/// <summary>
	/// Joins the lines from SplitIntoLines with spaces and emits a row once it grows past
	/// maxLineLength, so rows may exceed the limit and keep a trailing space: with "ab", "cd" and
	/// limit 4, "ab " (3) grows to "ab cd " (6), which is emitted.
	/// </summary>
	public static string FewerLines(this string source, int maxLineLength = 250, int maxLines = 1)
	{
	  string row = "";
	  string result = "";
	  int lineCount = 0;
	  foreach (string a in source.SplitIntoLines())
	  {
		row += a + " ";
		if (row.Length > maxLineLength)
		{
		  result += (result.Length > 0 ? Environment.NewLine : "") + row;
		  row = "";
		  // A maxLines of 0 or less means no limit. When the limit is hit, row was just cleared,
		  // so the tail append below adds nothing more.
		  if (maxLines > 0 && ++lineCount >= maxLines)
		  {
			break;
		  }
		}
	  }
	  if (row.Length > 0)
	  {
		result += (result.Length > 0 ? Environment.NewLine : "") + row;
	  }

	  return result;
	}

	/// <summary>
	/// Replaces each %NAME% token with the value of environment variable NAME and writes one
	/// console line per match. An undefined variable yields null, and string.Replace with a null
	/// replacement removes the token.
	/// </summary>
	public static string MaterializeEnvironment(this string source)
	{
	  Regex regex = new Regex(@"%[^%]+%");
	  var matches = regex.Matches(source);
	  foreach (Match match in matches)
	  {
		Console.WriteLine($"match {match.Value} position {match.Index} just value: {Environment.GetEnvironmentVariable(match.Value.Replace("%", ""))}");
		source = source.Replace(match.Value, Environment.GetEnvironmentVariable(match.Value.Replace("%", "")));
	  }
	  return source;
	}

	public static string UnicodeSeq(this string value)
	{
	  StringBuilder sequence = new StringBuilder();
	  foreach (char c in value)
	  {
		sequence.AppendFormat("\\u{0:X4}", (uint)c);
	  }
	  return sequence.ToString();
	}

	/// <summary>
	/// Percent-encodes every byte, letters and digits included: "a" gives "%61" and "é" gives
	/// "%C3%A9".
	/// </summary>
	public static string UriEscape(this string value)
	{
	  StringBuilder sb = new StringBuilder();
	  foreach (byte b in Encoding.UTF8.GetBytes(value))
	  {
		// Each UTF-8 byte is written as two hex digits.
		sb.Append(string.Format("%{0:X2}", b));
	  }

	  return sb.ToString();
	}

	public static string[] SplitIntoLines(this string value, StringSplitOptions? options = null)
	{
	  if (string.IsNullOrEmpty(value))
		return Array.Empty<string>();
	  // CRLF must become LF before lone CRs are converted; the other order would turn each CRLF
	  // into two breaks.
	  var unifiedValue = value
		.Replace("\r\n", "\n") // to \n
		.Replace("\r", "\n"); // to \n
	  // Only runs of the plain space U+0020 collapse; tabs stay as they are.
	  unifiedValue = Regex.Replace(unifiedValue, @"[ ]{2,}", " ");
	  // By default empty lines are dropped, so blank-line separators survive only if the caller
	  // passes StringSplitOptions.None.
	  return unifiedValue.Split(['\n'], options ?? StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// Groups lines into blocks separated by null or empty entries. Consecutive separators and
	/// leading or trailing ones never produce an empty block: ["a", "", "", "b"] gives [["a"],
	/// ["b"]].
	/// </summary>
	public static List<string[]> SplitLinesBlocks(this string[] value)
	{
	  List<string[]> result = new List<string[]>();
	  List<string> buf = new List<string>();

	  foreach (var item in value)
	  {
		if (string.IsNullOrEmpty(item))
		{
		  if (buf.Count > 0)
		  {
			result.Add(buf.ToArray());
			buf.Clear();
		  }
		}
		else
		  buf.Add(item);
	  }
	  if (buf.Count > 0)
	  {
		result.Add(buf.ToArray());
	  }
	  return result;
	}

	public static bool Yes(this string value)
	{
	  if (string.IsNullOrEmpty(value))
		return false;

	  string[] yesVariants = ["да", "yes", "true", "ага"];
	  // Case is folded with the current culture and control characters are stripped first, so "
	  // TRUE\n" matches one of the four fixed variants.
	  value = (value ?? string.Empty).TrimUndue().ToLower();
	  return yesVariants.Contains(value);
	}



	public static string NoEmpty(this string value, string emptyValue)
	{
	  // Returns emptyValue when value is null or Empty, i.e. only control characters and spaces;
	  // otherwise it returns the original, untrimmed value.
	  return (value ?? "").Empty() ? emptyValue : (value ?? "");
	}

	public static string Centered(this string value, int width) // https://stackoverflow.com/questions/775}}3950/center-text-in-console-app
	{
	  int totalLength = value.Length;

	  if (totalLength >= width)
		return value;

	  // Any odd leftover space goes to the right: "ab" at width 5 gets 1 space on the left and 2
	  // on the right. Text as wide as width or wider comes back unchanged, not truncated.
	  int leftPadding = (width - totalLength) / 2;
	  int rightPadding = width - totalLength - leftPadding;

	  return new string(' ', leftPadding) + value + new string(' ', rightPadding);
	}


	public static bool IsJsonString(this string value)
	{
	  value = value.Trim();
	  // Only the outer characters are checked after trimming, so "{x}" passes; nothing is parsed.
	  return (value.StartsWith("{") && value.EndsWith("}")) || (value.StartsWith("[") && value.EndsWith("]"));
	}

	public static string UTF8String(this string value)
	{// https://stackoverflow.com/questions/123552/converting-a-string-to-utf-8-in-c-sharp
	  // Encodes with the platform default encoding and decodes those bytes as UTF-8; when the
	  // default is itself UTF-8, the text returns unchanged apart from characters it can't encode.
	  byte[] bytes = Encoding.Default.GetBytes(value);
	  string utf8String = Encoding.UTF8.GetString(bytes);
	  return utf8String;
	}

	public static async Task<string> ToUTF8(this string source, ILogger logger)
	{
	  if (source.Empty())
		return source;

	  // For every installed encoding, decodes the UTF-16 bytes of source with it and logs the
	  // result or the decoding failure through ConsoleInfo; source itself is returned unchanged.
	  foreach (EncodingInfo encInfo in Encoding.GetEncodings())
	  {
		Encoding enc = encInfo.GetEncoding();
		try
		{
		  byte[] utfBytes = Encoding.Unicode.GetBytes(source);
		  string decodedString = enc.GetString(utfBytes);
		  ConsoleInfo($"""Encoding: {enc.EncodingName}, Decoded Bytes: {decodedString}""", LogLevel.Information);
		}
		catch (DecoderFallbackException)
		{
		  ConsoleInfo($"""Encoding error: {enc.EncodingName}""", LogLevel.Information);
		}
		catch (Exception ex)
		{
		}
	  }

	  return source;
	}

	/// <summary>
	/// Drops NUL and every character below 32 except tab, LF and CR; everything from 32 up is kept.
	/// Null gives "".
	/// </summary>
	public static string Sanitize(this string input)
	{
	  if (string.IsNullOrEmpty(input))
		return string.Empty;

	  StringBuilder result = new StringBuilder(input.Length);

	  foreach (char c in input)
	  {
		if (c == '\0')
		  continue;
		if (c >= 32 || // Печатные символы
		  c == '\t' || // Tабуляция
		  c == '\n' || // Новая строка
		  c == '\r'    // Возврат каретки
		)
		  result.Append(c);
	  }

	  return result.ToString();
	}
	public static string Sanitize(this string input, string emptyName, bool strong = false)
	{
	  if (string.IsNullOrEmpty(input))
		return input;

	  StringBuilder result = new StringBuilder(input.Length);

	  foreach (char c in input)
	  {
		// Dropping each surrogate half removes every character outside the Basic Multilingual
		// Plane, such as emoji, entirely.
		if (c == '\0' || char.IsSurrogate(c))
		  continue;
		if ((char.IsControl(c) && c != '\t' && c != '\n' && c != '\r'))
		  continue;

		// Strong mode also drops U+FFFD and characters in the unassigned or private-use
		// categories.
		if (strong)
		{
		  if (c == '\uFFFD')
			continue; // Substituted characters

		  UnicodeCategory category = char.GetUnicodeCategory(c);
		  if (category == UnicodeCategory.OtherNotAssigned ||
			  category == UnicodeCategory.PrivateUse ||
			  category == UnicodeCategory.Surrogate)
			continue;
		}

		result.Append(c);
	  }
	  // The result is trimmed, and text with nothing visible left becomes emptyName. A null or
	  // empty input, though, is returned as is at the top, not as emptyName.
	  string r = result.ToString().Trim();
	  if (!string.IsNullOrWhiteSpace(r))
		return r;
	  else
		return emptyName;
	}

	public static bool IsBase64String(this string value)
	{
	  // The length must be a multiple of 4, and the text may contain only base64 alphabet
	  // characters followed by up to three '='; the empty string passes.
	  return value.Length % 4 == 0 && Regex.IsMatch(value, @"^[a-zA-Z0-9\+/]*={0,3}$", RegexOptions.None);
	}

	public static string SuspectEscape(this string value, string insteadOf = "_")
	{
	  // Replaces each listed character with insteadOf: "a'b;c" gives "a_b_c".
	  return value.
		Replace("'", insteadOf).
		Replace("\\", insteadOf).
		Replace("\"", insteadOf).
		Replace("/", insteadOf).
		Replace(";", insteadOf).
		Replace("`", insteadOf);
	}

	public static string SQLEscape(this string value)
	{
		// Doubles single quotes for use inside an SQL literal, O'Brien becoming O''Brien; no
		// enclosing quotes are added.
		return value.Replace("'", "''"); ;
	}

	/// <summary>
	/// Wraps plain runs in single quotes and emits each single quote as \' and each double quote as
	/// '\"', all side by side. For ab'c, the run "ab" gives 'ab', the quote gives \', and then 'c'
	/// follows, giving 'ab'\''c'. Empty input gives ''.
	/// </summary>
	public static string InSingleQuotes(this string value)
	{
	  string Suited = value;
	  string Result = "";
	  do
	  {
		int pos = Suited.IndexOfAny(['\'', '"']);
		if (pos >= 0)
		{
		  char fromChar = Suited[pos];
		  if (pos > 0)
		  {
			Result = $"""{Result}'{Suited.Substring(0, pos)}'""";
		  }
		  Result = fromChar == '\''
			? Result + '\\' + fromChar
			: Result + "'\\" + fromChar + '\'';
		  Suited = Suited.Length > pos
			? Suited.Substring(pos + 1)
			: "";
		}
		else if (Suited != "")
		{
		  Result = $"""{Result}'{Suited}'""";
		  Suited = "";
		}
	  }
	  while (Suited != "");
	  return Result == "" ? "''" : Result;
	}

	/// <summary>
	/// Accepts only text that, after whitespace collapsing, trimming, upper-casing and comment
	/// removal, starts with SELECT (or WITH and contains SELECT), has none of the listed keywords
	/// as whole words and has no semicolon outside quotes apart from a final one.
	/// </summary>
	public static bool IsCleanSelect(this string SQL)
	{
	  if (string.IsNullOrWhiteSpace(SQL))
		return false;
	  // Upper-casing first lets every keyword pattern below be written in capitals only.
	  SQL = SQL.NormalizeWhiteSpaceQuickly().TrimUndue().ToUpperInvariant();
	  SQL = Regex.Replace(SQL, @"--.*$", "", RegexOptions.Multiline);
	  SQL = Regex.Replace(SQL, @"/\*.*?\*/", "", RegexOptions.Singleline);
	  if (!SQL.StartsWith("SELECT") && !(SQL.StartsWith("WITH") && SQL.Contains("SELECT")))
		return false;
	  if (SQL.Contains("DELETE FROM")) // DELETE FROM CommonHistory WHERE Id = (SELECT Max(Id) FROM CommonHistory) RETURNING CHange, KeyValue; (* WITH z AS ( *)
		return false;
	  string[] dangerousKeywords = [
		@"\bDELETE\b", @"\bALTER\b", @"\bUPDATE\b", @"\bDROP\b",
	  @"\bTRUNCATE\b", @"\bINSERT\b", @"\bCREATE\b", @"\bCALL\b",
	  @"\bEXECUTE\b", @"\bMERGE\b", @"\bGRANT\b", @"\bREVOKE\b",
	  @"\bPERFORM\b", @"\bDO\b", @"\bVACUUM\b", @"\bREINDEX\b",
	  @"\bINTO\b", @"\bNEXTVAL\b", @"\bSETVAL\b", @"\bSET_CONFIG\b", @"\bLO_(IMPORT|EXPORT|UNLINK)\b", @"\bDBLINK_EXEC\b",
	  @"\bPG_(TERMINATE|CANCEL)_BACKEND\b", @"\bPG_RELOAD_CONF\b", @"\bPG_ADVISORY_\w*LOCK\w*\b"
	  ];
	  // Keywords are searched in the whole text, string literals included, so a SELECT whose
	  // literal holds 'update' is rejected.
	  foreach (var keyword in dangerousKeywords)
	  {
		if (Regex.IsMatch(SQL, keyword))
		  return false;
	  }
	  if (SQL.ContainsSemicolonOutsideStrings())
		return false; // Multiple commands
	  return true;
	}

	/// <summary>
	/// Ignores one trailing semicolon and hides doubled quotes behind a placeholder, so '' inside a
	/// literal doesn't flip the in-string state. It then toggles on each single quote and returns
	/// true at the first semicolon outside a literal: "SELECT ';'" gives false, "SELECT 1; SELECT
	/// 2" gives true.
	/// </summary>
	private static bool ContainsSemicolonOutsideStrings(this string sql)
	{
	  // Trick end-of-statement semicolon  
	  if (sql.EndsWith(";"))
		sql = sql.Substring(0, sql.Length - 1);
	  // Temporarily replace '' with a placeholder
	  sql = sql.Replace("''", "##ESCAPED_QUOTE##");
	  bool insideString = false;

	  for (int i = 0; i < sql.Length; i++)
	  {
		char c = sql[i];

		if (c == '\'' && !insideString)
		{
		  insideString = true;
		}
		else if (c == '\'' && insideString)
		{
		  // Check if this quote is the start of a placeholder
		  if (sql.AsSpan(i).StartsWith("##ESCAPED_QUOTE##"))
		  {
			i += "##ESCAPED_QUOTE##".Length - 1; // Skip the placeholder
		  }
		  else
		  {
			insideString = false;
		  }
		}
		else if (c == ';' && !insideString)
		{
		  return true;
		}
	  }
	  return false;
	}

	/// <summary>
	/// Collapses each whitespace run, as judged by char.IsWhiteSpace, into one space and drops
	/// leading whitespace; a trailing run becomes one space, so "  a \t b  " gives "a b ".
	/// </summary>
	public static string NormalizeWhiteSpace(this string input)
	{
	  if (string.IsNullOrEmpty(input))
		return string.Empty;

	  int currentLength = 0;
	  char[] newArray = new char[input.Length];
	  bool lastCharWasWhitespace = false;

	  foreach (char c in input.ToCharArray())
	  {
		if (char.IsWhiteSpace(c))
		{
		  if (!lastCharWasWhitespace)
		  {
			// Skipping the space while currentLength is 0 is what removes leading whitespace.
			if (currentLength > 0)
			  newArray[currentLength++] = ' ';
			lastCharWasWhitespace = true;
		  }
		}
		else
		{
		  lastCharWasWhitespace = false;
		  newArray[currentLength++] = c;
		}
	  }
	  return new string(newArray, 0, currentLength);
	}

	/// <summary>
	/// Compacts a copy in place. The output index pos never passes the read index i, so writes
	/// can't overwrite unread characters. Each whitespace run keeps its first character as is, not
	/// turned into a space, and leading and trailing runs survive: "a\t\n b" gives "a\tb".
	/// </summary>
	public static string NormalizeWhiteSpaceQuickly(this string input)
	{
	  int length = input.Length;
	  int pos = 0;
	  int i = 0;
	  char[] newArray = input.ToCharArray();
	  bool lastCharWasWhitespace = false;
	  for (; i < length; i++)
	  {
		char currentChar = newArray[i];

		switch (currentChar)
		{
		  case '\t':   // TAB (U+0009)
		  case '\n':   // Line Feed (U+000A)
		  case '\x0B': // Vertical Tab (U+000B)
		  case '\x0C': // Form Feed (U+000C)
		  case '\r':   // Carriage Return (U+000D)
		  case ' ':    // Space (U+0020)
		  case '\x85': // Next Line (U+0085)
		  case '\xA0': // Non-Breaking Space (U+00A0)
		  case '\u1680': // Ogham Space Mark (U+1680)
		  case '\u2000': // En Quad (U+2000)
		  case '\u2001': // Em Quad (U+2001)
		  case '\u2002': // En Space (U+2002)
		  case '\u2003': // Em Space (U+2003)
		  case '\u2004': // Three-Per-Em Space (U+2004)
		  case '\u2005': // Four-Per-Em Space (U+2005)
		  case '\u2006': // Six-Per-Em Space (U+2006)
		  case '\u2007': // Figure Space (U+2007)
		  case '\u2008': // Punctuation Space (U+2008)
		  case '\u2009': // Thin Space (U+2009)
		  case '\u200A': // Hair Space (U+200A)
		  case '\u2028': // Line Separator (U+2028)
		  case '\u2029': // Paragraph Separator (U+2029)
		  case '\u202F': // Narrow No-Break Space (U+202F)
		  case '\u205F': // Medium Mathematical Space (U+205F)
		  case '\u3000': // Ideographic Space (U+3000)
			if (!lastCharWasWhitespace)
			{
			  newArray[pos++] = currentChar;
			  lastCharWasWhitespace = true;
			}
			continue;
		  default:
			lastCharWasWhitespace = false;
			newArray[pos++] = currentChar;
			break;
		}
	  }
	  return new string(newArray, 0, pos);
	}

	/// <summary>
	/// Holds the double-quote character as a string; BashEscape compares entries of special against
	/// it.
	/// </summary>
	public static string doubleQuote = System.Convert.ToChar(34).ToString(); // "\"";
	/// <summary>
	/// Backslash must come first, or the backslashes added before later characters would be escaped
	/// again.
	/// </summary>
	public static string[] special = [@"\", "\"", "`", "$"];

	/// <summary>
	/// At level 1 each special character gets one backslash, so a"$b becomes a\"\$b. Above level 1,
	/// backslash and double quote get escapeLevel backslashes while ` and $ still get one; at level
	/// 2 a " becomes \\".
	/// </summary>
	public static string BashEscape(this string value, int escapeLevel = 1)
	{
	  string result = value;
	  foreach (string s in special)
	  {
		if (escapeLevel > 1)
		{
		  if (s == doubleQuote || s == @"\")
		  {
			result = result.Replace(s, StringExtensions.Repeat(@"\", escapeLevel) + s);
			continue;
		  }
		}
		result = result.Replace(s, @"\" + s);
	  }
	  return result;
	}

	/// <summary>
	/// Concatenates n copies and returns value itself when n is 1; n of 0 gives "", and a negative
	/// n makes Enumerable.Repeat throw.
	/// </summary>
	public static string Repeat(this string value, int n)
	{ // https://stackoverflow.com/questions/3432283/does-c-sharp-support-repeat-string-a-la-ruby
	  if (n == 1)
		return value;
	  return string.Concat(Enumerable.Repeat(value, n));
	}

	// https://stackoverflow.com/questions/1879395/how-do-i-generate-a-stream-from-a-string
	public static MemoryStream GetStream(this string value)
	{
	  // Same bytes as ToStream, but typed as MemoryStream; null gives an empty stream.
	  return new MemoryStream(Encoding.UTF8.GetBytes(value ?? ""));
	}

	public static string WithoutEndSlash(this string url)
	{
	  // Removes only one trailing slash: "a//" gives "a/".
	  if (url.EndsWith("/"))
		url = url.Substring(0, url.Length - 1);
	  return url;
	}

	public static string WithEndSlash(this string url)
	{
	  // Adds a slash only when none ends the text, so applying it twice changes nothing more.
	  if (!url.EndsWith("/"))
		return url + "/";
	  return url;
	}

	/// <summary>
	/// Содержит ли строка любую из подстрок в массиве
	/// </summary>
	public static bool ContainsAny(this string value, string[] arr)
	{
	  // Uses culture-aware, case-insensitive matching. An empty array gives false, and an empty
	  // string item matches any value.
	  foreach (var item in arr)
	  {
		if (value.Contains(item, StringComparison.CurrentCultureIgnoreCase))
		  return true;
	  }
	  return false;
	}

	/// <summary>
	/// Разбивает строку по любой из подстрок в массиве
	/// </summary>
	public static List<(string Part, bool Contains)> SplitContainsAny(this string value, string[] arr)
	{
	  List<(string Part, bool Contains)> parts = [];
	  string valueInitialized = value;
	  foreach (string item in arr)
	  {
		// Masks each case-insensitive match in a copy with '§' of equal length, so copy positions
		// line up with value; items apply in order, and later items can't match across text
		// already masked.
		valueInitialized = valueInitialized.Replace(item, new string('§', item.Length), StringComparison.InvariantCultureIgnoreCase);
	  }
	  if (valueInitialized.Contains("§"))
	  {
		string curBuf = "";
		bool contained = false;
		// Walks the mask and cuts the original text into runs flagged true inside masks: "abXYcd"
		// with ["xy"] gives ("ab", false), ("XY", true), ("cd", false). Adjacent matches merge
		// into one part, and a '§' already in value counts as matched.
		for (int j = 0; j < valueInitialized.Length; j++)
		{
		  if (valueInitialized[j] == '§')
		  {
			if (!contained)
			{ // Переключение начала
			  if (!string.IsNullOrEmpty(curBuf))
			  {
				parts.Add((curBuf, false));
				curBuf = "";
			  }
			  contained = true;
			}
		  }
		  else
		  {
			if (contained)
			{ // Переключение окончания
			  if (!string.IsNullOrEmpty(curBuf))
			  {
				parts.Add((curBuf, true));
				curBuf = "";
			  }
			  contained = false;
			}
		  }
		  curBuf += value[j];
		}
		if (!string.IsNullOrEmpty(curBuf))
		{
		  parts.Add((curBuf, contained));
		}
		return parts;
	  }
	  parts.Add((value, false));
	  return parts;
	}
	#region PG
	/// <summary>
	/// Describes one &gt;&gt;NUM ... &lt;&lt;NUM block: the row indexes of its two marker rows, its
	/// inclusive version bounds, and whether the requested version falls within them.
	/// </summary>
	public class VersionRange
	{
	  public int MinVersion { get; set; }
	  public int MaxVersion { get; set; }
	  public int StartIndex { get; set; }
	  public int EndIndex { get; set; }
	  public bool Suit { get; set; }
	}

	/// <summary>
	/// The first pass records blocks; the second keeps only rows strictly between the markers of
	/// blocks whose Suit is true, and every row outside a block is dropped. With no closed block,
	/// the script is returned unchanged.
	/// </summary>
	public static string GetPgVersionScript(this string script, int pgVersionMajor)
	{
	  string result = "";
	  List<VersionRange> ranges = [];
	  VersionRange? CurRange = null;
	  StringBuilder sb = new();
	  int rowIdx = 0;
	  foreach (string row in script.Split(["\r\n", "\n"], StringSplitOptions.None))
	  {
		if (row.Length > 0)
		{
		  var buf = row.TrimStart();
		  // A row such as ">>NUM [12-15]" opens a range with Min 12 and Max 15. A bound that fails
		  // to parse stays 0, and text without a '-' after its first character leaves both bounds
		  // at 0.
		  if (buf.StartsWith(">>NUM"))
		  {
			CurRange = new()
			{
			  StartIndex = rowIdx,
			  EndIndex = rowIdx
			};
			buf = buf[5..].Trim();
			if (buf.StartsWith("["))
			  buf = buf[1..];
			if (buf.EndsWith("]"))
			  buf = buf[0..^1];
			var delimPos = buf.IndexOf("-");
			if (delimPos > 0)
			{
			  if (int.TryParse(buf[0..delimPos], out int num))
				CurRange.MinVersion = num;
			  if (int.TryParse(buf[(delimPos + 1)..], out num))
				CurRange.MaxVersion = num;
			}
		  }
		  else if (buf.StartsWith("<<NUM") && (CurRange != null))
		  {
			// At version 14 the block above suits and its inner rows are kept; at 16 they are
			// dropped.
			CurRange.Suit = pgVersionMajor >= CurRange.MinVersion && pgVersionMajor <= CurRange.MaxVersion;
			CurRange.EndIndex = rowIdx;
			ranges.Add(CurRange);
		  }
		}
		rowIdx++;
	  }
	  if (ranges.Count > 0)
	  {
		rowIdx = 0;
		foreach (string row in script.Split(["\r\n", "\n"], StringSplitOptions.None))
		{
		  // Find returns the first range that covers the row; the strict comparisons below exclude
		  // the marker rows themselves.
		  CurRange = ranges.Find(rng => rowIdx >= rng.StartIndex && rowIdx <= rng.EndIndex);
		  if (CurRange != null)
		  {
			if (CurRange.Suit)
			{
			  if ((rowIdx > CurRange.StartIndex) && (rowIdx < CurRange.EndIndex))
			  {
				// Each kept row is followed by a line break.
				sb.AppendLine(row);
			  }
			}
		  }
		  rowIdx++;
		}
		result = sb.ToString();
	  }
	  else
		result = script;
	  return result;
	}
	#endregion PG

	#region UrlParams
	/// <summary>
	/// For each parameter, clears Value, finds "Name=" anywhere in value, takes the rest and cuts
	/// it at the first "&amp;Other" of any other known parameter. For "a=1&amp;b=2" with a and b, a
	/// gets "1" and b gets "2". Unknown names stay inside: "a=1&amp;c=3" with only a gives
	/// "1&amp;c=3".
	/// </summary>
	public static bool GetUrlParams(this string value, SomeParameters parameters)
	{
	  if (!value.Empty())
	  {
		foreach (SomeParameter p in parameters.Items)
		{
		  var param = p.Name;
		  p.Value = String.Empty;
		  int pos = value.IndexOf(param + "=");
		  if (pos >= 0)
		  {
			var v = value[(pos + (param + "=").Length)..];
			foreach (SomeParameter sp in parameters.Items.Where(p => p.Name != param))
			{
			  pos = v.IndexOf("&" + sp.Name);
			  if (pos >= 0)
			  {
				v = v[..pos];
			  }
			}
			p.Value = v;
		  }
		}
	  }
	  // The result depends on Found, as SomeParameter defines it, after every parameter has been
	  // processed.
	  return (parameters.Items.Where(p => p.Found).Count() > 0);
	}
	#endregion UrlParams

	public static (string, string) After(this string value, string after)
	{
	  // Splits at the first occurrence and drops the separator. When it is missing, the whole
	  // value comes first and "" second; Before does the reverse.
	  int klen = value.IndexOf(after);
	  if (klen >= 0)
	  {
		return (value[0..klen], value[(klen + after.Length)..]);
	  }
	  return (value, string.Empty);
	}

	/* @empty: IsNullOrEmpty and 'unprintable' simbols */
	public static bool Empty(this string value)
	{
	  // " \t\r\n " counts as empty, since TrimUndue removes tabs and line breaks as control
	  // characters.
	  if (string.IsNullOrEmpty(value))
		return true;
	  value = value.TrimUndue();
	  return string.IsNullOrEmpty(value);
	}

	/// <summary>
	/// Removes control characters everywhere, not only at the ends, so "a\tb" gives "ab", then
	/// trims spaces.
	/// </summary>
	public static string TrimUndue(this string value)
	{
	  string v = new(value
	  .Where(c => !char.IsControl(c))
	  .ToArray());
	  return v.Trim(' ').Trim('\n').Trim('\r').Trim('\n').Trim(' ');
	}

	public static bool EmptyGuid(this string value)
	{
	  if (string.IsNullOrEmpty(value))
		return true;
	  // Only the prefix is checked, so any text starting with "0000" or "{0000" counts as an empty
	  // GUID.
	  if (Empty(value) || value.StartsWith("{0000") || value.StartsWith("0000"))
		return true;
	  return false;
	}
	public static bool NoEmpty(this string value)
	{
	  return !Empty(value);
	}

	/// <summary>
	/// Lazily yields the text between delimiters plus each delimiter as its own one-character item,
	/// skipping empty stretches: "a**b" gives "a", "*", "*", "b".
	/// </summary>
	public static IEnumerable<string> SplitAndKeep(this string s, char[] delims)
	{
	  int start = 0, index;

	  while ((index = s.IndexOfAny(delims, start)) != -1)
	  {
		if (index - start > 0)
		  yield return s.Substring(start, index - start);
		yield return s.Substring(index, 1);
		start = index + 1;
	  }

	  if (start < s.Length)
	  {
		yield return s.Substring(start);
	  }
	}

	/// <summary>
	/// Trims both sides, and an empty pattern matches only an empty value. Without '*' the
	/// comparison is plain invariant, case-insensitive equality.
	/// </summary>
	public static bool LikeAs(this string value, string text, bool likeAsParts = false)
	{
	  value = (value ?? "").Trim();
	  text = (text ?? "").Trim();
	  if (string.IsNullOrEmpty(text))
	  {
		return string.IsNullOrEmpty(value);
	  }
	  if (string.IsNullOrEmpty(value))
	  {
		return string.IsNullOrEmpty(text);
	  }
	  // Parts mode treats '*' and '-' as separators and builds ".*p1.*p2.*", so the parts must
	  // appear in order anywhere, ignoring case. Parts go in as raw regex, and an invalid pattern
	  // is logged and falls through to the equality check.
	  if (likeAsParts)
	  {
		if (text.Contains('*') || text.Contains('-'))
		{
		  text = text.Replace("*", "+").Replace("-", "+");

		  var p = text;
		  string[] c;
		  c = text.Split('+');
		  if (c.Length > 0)
		  {
			p = ".*";
			foreach (var pp in c)
			{
			  p += $"{pp}.*";
			}

			try
			{
			  return Regex.IsMatch(value, p, RegexOptions.IgnoreCase);
			}
			catch (Exception ex)
			{
			  Console.WriteLine($"LikeAs({value},{text}) regex (pattern {p}) error: {ex.Message}");
			}

		  }
		}
	  }
	  else
		if (text.Contains('*'))
	  {
		// Wildcard mode is case-sensitive. A part at the start of the pattern must sit at index 0,
		// a part at the end must finish the value (found via LastIndexOf), and middle parts may
		// sit anywhere. A pattern of only '*' matches everything.
		var parts = text.Split('*', StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
		  return true;
		else
		{
		  var kw = text.SplitAndKeep(['*']).ToArray();
		  int j = 0;
		  var found = parts.Length;
		  var ps = new LikePart[found];
		  for (int i = 0; i < kw.Length; i++)
		  {
			var part = kw[i].Trim();
			if (part != "*")
			{
			  if (!Empty(part))
			  {
				// For "ab*yz" against "abXyz", "ab" is at 0 and "yz" is at 3 with 3+2 = 5, the
				// length, so found reaches 0; against "Xabyz", "ab" is at 1 and matching fails.
				ps[j] = new(part, i == kw.Length - 1 ? value.LastIndexOf(part) : value.IndexOf(part));
				if (ps[j].Found)
				{
				  if (i == kw.Length - 1)
				  {
					if (ps[j].index + ps[j].part.Length == value.Length)
					{
					  found--;
					}
				  }
				  else if ((i > 0) || ((i == 0) && (ps[j].index == 0)))
				  {
					found--;
				  }
				}
				j++;
			  }
			}
		  }
		  // Once every part is placed, their positions must strictly increase, which enforces
		  // pattern order.
		  if (found == 0)
		  {
			if (ps.Length > 1)
			{
			  for (int i = 1; i < ps.Length; i++)
			  {
				if (ps[i].index <= ps[i - 1].index)
				{
				  return false;
				}
			  }
			}
			return true;
		  }
		  return false;
		}
	  }
	  return value.Equals(text ?? "", StringComparison.InvariantCultureIgnoreCase);
	}

	public static bool LikeAs(this string value, string[] variants)
	{
	  // Each variant is tried in wildcard mode, not parts mode; an empty array gives false.
	  foreach (string variant in variants)
	  {
		if (value.LikeAs(variant))
		  return true;
	  }
	  return false;
	}

	public static (string, string) Before(this string value, string before)
	{
	  int klen = value.IndexOf(before);
	  if (klen >= 0)
	  {
		return (value[0..klen], value[(klen + before.Length)..]);
	  }
	  return (string.Empty, value);
	}


	public static IEnumerable<string> SplitString(this string value, string[] dividers)
	{
	  // Splits on any divider, trims pieces and drops empty ones; a value that is Empty gives no
	  // items.
	  if (!Empty(value))
		return value.Split(dividers, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
	  return [];
	}

	public static string Trans(this string value)
	{
	  if (!string.IsNullOrEmpty(value))
	  {
		// "Main Menu/Items" gives "MainMenuItems".
		return Regex.Replace(value, @"[\r\n\t \\/,\-‒'""\[\]]", ""); // From a system title in a menu definition, remove all non-alphabetic sybols
	  }
	  return string.Empty;
	}

	/// <summary>
	/// Takes at most one href per line: the text from the first "href=" to the next '&gt;', with
	/// surrounding double quotes and one trailing slash removed. Values starting with '.' are
	/// skipped. So &lt;a href="/docs/"&gt; gives "/docs", but the result holds only the URL when
	/// href is the tag's last attribute.
	/// </summary>
	public static List<string> FindHtmlHRefs(this string value)
	{
	  List<string> result = [];
	  var lines = value.SplitIntoLines(StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
	  if (lines != null)
	  {
		string wB = @"href=";
		foreach (var line in lines)
		{
		  var hrefPos = line.IndexOf(wB);
		  if (hrefPos >= 0)
		  {
			var endWordPos = line.IndexOf(">", hrefPos + wB.Length);
			if (endWordPos > 0)
			{
			  var h = line.Substring(hrefPos + wB.Length, endWordPos - (hrefPos + wB.Length)).Trim('"').WithoutEndSlash();
			  if (!h.StartsWith("."))
			  {
				result.Add(h);
			  }
			}
		  }
		}
	  }
	  return result;
	}
  }
}
