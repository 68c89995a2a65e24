namespace ELMEVEX.Mathematic
{
    /// <summary>
    /// Типы специальных операнд для внутреннего использования
    /// </summary>
    internal enum OnpSpecialAgrumentType : int
    {
        /// <summary>
        /// Parenthesis and separator markers used while parsing expressions.
        /// </summary>
        OpenParenthesis,
        CloseParenthesis,
        Separator
    }
}
