/*
 * Turns an instrument command or response template into a specifier by splitting it with one
 * regular expression into literal text and brace-delimited tags. Parse walks the matches in text
 * order and hands each to a helper that builds a token and appends it to a collection on a fresh
 * TSpecifier. The public Parse, TryParse, ParseAndValidate and Transform entry points all go
 * through that protected Parse; they differ in whether failure throws, returns false or returns
 * null with a message.
 */
using System;
using System.Text.RegularExpressions;
using EvneVex.Utility;
using ZennoVex.Nimbus.VisaNet;


namespace ZennoVex.Nimbus
{
  public class InstrumentCommandOrResponseParser<TSpecifier, TParamTag, TFormatToken, TParameter, TValueType, TNumericToken>
    where TSpecifier : InstrumentCommandOrResponseSpecifier<TParamTag, TFormatToken, TParameter, TValueType, TNumericToken>, new()
    where TParamTag : InstrumentCommandOrResponseParamTag<TFormatToken, TParameter, TValueType, TNumericToken>, new()
    where TFormatToken : FormatStringToken
    where TParameter : Entity
    where TValueType : Entity 
    where TNumericToken : FormatStringToken
  {
    /// <summary>
    /// Each match is either a Tag such as {level:f03}, {level+1}, {level.ifp:d} or an
    /// {ch.indexof.x} or {ch.length.x} form, or a Literal run of characters that does not start a
    /// tag. Format accepts d, u or s, or x, X, f, e or g with an optional digit suffix that must be
    /// 0 followed by a nonzero digit, such as 03. IgnorePatternWhitespace drops the layout spaces,
    /// but [ ] still matches a space. For example, "VOLT {level:f03}" gives Literal "VOLT " and
    /// then a Tag with ParamName level and Format f03.
    /// </summary>
    private static readonly Regex tokenRegex = new Regex(@"(?<Tag>[{]\s*(?<Value>
                                                                         ((?<ParamName>[A-Za-z0-9_]+)(([ ]|[+-])([0-9]+))?(([:])(?<Format>(d|u)|(x|X|f|e|g)(0[1-9]\d*)?|(s)))?)|

                                                                         ((?<ParamName>[A-Za-z0-9_]+)([.])(ifp)(([:])(?<Format>(d|u)|(x|X|f|e|g)(0[1-9]\d*)?|(s)))?)|

                                                                         (([A-Za-z0-9_]*(([ ]|[+-])([0-9]+))?([.])indexof)|
                                                                          ([A-Za-z0-9_]*([.])length))([.])[A-Za-z0-9_]*
)\s*[}])|

                                                                        (?<Literal>((?!([{]\s*
                                                                                      ([A-Za-z0-9_]+(([ ]|[+-])([0-9]+))?(([:])((d|u)|(x|X|f|e|g)(0[1-9]\d*)?|(s)))?)|

                                                                                      ([A-Za-z0-9_]+([.])(ifp)(([:])((d|u)|(x|X|f|e|g)(0[1-9]\d*)?|(s)))?)|

                                                                                      (([A-Za-z0-9_]*(([ ]|[+-])([0-9]+))?([.])indexof)|
                                                                                       ([A-Za-z0-9_]*([.])length))([.])[A-Za-z0-9_]*
                                                                                      )\s*([}]))(.|\n))+)", RegexOptions.IgnorePatternWhitespace);

    public static TSpecifier ParseAndValidate(string command, System.Collections.Generic.IList<TParameter> parameters, TValueType valueType, TNumericToken defaultIntegerFormat, TNumericToken defaultFloatFormat)
    {
      string message;

      return ParseAndValidate(command, parameters, valueType, defaultIntegerFormat, defaultFloatFormat, out message);
    }

    /// <summary>
    /// Returns null when Parse rejects the template, carrying Parse's message. It also returns null
    /// when a param tag fails ValidateAndUpdate, carrying that tag's message, and the tags after it
    /// are not validated.
    /// </summary>
    public static TSpecifier ParseAndValidate(string command, System.Collections.Generic.IList<TParameter> parameters, TValueType valueType, TNumericToken defaultIntegerFormat, TNumericToken defaultFloatFormat, out string message)
    {
      message = String.Empty;

      TSpecifier specifier = Parse(command, out message);

      if (specifier != null)
      {
        // A null parameter list becomes an empty array; otherwise every tag receives the caller's
        // own list, not a copy.
        System.Collections.Generic.IList<TParameter> copy = parameters ?? new TParameter[] { };

        foreach (TParamTag tag in specifier.ParamTags)
        {
          if (!tag.ValidateAndUpdate(copy, valueType, defaultIntegerFormat, defaultFloatFormat, out message))
          {
            return null;
          }
        }
      }

      return specifier;
    }

    public static bool TryParse(string command)
    {
      TSpecifier specifier;

      return TryParse(command, out specifier);
    }

    /// <summary>
    /// Drops Parse's message and reports only whether a specifier was produced; an empty command
    /// still succeeds because Parse returns an empty specifier for it.
    /// </summary>
    public static bool TryParse(string command, out TSpecifier specifier)
    {
      if (command == null) throw new ArgumentNullException("command");

      string message;

      specifier = Parse(command, out message);

      return specifier != null;
    }

    /// <summary>
    /// Throws ArgumentException with a generic text on failure, discarding the more specific
    /// message Parse produced, such as one from TryParseFormat.
    /// </summary>
    public static TSpecifier Parse(string command)
    {
      if (command == null) throw new ArgumentNullException("command");

      string message;

      var result = Parse(command, out message);

      if (result == null)
      {
        throw new ArgumentException(String.Format("Could not parse command/response '{0}', as it is invalid.", command));
      }

      return result;
    }

    /// <summary>
    /// Every match becomes one token, appended in text order to the collection for its kind, and
    /// the first failing helper stops the loop with null. An empty command yields no matches and so
    /// an empty, non-null specifier.
    /// </summary>
    protected static TSpecifier Parse(string command, out string message)
    {
      message = String.Empty;

      TSpecifier specifier = new TSpecifier();

      foreach (Match match in tokenRegex.Matches(command))
      {
        if (match.Groups["Tag"].Success)
        {
          if (!ParseParamTag(match, specifier, out message))
          {
            return null;
          }
        }
        else if (match.Groups["RepCapName"].Success)
        {
          if (!ParseRepCapNameTag(match, specifier))
          {
            return null;
          }
        }
        else if (match.Groups["RepCapIndex"].Success)
        {
          if (!ParseRepCapIndexTag(match, specifier))
          {
            return null;
          }
        }
        else if (match.Groups["Literal"].Success)
        {
          if (!ParseLiteral(match, specifier))
          {
            return null;
          }
        }
        else
        {
          message = String.Format("Could not parse command/response '{0}', as it is invalid.", command);

          return null;
        }
      }

      return specifier;
    }

    /// <summary>
    /// Builds a param tag holding the whole match and the parameter name capture. When a format is
    /// present it must parse, otherwise the tag is not added and the format error comes back
    /// through message.
    /// </summary>
    private static bool ParseParamTag(Match match, TSpecifier specifier, out string message)
    {
      message = String.Empty;

      TParamTag tag = new TParamTag();

      tag.Capture = match;
      tag.ParamNameCapture = match.Groups["ParamName"].Captures[0];

      TParamTag paramTag = tag;

      if (match.Groups["Format"].Success)
      {
        paramTag.FormatCapture = match.Groups["Format"].Captures[0];

        TFormatToken token;

        // The trimmed format text, such as f03, goes to the tag's own ParseFormat through
        // TryParseFormat, which turns exceptions into false.
        if (!paramTag.TryParseFormat(paramTag.FormatCapture.Value.Trim(), out token, out message))
        {
          return false;
        }

        // Assigned only after a successful parse, so a tag without a :format part keeps whatever
        // Format it starts with.
        paramTag.Format = token;
      }

      specifier.ParamTags.Add(paramTag);

      return true;
    }

    private static bool ParseRepCapIndexTag(Match match, TSpecifier specifier)
    {
      bool flag = true;

      InstrumentCommandRepCapIndexTag tag = new InstrumentCommandRepCapIndexTag();

      tag.Capture = match;

      if (match.Groups["RepCapName"].Success)
      {
        tag.RepCapName = match.Groups["RepCapName"].Value.TrimEnd(new [] { '.' });
      }

      if (match.Groups["RepCapIndexModifier"].Success)
      {
        tag.FullModifier = StringUtility.RemoveWhiteSpace(match.Groups["RepCapIndexModifier"].Value);
        // After StringUtility.RemoveWhiteSpace, int.Parse needs a signed integer such as +1
        // (Offset 1) or -2 (Offset -2); any other text throws FormatException rather than
        // returning false.
        tag.Offset = int.Parse(tag.FullModifier);
      }

      specifier.RepCapIndexTags.Add(tag);

      return flag;
    }

    private static bool ParseRepCapNameTag(Match match, TSpecifier specifier)
    {
      bool flag = true;

      InstrumentCommandRepCapNameTag tag = new InstrumentCommandRepCapNameTag();

      tag.Capture = match;

      if (match.Groups["RepCapName"].Success)
      {
        tag.RepCapName = match.Groups["RepCapName"].Value.TrimEnd(new[] { '.' });
      }

      specifier.RepCapNameTags.Add(tag);

      return flag;
    }

    /// <summary>
    /// Stores the literal as its capture, so the token keeps both the text and its position in the
    /// command.
    /// </summary>
    private static bool ParseLiteral(Capture capture, TSpecifier specifier)
    {
      InstrumentCommandTextToken token = new InstrumentCommandTextToken();

      token.Capture = capture;

      specifier.TextTokens.Add(token);

      return true;
    }

    public static string Transform(string command, Func<InstrumentCommandOrResponseToken, string> transform)
    {
      return Transform(command, null, transform);
    }

    /// <summary>
    /// Uses the throwing Parse, so an invalid command raises ArgumentException. The selector, which
    /// the shorter overload passes as null, and the transform go unchanged to the specifier.
    /// </summary>
    public static string Transform(string command, Predicate<InstrumentCommandOrResponseToken> selector, Func<InstrumentCommandOrResponseToken, string> transform)
    {
      if (command == null) throw new ArgumentNullException("command");
      if (transform == null) throw new ArgumentNullException("transform");

      TSpecifier specifier = Parse(command);

      return specifier.Transform(selector, transform);
    }

    public static string Transform<TToken>(string command, Func<TToken, string> transform) where TToken : InstrumentCommandOrResponseToken
    {
      return Transform<TToken>(command, null, transform);
    }

    public static string Transform<TToken>(string command, Predicate<TToken> selector, Func<TToken, string> transform) where TToken : InstrumentCommandOrResponseToken
    {
      if (command == null) throw new ArgumentNullException("command");
      if (transform == null) throw new ArgumentNullException("transform");

      TSpecifier specifier = Parse(command);

      return specifier.Transform<TToken>(selector, transform);
    }
  }
}
