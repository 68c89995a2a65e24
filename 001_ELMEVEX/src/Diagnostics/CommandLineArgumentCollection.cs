/*
 * Parses command-line switches into an ordered list of lowercased name/value pairs that can
 * repeat, then answers lookups and writes them back out as a command line. Input comes from an
 * argument array, a raw command string or response files named with an @ prefix. Raw strings and
 * file lines are first split into tokens with quote handling, and every source passes through
 * Parse, which pairs names with values. All entries go through Add, so names are lowercased there
 * and lookups lowercase their argument the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ELMEVEX.Utils;

namespace ELMEVEX.Diagnostics
{
    public class CommandLineArgumentCollection : IEnumerable<KeyValuePair<string, string>>
    {
        /// <summary>
        /// Holds entries in insertion order and keeps duplicate names, so one switch can carry
        /// several values.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> m_paramsValues = new List<KeyValuePair<string, string>>();
        public int Count { get { return m_paramsValues.Count; } }
        public string[] Names { get { return m_paramsValues.Select(i => i.Key).ToArray(); } }

        public KeyValuePair<string, string> this[int index] {
            get { Guard.ArgumentIndexInRange(index, "index", Count); return m_paramsValues[index]; }
            set { Guard.ArgumentIndexInRange(index, "index", Count); m_paramsValues[index] = value; }
        }

        public CommandLineArgumentCollection() { }
        public CommandLineArgumentCollection(string commandLine) { Guard.ArgumentNotNull(commandLine, "commandLine"); ParseFromCommandLine(commandLine); }
        /// <summary>
        /// With parseArgumentsFiles set, tokens starting with @ name response files. These are
        /// parsed after all other tokens, whatever their position, and any file that does not exist
        /// is skipped without error.
        /// </summary>
        public CommandLineArgumentCollection(string[] args, bool parseArgumentsFiles = false)
        {
            Guard.ArgumentNotNull(args, "args");

            if (!parseArgumentsFiles)
                Parse(args);
            else
            {
                var argList = new List<string>(); var fileList = new List<string>();
                //Put filenames apart from arguments
                for (int i = 0; i < args.Length; i++)
                    if (args[i].StartsWith("@")) fileList.Add(args[i].Substring(1));
                    else argList.Add(args[i]);
                //Parse arguments
                Parse(argList.ToArray());
                
                //Get parameters from files
                foreach (var file in fileList)
                    if (File.Exists(file))
                        ParseFromFile(file);
            }
        }

        public void Add(string argumentName) { Add(argumentName, null); }
        /// <summary>
        /// A missing value is stored as an empty string, so a valueless switch added here makes
        /// GetFirstOrDefault return "" rather than defaultValue.
        /// </summary>
        public void Add(string argumentName, string argumentValue) { Guard.ArgumentIsNotNullOrEmpty(argumentName, "argumentName"); m_paramsValues.Add(new KeyValuePair<string, string>(argumentName.ToLower(), argumentValue ?? string.Empty)); }
        public bool Contains(string argumentName) { Guard.ArgumentIsNotNullOrEmpty(argumentName, "argumentName"); return m_paramsValues.Any(x => x.Key == argumentName.ToLower()); }
        public bool ContainsValue(string argumentName) { return GetFirstOrDefault(argumentName) != null; }
        public bool TryGetFirstValue(string argumentName, out string argumentValue) { argumentValue = GetFirstOrDefault(argumentName); return (argumentValue != null); }
        public string GetFirstOrDefault(string argumentName, string defaultValue = null)
        {
            // Only the first stored value is returned. defaultValue is used only when no entry
            // with this name exists at all.
            return GetValues(argumentName).FirstOrDefault() ?? defaultValue;
        }
        public IEnumerable<string> GetValues(string argumentName)
        {
            Guard.ArgumentIsNotNullOrEmpty(argumentName, "argumentName"); argumentName = argumentName.ToLower();
            foreach (var param in m_paramsValues)
                if (param.Key == argumentName) yield return param.Value;
        }
        public void RemoveAt(int index) { Guard.ArgumentIndexInRange(index, "index", Count); m_paramsValues.RemoveAt(index); }
        public bool Remove(string argumentName)
        {
            Guard.ArgumentNotNull(argumentName, "argumentName");
            argumentName = argumentName.ToLower();

            int prevCount = Count;
            // Walks backwards so that RemoveAt does not shift entries that are still to be
            // checked.
            for (int i = m_paramsValues.Count - 1; i >= 0; i--)
                if (m_paramsValues[i].Key == argumentName) m_paramsValues.RemoveAt(i);
            return (prevCount != Count);
        }

        public void Clear() { m_paramsValues.Clear(); }
        
        public void ParseFromFile(string fileName)
        {
            Guard.ArgumentNotNull(fileName, "fileName");
            // Each line is parsed on its own, so a switch left pending at the end of one line is
            // stored without a value instead of taking the first token of the next line.
            var lines = File.ReadAllLines(fileName);
            foreach (var line in lines)
                ParseFromCommandLine(line);
        }

        public void ParseFromCommandLine(string commandLine)
        {
            if (string.IsNullOrWhiteSpace(commandLine)) return;
            
            var sb = new StringBuilder(commandLine);
            bool insideQuote = false;
            
            //Unify input split literals (quotes and whitespace)
            for (int i = 0; i < sb.Length; i++)
            {
                if (sb[i] == '"')
                {
                    // A backslash before a quote is removed and i steps back onto the quote, so
                    // the loop's increment leaves the quote in the text as a literal character.
                    if (i > 0 && sb[i - 1] == '\\') { sb.Remove(--i, 1); }   // Escaped quote (")
                    else if (i + 1 < sb.Length && sb[i + 1] == '"') { sb.Remove(i, 1); } // Two quotes
                    else { sb.Remove(i--, 1); insideQuote = !insideQuote; }  // Regular quote defining text
                }
                else if (!insideQuote && char.IsWhiteSpace(sb[i]))
                    sb[i] = '\n';
            }

            //Define string splitter
            string[] splittedData = sb.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries); 
            Parse(splittedData);
        }

        public void Parse(IEnumerable<string> args)
        {
            Guard.ArgumentNotNull(args, "args");
            // The split is limited to three parts. For example, --x=y:z gives ["", "x", "y:z"], so
            // only the first = or : separates the name from the value.
            Regex splitter = new Regex(@"^-{1,2}|^/|=|:", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            string currentName = null;
            string[] splittedResult;

            foreach (string value in args)
            {
                // A token without a dash or slash prefix is the value of a pending switch, even
                // when it contains a colon or equals sign.
                if (currentName != null && !value.StartsWith("-") && !value.StartsWith("/"))
                    splittedResult = new[] { value };
                else
                    splittedResult = splitter.Split(value, 3);
                // The piece count decides the case. A bare value gives 1. A prefixed name without
                // a value, such as -flag, gives ["", "flag"]. A prefixed name with a value, such
                // as /name:value, gives ["", "name", "value"].
                switch (splittedResult.Length)
                {
                    // Found a value (for the last parameter found (space separator))
                    case 1:
                        if (currentName != null)
                        {
                            Add(currentName, splittedResult[0]);
                            currentName = null;
                        }
                        break;

                    // Found a value with one parameter name (slash or dash prefix)
                    // or a new parameter (no value)
                    case 2:
                        // A new name arriving while an earlier one still waits means the earlier
                        // switch had no value.
                        if (currentName != null)
                        {
                            //Add empty map entry as no value found
                            Add(currentName);
                        }
                        currentName = splittedResult[1];
                        break;

                    // Found a parameter name with its value
                    case 3:
                        if (currentName != null)
                        {
                            //Add empty map entry as no value found
                            Add(currentName);
                        }
                        currentName = splittedResult[1];
                        Add(currentName, splittedResult[2]);
                        currentName = null;
                        break;
                }
            }
            // A switch still pending after the last token is stored without a value.
            if (currentName != null)
                Add(currentName);
        }

        public string GetAsCommandLine()
        {
            //Create string in the format /parameter:"parameter value" /parameter2 (also include booleans, which ParameterValue is empty)
            return string.Join(" ", m_paramsValues.Select(i => (!string.IsNullOrEmpty(i.Value)) ? string.Format("/{0}:\"{1}\"", i.Key, i.Value) : string.Format("/{0}", i.Key)));
        }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_paramsValues.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
