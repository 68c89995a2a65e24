/*
 * Fills text templates from object properties: @Name tokens become property values, and
 * IF/ELSE/ENDIF blocks wrapped in comment markers are kept or dropped by bool properties. Parse
 * gathers getters from the model and, through getParent, its ancestors. ParseInner then applies
 * all conditions before all value tokens. Getters run during replacement, so values are read when
 * the text is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;








using ELMEVEX.Reflection;

namespace ELMEVEX.Utils
{
    public class TemplateParser
    {
        public TemplateParser()
        {
            CommentStart = "/*";
            CommentEnd = "*/";
            ParameterPrefix = "@";
            OnlyPropertiesWithAtrribute = false;
        }

        public string CommentStart { get; set; }

        public string CommentEnd { get; set; }

        public string ParameterPrefix { get; set; }

        public bool OnlyPropertiesWithAtrribute { get; set; }

        public string Parse(string content, object model)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                // Null, empty or whitespace-only content is returned as given, with no property
                // reads.
                return content;
            }

            return Parse(content, model, null);
        }

        public string Parse(string content, object model, Func<object, object> getParent)
        {
            var conditionals = new Dictionary<string, Func<bool>>();
            var values = new Dictionary<string, Func<object>>();


            // The loop ends only when getParent returns null, or after one pass when getParent is
            // null. The first object to define a name wins, so the model shadows its ancestors.
            while (model != null)
            {
                foreach (PropertyInfo property in model.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    TemplatePropertyAttribute parameter = property.TryGetFirstAttribute<TemplatePropertyAttribute>(true);
                    if (parameter == null && !OnlyPropertiesWithAtrribute)
                    {
                        parameter = new TemplatePropertyAttribute() { UseInDependencies = true };
                    }
                    if (parameter != null)
                    {
                        // A property without the attribute counts as UseInDependencies unless
                        // OnlyPropertiesWithAtrribute is set. Ancestor properties are taken only
                        // with UseInDependencies, unless the object is this parser.
                        if (model == this || parameter.UseInDependencies)
                        {
                            if (!values.ContainsKey(property.Name))
                            {
                                // The lambdas need these copies: they capture the variable model
                                // itself, so without them every getter would use null, the value
                                // model has when the loop ends.
                                object propertyOwner = model;
                                PropertyInfo propertyLocal = property;

                                if (property.PropertyType == typeof(bool))
                                {
                                    // A bool property is registered both as a condition and as a
                                    // value, so an @Flag outside any IF marker is still replaced.
                                    conditionals.Add(property.Name, () => (bool)propertyLocal.GetValue(propertyOwner, null));
                                }

                                values.Add(property.Name, () => propertyLocal.GetValue(propertyOwner, null));
                            }
                        }
                    }
                }

                model = getParent != null ? getParent(model) : null;
            }

            return ParseInner(content, values, conditionals);
        }

        private string ParseInner(string content, IDictionary<string, Func<object>> values, IDictionary<string, Func<bool>> conditionals)
        {
            if (conditionals != null)
            {
                // Conditions go first because each IF marker contains the token, which the value
                // pass would otherwise overwrite. Longer names go first, so with Id and IdText,
                // "@IdText" is not partly consumed by "@Id".
                foreach (KeyValuePair<string, Func<bool>> value in conditionals.OrderByDescending(x => x.Key.Length))
                {
                    content = ReplaceCondition(content, ParameterPrefix + value.Key, value.Value);
                }
            }

            if (values != null)
            {
                foreach (KeyValuePair<string, Func<object>> value in values.OrderByDescending(x => x.Key.Length))
                {
                    content = ReplaceValue(content, ParameterPrefix + value.Key, value.Value);
                }
            }

            return content;
        }

        private string ReplaceValue(string content, string valueToReplace, Func<object> value)
        {
            int index;
            for (int position = 0; position >= 0; position = index)
            {
                index = content.IndexOf(valueToReplace, position);

                if (index < 0)
                {
                    return content;
                }

                // The getter runs once per occurrence; a null result is written as empty text. The
                // search goes on after the written text, so a value holding the token stays as is.
                string text = DataHelper.TryChangeTypeDefault<string>(value(), null) ?? string.Empty;
                // Example: "Hi @Name!" with value "Bob" finds index 3, gives "Hi Bob!" and resumes
                // at 6.
                content = content.Substring(0, index) + text + content.Substring(index + valueToReplace.Length);
                index += text.Length;
            }

            return content;
        }

        private string ReplaceCondition(string content, string conditionName, Func<bool> conditionValue)
        {
            string conditionStart = string.Format("{0}IF({1}){2}", CommentStart ?? string.Empty, conditionName, CommentEnd ?? string.Empty);
            string conditionElse = string.Format("{0}ELSE{1}", CommentStart ?? string.Empty, CommentEnd ?? string.Empty);
            string conditionEnd = string.Format("{0}ENDIF{1}", CommentStart ?? string.Empty, CommentEnd ?? string.Empty);

            int conditionStartIndex;
            // Searching resumes at the old block start, where the kept text has moved and may hold
            // another block for this condition.
            for (int position = 0; position >= 0; position = conditionStartIndex)
            {
                conditionStartIndex = content.IndexOf(conditionStart, position);

                if (conditionStartIndex < 0)
                {
                    return content;
                }

                // The first ENDIF after the IF closes the block; without one, the rest of the text
                // is left as is.
                int conditionEndIndex = content.IndexOf(conditionEnd, conditionStartIndex);

                if (conditionEndIndex < 0)
                {
                    return content;
                }

                int conditionElseIndex = content.IndexOf(conditionElse, conditionStartIndex);
                int conditionElseLength = conditionElseIndex - conditionStartIndex + conditionElse.Length;

                bool val = conditionValue();

                if (conditionElseIndex > conditionStartIndex && conditionElseIndex < conditionEndIndex)
                {
                    //With else
                    content = val ? content.Remove(conditionStartIndex, conditionStart.Length).Remove(conditionElseIndex - conditionStart.Length, conditionEndIndex - conditionElseIndex + conditionEnd.Length) : content.Remove(conditionStartIndex, conditionElseLength).Remove(conditionEndIndex - conditionElseLength, conditionEnd.Length);
                }
                else
                {
                    //Without else
                    content = val ? content.Remove(conditionStartIndex, conditionStart.Length).Remove(conditionEndIndex - conditionStart.Length, conditionEnd.Length) : content.Remove(conditionStartIndex, conditionEndIndex + conditionEnd.Length - conditionStartIndex);
                }
            }

            return content;
        }
    }
}
