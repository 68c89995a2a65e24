/*
 * Evaluates a text formula. OnpExpression<T>.Parse splits the text into words and turns each word
 * into a number, operator, parenthesis or separator token, then folds unary plus and minus into
 * the numbers that follow them. Onp<T>.TryCalculate reorders those tokens into reverse Polish
 * order, using an operator stack with null markers for open parentheses, and evaluates that order
 * against a stack of numbers. Operators come from OnpExpressionOperator<T> by name and carry their
 * own priority, argument count and execution. A parse failure or an exception during evaluation
 * ends as false with default(T).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
namespace ELMEVEX.Mathematic
{
    /// <summary>
    /// Holds the tokens of one expression in input order; m_items mixes T numbers, operators and
    /// OnpSpecialAgrumentType markers, and enumeration hands them out unchanged.
    /// </summary>
    internal class OnpExpression<T> : IEnumerable<object>
    {
        #region Отдельные аргументы
        /// <summary>
        /// Добавление числа
        /// </summary>
        public void AddArgument(T value)
        {
            m_items.Add(value);
        }
        /// <summary>
        /// Добавление оператора
        /// </summary>
        public void AddArgument(OnpExpressionOperator<T> value)
        {
            m_items.Add(value);
        }
        /// <summary>
        /// Открыть скобку
        /// </summary>
        public void AddOpenParenthesis()
        {
            m_items.Add(OnpSpecialAgrumentType.OpenParenthesis);
        }
        /// <summary>
        /// Закрыть скобку
        /// </summary>
        public void AddCloseParenthesis()
        {
            m_items.Add(OnpSpecialAgrumentType.CloseParenthesis);
        }
        /// <summary>
        /// Добавление любого аргумента
        /// </summary>
        private void AddArgument(object value)
        {
            // Null is ignored, which lets Parse pass the result for an empty trailing word without
            // a check; any other unknown token type throws.
            if (value == null)
                return;
            // Numeric words arrive as decimal from ParseToArgument, so this branch accepts them
            // only when a decimal is a T.
            if (value is T)
                AddArgument((T)value);
            else if (value is OnpExpressionOperator<T>)
                AddArgument((OnpExpressionOperator<T>)value);
            else if (value is OnpSpecialAgrumentType)
                m_items.Add(value);
            else
                throw new System.Exception();
        }
        #endregion
        #region Упрощение выражения
        /// <summary>
        /// Folds a + or - into the number right after it when the sign is unary, meaning it stands
        /// first or follows another operator or an open parenthesis. For [2, *, -, 3] the 3 becomes
        /// -3 and the minus is removed, giving [2, *, -3]; in [2, -, 3] the minus follows a number,
        /// stays binary and is kept.
        /// </summary>
        public void SimplifyPlusMinus()
        {
            // Walking from the right keeps indexes valid after RemoveAt, and the next step lands
            // on the same number again, so stacked signs fold one by one: [-, -, 3] becomes [-,
            // -3] and then [3].
            for (int i = m_items.Count - 1; i > 0; i--)
            {
                if (m_items[i] is T == false)
                    continue;
                var sign = m_items[i - 1] as OnpExpressionOperator<T>;
                if (sign == null)
                    continue;
                if (sign.Name != "+" && sign.Name != "-")
                    continue;
                //Если это бинарный плюс или минус
                if (i - 2 >= 0 && !(m_items[i - 2] is OnpExpressionOperator<T>) &&
                    !m_items[i - 2].Equals(OnpSpecialAgrumentType.OpenParenthesis))
                    continue;
                //Если + то просто удаляем, если - то надо умножить на -1
                if (sign.Name == "-")
                    m_items[i] = -(dynamic)m_items[i];
                m_items.RemoveAt(i - 1);
            }
        }
        #endregion
        #region IEnumerable
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public IEnumerator<object> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }
        #endregion
        #region Парснинг выражения
        /// <summary>
        /// Feeds characters one at a time into the current word. When AddToWord refuses a
        /// character, the finished word becomes a token, the word is cleared, and i-- makes the
        /// same character start the next word. Returns null if any word names no number,
        /// parenthesis, separator or known operator.
        /// </summary>
        public static OnpExpression<T> Parse(string text)
        {
            var exp = new OnpExpression<T>();
            string word = "";
            for (var i = 0; i < text.Length; i++)
            {
                if (!AddToWord(ref word, text[i]))
                {
                    object value = ParseToArgument(word);
                    if (value == null)
                        return null;
                    exp.AddArgument(value);
                    word = null;
                    i--;
                }
            }
            // The last word is flushed after the loop; an empty text leaves no tokens at all,
            // which evaluation later rejects by throwing.
            object last = ParseToArgument(word);
            if (last == null && !string.IsNullOrEmpty(word))
                return null;
            exp.AddArgument(last);
            exp.SimplifyPlusMinus();
            return exp;
        }
        /// <summary>
        /// Добавление символа к текущему слову
        /// </summary>
        /// <param name="word">Текущее слово</param>
        /// <param name="c">Добавляемый символ</param>
        /// <returns>Если отказано, то ложь. Принят, то true</returns>
        private static bool AddToWord(ref string word, char c)
        {
            // Whitespace before a word is swallowed: the character counts as accepted but the word
            // stays empty.
            if (string.IsNullOrEmpty(word))
            {
                if (!char.IsWhiteSpace(c))
                    word = c.ToString();
                return true;
            }
            if (char.IsWhiteSpace(c))
                return false;
            // Parentheses and ';' always stand alone as one-character words.
            if (word == "(" || word == ")" || word == ";")
                return false;
            //Если уже не первый символ
            bool isFloat = word.Contains('.') || word.Contains(',');
            bool isFloatDel = c == '.' || c == ',';
            bool isWord = char.IsLetter(word[0]) || word[0] == '_';
            bool isWordExt = char.IsLetter(c) || c == '_';
            bool isNumber = char.IsDigit(word[0]);
            bool isNumberExt = char.IsDigit(c);
            // A second decimal separator ends the number, so "1.2.3" splits into "1.2" and then
            // ".3", which the next check turns into "0.3".
            if (isFloat && isFloatDel)
                return false;
            // A word that is only a separator, followed by a digit, gets a leading zero, so ".5"
            // becomes "0.5".
            if (isFloat && word.Length == 1 && isNumberExt)
            {
                word = $"0{word}{c}";
                return true;
            }
            // A letter ends a number or operator word, so "2x" splits into "2" and "x".
            if (isWord == false)
            {
                if (isWordExt)
                    return false;
            }
            else//if (isWord == true)
            {
                if (isWordExt == false && isNumberExt == false)
                    return false;
                word = word + c;
                return true;
            }
            // A word of operator characters ends at a digit, so "-5" yields "-" and "5" as
            // separate tokens; SimplifyPlusMinus joins them later when the minus is unary.
            if (isNumber == false)
            {
                if (isNumberExt)
                    return false;
            }
            else//if (isNumber == true)
            {
                if (isFloatDel == false && isNumberExt == false)
                    return false;
                word = word + c;
                return true;
            }
            if (OnpExpressionOperator<T>.ContainsOperator(word + c) == false)
                return false;
            word = word + c;
            return true;
        }
        /// <summary>
        /// Преобразование слова в аргумент
        /// </summary>
        private static object ParseToArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            if (value == "(")
                return OnpSpecialAgrumentType.OpenParenthesis;
            if (value == ")")
                return OnpSpecialAgrumentType.CloseParenthesis;
            if (value == ";")
                return OnpSpecialAgrumentType.Separator;
            decimal result;
            // Both separators are tried, first turned into ',' and then into '.', under the
            // current culture with thousands grouping off, so "1.5" and "1,5" both parse whichever
            // separator the culture uses.
            if (decimal.TryParse(value.Replace('.', ','), NumberStyles.Number & ~NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out result) ||
                decimal.TryParse(value.Replace(',', '.'), NumberStyles.Number & ~NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out result))
            {
                return result;
            }
            // Anything else is looked up as an operator name; a null result here makes Parse
            // return null.
            return OnpExpressionOperator<T>.GetOperator(value);
        }
        #endregion
        #region Хранение данных
        /// <summary>
        /// Аргументы выражения
        /// </summary>
        private readonly List<object> m_items = new List<object>();
        #endregion
    }
    public class Onp<T>
    {
        /// <summary>
        /// Вычисление выражения через обратную польскую запись
        /// </summary>
        /// <param name="text">Исходный текст</param>
        /// <returns> если успешно, то true, если ошибка, то false</returns>
        public static bool TryCalculate(string text, out T value)
        {
            // A null parse result means some word was not recognized, and it is reported as false
            // before any evaluation.
            OnpExpression<T> exp = OnpExpression<T>.Parse(text);
            if (exp == null)
            {
                value = default(T);
                return false;
            }
            // Evaluation errors are caught here and turned into false; for example, an unmatched
            // ')' pops the empty operator stack, and an operand count that leaves more or fewer
            // than one number throws.
            try
            {
                value = TryCalculate(exp);
                return true;
            }
            catch
            {
                value = default(T);
                return false;
            }
        }
        #region Вычисление
        /// <summary>
        /// Вычисление выражения
        /// </summary>
        private static T TryCalculate(OnpExpression<T> exp)
        {
            // Shunting-yard pass: numbers go straight to output, and each operator first emits
            // waiting operators of higher priority, or of equal priority when it is not unary. For
            // 2 + 3 * 4, with * above +, the output is 2 3 4 * +.
            Stack<object> output = new Stack<object>();
            var stack = new Stack<OnpExpressionOperator<T>>();
            foreach (object item in exp)
            {
                // An open parenthesis pushes a null marker; a close parenthesis pops operators
                // down to that marker and discards it. While the marker is on the stack, a new
                // operator compares against it as priority 0.
                if (item.Equals(OnpSpecialAgrumentType.OpenParenthesis))
                    stack.Push(null);
                else if (item.Equals(OnpSpecialAgrumentType.CloseParenthesis))
                {
                    OnpExpressionOperator<T> val = stack.Pop();
                    while (val != null)
                    {
                        output.Push(val);
                        val = stack.Pop();
                    }
                    //вытолкнуть с выражения до (
                }
                else if (item is T)
                    output.Push((T)item);
                else if (item is OnpExpressionOperator<T>)
                {
                    var op = (OnpExpressionOperator<T>)item;
                    while (stack.Count > 0)
                    {
                        OnpExpressionOperator<T> array = stack.Pop();
                        int arrayPriority = array == null ? 0 : array.Priority;
                        // Equal priority pops binary operators, so they group left to right and 8
                        // - 3 - 2 becomes (8 - 3) - 2; a unary operator stays on the stack and
                        // groups right to left.
                        if (arrayPriority > op.Priority ||
                             (arrayPriority == op.Priority && op.Arguments != 1) // унарные операторы справа налево, бинарые наоборот
                            )
                        {
                            output.Push(array);
                        }
                        else
                        {
                            stack.Push(array);
                            break;
                        }
                    }
                    stack.Push(op);
                }
            }
            // Separator tokens match no branch above and are dropped. Operators still waiting are
            // emitted last, top first.
            while (stack.Count > 0)
                output.Push(stack.Pop());
            // output has the last emitted token on top; copying it into a new Stack reverses it,
            // so popping yields tokens in emitted order.
            return TryCalculate(new Stack<object>(output));
        }
        /// <summary>
        /// Runs the reverse Polish order: numbers are pushed, and each operator works on the number
        /// stack through Execute. Exactly one number must remain; otherwise, or on empty input, it
        /// throws.
        /// </summary>
        private static T TryCalculate(Stack<object> stack)
        {
            if (stack.Count == 0)
                throw new System.Exception();
            Stack<T> stackNumbers = new Stack<T>();
            while (stack.Count > 0)
            {
                object obj = stack.Pop();
                var op = obj as OnpExpressionOperator<T>;
                if (op != null)
                    op.Execute(stackNumbers);
                else
                    stackNumbers.Push((T)obj);
            }
            if (stackNumbers.Count != 1)
                throw new System.Exception();
            return stackNumbers.Pop();
        }
        #endregion
    }
}
