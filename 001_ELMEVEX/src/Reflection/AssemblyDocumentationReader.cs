using System;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using ELMEVEX.Collections;
using ELMEVEX.Utils;
namespace ELMEVEX.Reflection
{
    /// <summary>
    /// Class for reading descriptions included in XML documentation file associated with assembly.
    /// </summary>
    /// <remarks>
    /// Class will try to load automatically documentation file with name based on
    /// specified assembly and located in its directory.
    /// </remarks>
    public class AssemblyDocumentationReader
    {
        /// <summary>
        /// <see cref="MemberType"/> flags class.
        /// </summary>
        [Flags]
        public enum MemberType
        {
            Type = (1 << 0),
            Property = (1 << 1),
            Field = (1 << 2),
            Method = (1 << 3),
            All = Type | Property | Field | Method
        }
        private readonly Assembly _assembly;
        /// <summary>
        /// Gets <see cref="Assembly"/> specified in constructor.
        /// </summary>
        /// <value>
        /// <see cref="Assembly"/> specified in constructor.
        /// </value>
        public Assembly Assembly { get { return _assembly; } }
        /// <summary>
        /// Gets assembly name associated with <see cref="Assembly"/>.
        /// </summary>
        /// <value>
        /// Assembly name associated with <see cref="Assembly"/>.
        /// </value>
        public String AssemblyName
        {
            // Keeps only the simple name before the first comma of the full name, so "Foo.Bar,
            // Version=..., Culture=..." gives "Foo.Bar". This name picks the file and must equal
            // the doc file's assembly/name element.
            get { return Assembly.FullName.Substring(0, Assembly.FullName.IndexOf(",")); }
        }
        /// <summary>
        /// Keyed first by member kind and then by the reflected member, so a type and a method
        /// never share a slot.
        /// </summary>
        private readonly DoubleDictionary<MemberType, MemberInfo, string> m_descriptions = new DoubleDictionary<MemberType, MemberInfo, string>();
        /// <summary>
        /// Initializes a new instance of the <see cref="AssemblyDocumentationReader"/> class
        /// for loading all descriptions automatically from file located in the same directory as assembly.
        /// </summary>
		/// <param name="assembly"><see cref="Assembly"/> to read descriptions for.</param>
        public AssemblyDocumentationReader(Assembly assembly)
            : this(assembly, MemberType.All)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AssemblyDocumentationReader"/> class
        /// for loading specified descriptions automatically from file located in the same directory as assembly.
        /// </summary>
        /// <param name="assembly"><see cref="Assembly"/> to read descriptions for.</param>
        /// <param name="includedMemberTypes">Types of members for which descriptions to load.</param>
        public AssemblyDocumentationReader(Assembly assembly, MemberType includedMemberTypes)
        {
            Guard.ArgumentNotNull(assembly, "assembly");
            _assembly = assembly;

            string fileName = null;
            // Location or the directory lookup may fail, and then no file name is set and nothing
            // is loaded. The reader still constructs with no descriptions.
            try
            {
                string s = assembly.Location;
                fileName = Path.Combine(Path.GetDirectoryName(assembly.Location), AssemblyName) + ".xml";
            }
            catch
            {
            }

            // A null file name means the path could not be built, so loading is skipped rather
            // than failing.
            if (fileName != null)
                LoadDocumentation(fileName, includedMemberTypes);

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AssemblyDocumentationReader"/> class
        /// for loading all descriptions from specified file.
        /// </summary>
        /// <param name="assembly"><see cref="Assembly"/> to read descriptions for.</param>
        /// <param name="documentationFileName">Full name to XML file with documentation.</param>
        public AssemblyDocumentationReader(Assembly assembly, string documentationFileName)
            : this(assembly, documentationFileName, MemberType.All)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AssemblyDocumentationReader"/> class
        /// for loading specified descriptions from specified file.
        /// </summary>
        /// <param name="assembly"><see cref="Assembly"/> to read descriptions for.</param>
        /// <param name="documentationFileName">Full name to XML file with documentation.</param>
        /// <param name="includedMemberTypes">Types of members for which descriptions to load.</param>
        /// <exception cref="NullReferenceException">
        /// 	<paramref name="assembly"/> is null.<br/>
        /// 	-or-<br/>
        /// 	<paramref name="documentationFileName"/> is null.
        /// </exception>
        public AssemblyDocumentationReader(Assembly assembly, string documentationFileName, MemberType includedMemberTypes)
            : this(assembly)
        {
            // Runs after the chained constructor, so descriptions from the file beside the
            // assembly load first. Entries in this file then overwrite any member that both files
            // describe.
            Guard.ArgumentNotNull(documentationFileName, "documentationFileName");
            LoadDocumentation(documentationFileName, includedMemberTypes);
        }
        /// <summary>
        /// Gets the description for specified type or member
        /// </summary>
        /// <param name="member">A <see cref="Type"/> or <see cref="MethodInfo"/>, <see cref="PropertyInfo"/> or <see cref="FieldInfo"/> object.</param>
        /// <returns>
        /// Text description for specified <paramref name="member"/>
        /// if description is found in documentation file and <paramref name="member"/> is loaded
        /// from the specified assembly; otherwise - null.
        /// </returns>
        public string GetDescription(MemberInfo member)
        {
            if (member is Type)
                return m_descriptions.TryGetValueDefault(MemberType.Type, member, null);
            if (member is PropertyInfo)
                return m_descriptions.TryGetValueDefault(MemberType.Property, member, null);
            if (member is FieldInfo)
                return m_descriptions.TryGetValueDefault(MemberType.Field, member, null);
            if (member is MethodInfo)
                return m_descriptions.TryGetValueDefault(MemberType.Method, member, null);
            return null;
        }
        private void LoadDocumentation(string fileName, MemberType includedMemberTypes)
        {
            // A missing file is not an error; the reader just keeps the descriptions it already
            // has.
            if (!File.Exists(fileName))
                return;
            XDocument dd;
            // DTDs are ignored and no resolver is set, so the file cannot pull in external content
            // while it is read.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (var reader = XmlReader.Create(fileName, settings))
                dd = XDocument.Load(reader);
            if (dd.Root.Name != "doc")
                return;
            var asm = dd.Root.Element("assembly");
            if (asm == null)
                return;
            // The file is used only when its assembly name matches this assembly's simple name, so
            // documentation for another assembly is never mapped onto these types.
            if (((String)asm.Element("name")) != AssemblyName)
                return;
            var mbs = dd.Root.Element("members");
            if (mbs == null)
                return;
            foreach (var el in mbs.Elements("member"))
            {
                string name = ((string)el.Attribute("name"));
                string description = ((string)el.Element("summary"));
                // Member names take the form "X:Name", where X is a one-letter kind and the second
                // character is a colon. Anything shorter than three characters, or with no
                // summary, is skipped.
                if (!String.IsNullOrWhiteSpace(name) && !String.IsNullOrWhiteSpace(description) && name.Length >= 3 && name[1] == ':')
                {
                    // The summary text keeps the file's indentation and line breaks, so only its
                    // outer whitespace is trimmed.
                    description = description.Trim();
                    Type type = null;
                    char ch = name[0];
                    string memberName = name.Substring(2);
                    if (ch == 'T')
                    {
                        if ((includedMemberTypes & MemberType.Type) == MemberType.Type)
                        {
                            type = Assembly.GetType(memberName);
                            if (type != null)
                                m_descriptions[MemberType.Type, type] = description;
                        }
                    }
                    else
                    {
                        string typeName;
                        int index = 0, br = 0;
                        if (ch == 'M')
                        {
                            // The last '.' before the parameter list splits the type from the
                            // member. A dot inside a parameter type such as "System.String" must
                            // not be taken as that split.
                            br = memberName.LastIndexOf('(');
                            // A name that ends in ')' but has no '(' cannot be parsed and is
                            // skipped. A name with no '(' is a method with no parameters.
                            if (br == -1 && memberName[memberName.Length - 1] != ')')
                                index = memberName.LastIndexOf('.');
                            else if (br == -1)
                                continue;
                            else
                                index = memberName.LastIndexOf('.', br);
                        }
                        else
                            index = memberName.LastIndexOf('.');
                        if (index != -1)
                        {
                            typeName = memberName.Substring(0, index);
                            string subName = memberName.Substring(index + 1, memberName.Length - index - 1);
                            // Documentation names use '.' between nested types, and reflection may
                            // not resolve these, so such members are skipped when the type is
                            // null.
                            type = Assembly.GetType(typeName);
                            if (type == null)
                                continue;
                            switch (ch)
                            {
                                case 'F':
                                    if ((includedMemberTypes & MemberType.Field) != MemberType.Field)
                                        break;
                                    // Lookup is by name only, across all visibilities, and static
                                    // and instance members alike; the first match wins.
                                    var field = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                                        .FirstOrDefault(x => x.Name == subName);
                                    if (field == null)
                                        break;
                                    m_descriptions[MemberType.Field, field] = description;
                                    break;
                                case 'M':
                                    if ((includedMemberTypes & MemberType.Method) != MemberType.Method)
                                        break;
                                    br = subName.LastIndexOf('(');
                                    //If last is ')', it always must have '('
                                    if (br == -1)
                                    {
                                        var method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                                            .FirstOrDefault(x => x.Name == subName);
                                        if (method != null)
                                            m_descriptions[MemberType.Method, method] = description;
                                    }
                                    else
                                    {
                                        string name2 = subName.Substring(0, br);
                                        // Takes the text between the parentheses, so
                                        // "Run(System.Int32,System.String)" gives
                                        // "System.Int32,System.String".
                                        string paramsString = subName.Substring(br + 1, subName.Length - br - 2);
                                        // An empty list splits into one empty entry, so a method
                                        // with no parameters never matches on count here.
                                        string[] paramsArray = paramsString.Split(',');
                                        foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static))
                                        {
                                            if (method.Name == name2)
                                            {
                                                var pi = method.GetParameters();
                                                // Comparing the count first avoids building and
                                                // comparing strings for overloads that cannot match.
                                                if (pi.Length == paramsArray.Length)
                                                {
                                                    // Parameter type full names joined with commas must
                                                    // match the documented text exactly. Generic, by-ref
                                                    // or array parameters, whose names are written
                                                    // differently in the file, will not match.
                                                    string curParamsString = DataHelper.JoinWithoutNullOrEmpty(",", pi.Select(x => x.ParameterType.FullName));
                                                    if (curParamsString == paramsString)
                                                    {
                                                        m_descriptions[MemberType.Method, method] = description;
                                                        // Stops at the first overload that matches, so each
                                                        // entry describes at most one method.
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case 'P':
                                    if ((includedMemberTypes & MemberType.Property) != MemberType.Property)
                                        break;
                                    var property = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                                        .FirstOrDefault(x => x.Name == subName);
                                    if (property == null)
                                        break;
                                    m_descriptions[MemberType.Property, property] = description;
                                    break;
                            }
                        }
                    }
                }
            }
        }
    }
}
