/*
 * Stores search-argument values in a dictionary keyed by canonical argument keys, resolved against
 * a list of SearchGroupArgument definitions. A name can be given either as a full name or as a
 * shortcut, and both are turned into the definition's Key by the same lookup. The indexer setter
 * can also rewrite the value to the Name of a matching predefined value. The constructor calls
 * SearchGroupArgument.CreateShortcuts on the definitions before any lookup compares their
 * Shortcut. Enumeration returns the stored pairs under their canonical keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ELMEVEX.Utils;
using System.Collections;
using System.Resources;
using ELMEVEX.System;
using ELMEVEX.Diagnostics.Contracts;

namespace ELMEVEX.Data.Searching
{
    public sealed class SearchQueryArgumentCollection : IEnumerable<KeyValuePair<string, string>>
    {
        #region Public Fields

        /// <summary>
        /// Counts stored values, not definitions, so a new collection reports 0 even when it has
        /// many definitions.
        /// </summary>
        public int Count
        {
            get
            {
                return m_argumentsValues.Count;
            }
        }

        /// <summary>
        /// Vrací definice jednotlivých argumentů.
        /// </summary>
        public IList<SearchGroupArgument> Definitions
        {
            get
            {
                return m_arguments;
            }
        }

        /// <summary>
        /// Vrací nebo nastavuje hodnotu zadaného argumentu.
        /// </summary>
        /// <exception cref="NullReferenceException"><i>argument</i> je <b>Null</b>.</exception>
        /// <exception cref="ArgumentException"><i>argument</i> je prázdný.</exception>
        public string this[string argument]
        {
            get
            {
                Guard.ArgumentIsNotNullOrEmpty(argument, "argument");

                // The name goes through GetKey first, so a full name and its shortcut read the
                // same slot.
                return m_argumentsValues.TryGetValueDefault(GetKey(argument));
            }
            set
            {
                Guard.ArgumentIsNotNullOrEmpty(argument, "argument");

                // This resolves the key the same way GetKey does: a Key match in any definition
                // wins over a Shortcut match, and an unknown name keeps its NameToKey form.
                var key = SearchGroupArgument.NameToKey(argument);
                var arg = m_arguments.FirstOrDefault(x => x.Key == key) ?? m_arguments.FirstOrDefault(x => x.Shortcut == key);
                if (arg != null)
                {
                    key = arg.Key;

                    // Rewriting applies only to a defined argument with a non-empty value and at
                    // least one predefined value; null or empty values are stored unchanged.
                    if (!String.IsNullOrEmpty(value) && arg.Values.Length > 0)
                    {
                        var valueKey = SearchGroupArgument.ValueNameToKey(value);
                        var valueExists = false;
                        // First pass: the value's key is matched against each predefined value's
                        // Key, and the first hit replaces the value with that entry's Name.
                        for (int i = 0; i < arg.Values.Length; i++)
                        {
                            if (arg.Values[i].Key == valueKey)
                            {
                                valueExists = true;
                                value = arg.Values[i].Name;
                                break;
                            }
                        }

                        // Second pass runs only if no Key matched and tries Shortcut instead; if
                        // neither matches, the value is stored exactly as the caller gave it.
                        if (!valueExists)
                        {
                            for (int i = 0; i < arg.Values.Length; i++)
                            {
                                if (arg.Values[i].Shortcut == valueKey)
                                {
                                    value = arg.Values[i].Name;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Assignment overwrites any earlier value, including with null, and the key still
                // counts for Contains afterwards.
                m_argumentsValues[key] = value;
            }
        }

        private readonly Dictionary<string, string> m_argumentsValues = new Dictionary<string, string>();
        #endregion
        #region Constructor
        /// <summary>
        /// Vytvoří novou kolekci argumentů.
        /// </summary>
        /// <param name="arguments">Pole argumentů.</param>
        /// <exception cref="NullReferenceException">Parameter <i>arguments</i> je <b>Null</b>.</exception>
        public SearchQueryArgumentCollection(IList<SearchGroupArgument> arguments)
        {
            Guard.ArgumentNotNull(arguments, "arguments");

            m_arguments = arguments;

            // Shortcuts must exist before lookups, because the indexer, Contains and GetKey
            // compare each definition's Shortcut.
            SearchGroupArgument.CreateShortcuts(arguments);
        }

        #endregion

        /// <summary>
        /// Zjišťuje, zda kolekce argumentů obsahuje zadaný argument.
        /// </summary>
        /// <param name="argument">Argument.</param>
        /// <returns><b>True</b> pokud kolekce obsahuje zadaný argument, jinak <b>False</b>.</returns>
        /// <exception cref="NullReferenceException"><i>argument</i> je <b>Null</b>.</exception>
        /// <exception cref="ArgumentException"><i>argument</i> je prázdný.</exception>
        public bool Contains(string argument)
        {
            Guard.ArgumentIsNotNullOrEmpty(argument, "argument");
            // Checks whether a value was stored, not whether a definition exists for the name.
            return m_argumentsValues.ContainsKey(GetKey(argument));
        }

        /// <summary>
        /// Resolves a name to the definition's Key, falling back to NameToKey(argumentName) when no
        /// definition matches.
        /// </summary>
        private string GetKey(string argumentName)
        {
            var key = SearchGroupArgument.NameToKey(argumentName);
            var arg = m_arguments.FirstOrDefault(x => x.Key == key) ?? m_arguments.FirstOrDefault(x => x.Shortcut == key);
            if (arg != null)
            {
                key = arg.Key;
            }

            return key;
        }

        private readonly IList<SearchGroupArgument> m_arguments;

        #region IEnumerable<KeyValuePair<string,string>> Members

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            // Pairs come from the dictionary, so keys appear in canonical form, not as the caller
            // spelled them.
            return m_argumentsValues.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
