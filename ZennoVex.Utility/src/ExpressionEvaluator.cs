namespace ZennoVex.Utility
{
    using System;

    /// <summary>
    /// Contains utilities for evaluating expressions.
    /// </summary>
    public static class ExpressionEvaluator
    {
        /// <summary>
        /// Evaluates an expression of the form 'Symbol1 AND Symbol2...'.
        /// Expressions such as 'Symbol1 OR Symbol2...' are not supported, since a single expression of type of
        /// either true or false should be returned when evaluating such an expression.
        /// Instead, the caller should split the expression into two or more in the case of an 'OR' expression,
        /// and call this method for each expression instead.
        /// </summary>
        /// <param name="expression">
        /// Expression to evaluate.
        /// An empty (null or empty string) expression is always considered 'True'.
        /// </param>
        /// <param name="trueSymbols">
        /// Array of symbols for which the expression should evaluate to 'true'.
        /// </param>
        /// <returns>Return as follows:
        /// [bool] True = expression matches symbols
        /// False = expression does not match symbols.
        /// </returns>
        public static bool Evaluate(string expression, string[] trueSymbols)
        {
            // A null or empty expression is true even when trueSymbols is null or empty.
            if (string.IsNullOrEmpty(expression))
            {
                return true;
            }

            // A non-empty expression has at least one symbol to satisfy, so no symbols means
            // false.
            if (trueSymbols == null || trueSymbols.Length == 0)
            {
                return false;
            }

            // Tokenize the string on spaces and commas.
            string[] tokenizedExpression = expression.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string symbol in tokenizedExpression)
            {
                if (string.Equals(symbol, "AND", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                if (!IsSymbolTrue(symbol, trueSymbols))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool IsSymbolTrue(string symbol, string[] trueSymbols)
        {
            bool isSymbolTrue = false;

            foreach (string trueSymbol in trueSymbols)
            {
                // Symbols compare ordinally without case, so "debug" matches "DEBUG"; duplicates
                // in trueSymbols are harmless.
                if (string.Compare(trueSymbol, symbol, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }

            return isSymbolTrue;
        }
    }
}
