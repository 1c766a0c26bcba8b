using System;

namespace EvneVex.Utility
{
    /// <summary>
    /// A simple expression evaluator which supports only AND expressions of symbols separated by spaces or commas.
    /// </summary>
    public static class ExpressionEvaluator
    {
        /// <summary>
        /// Evaluate a string expression against an array of true symbols.
        /// </summary>
        /// <param name="expression">Expression to evaluate. Eg: "Debug" == true or "Debug &amp;&amp; x86" == false when trueSymbols = { "Debug" }.</param>
        /// <param name="trueSymbols">Given string array of symbols that are all true.</param>
        /// <returns>True if expression is true given the symbols considered true. False if expression does not evaluate true or if language does not support the given expression.</returns>
        public static bool Evaluate(string expression, string[] trueSymbols)
        {
            // An empty or null expression counts as true, even when no symbols are given.
            if (String.IsNullOrEmpty(expression))
            {
                return true;
            }

            // A non-empty expression with no true symbols is always false.
            if (null == trueSymbols || trueSymbols.Length == 0)
            {
                return false;
            }

            // expression evaluation is a simple split on spaces and commas
            var parts = expression.Split(new char[]{' ', ','}, StringSplitOptions.RemoveEmptyEntries);

            // All the parts must match, so the expression is an AND. For example, "Debug,x86" with
            // the symbols {"debug"} is false, because "x86" is not in the list.
            foreach (var part in parts)
            {
                if (!MatchSymbol(part, trueSymbols))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Performs a case insensitive match.
        /// </summary>
        private static bool MatchSymbol(string expression, string[] trueSymbols)
        {
            foreach (string trueSymbol in trueSymbols)
            {
                // Ordinal ignore-case comparison, so "DEBUG" matches "debug" whatever the current
                // culture is.
                if (0 == String.Compare(trueSymbol, expression, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
