namespace ELMEVEX.UI
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using ELMEVEX.Reflection;
    using ELMEVEX.ComponentModel.DataAnnotations;

#pragma warning disable 0618

    /// <summary>
    /// Older display-name lookup kept for existing callers; warning 0618 is disabled so the file
    /// can use obsolete attributes without build warnings.
    /// </summary>
    [Obsolete]
    public static class TextPresentation
    {
        #region ctor

        static TextPresentation()
        {
            UseNoNamePrefix = false;
            DefaultDisplayNameResourceType = null;
        }

        #endregion
        #region Public properties

        /// <summary>
        /// If true and when a name can not be determined then [NoName] will added to string.
        /// </summary>
        public static bool UseNoNamePrefix { get; set; }

        /// <summary>
        /// The default <see cref="LocalizedDisplayNameAttribute"/> resource type. 
        /// This resource type is tried before original locliazed <see cref="LocalizedDisplayNameAttribute"/> is used.
        /// </summary>
        /// <remarks>
        /// This type has no role on fall back to default methods. It should just helpfull is some cases like data annotaion.
        /// </remarks>
        public static Type DefaultDisplayNameResourceType { get; set; }

        #endregion
        #region Display name

        /// <summary>
        /// Gets the text that should be displayeded to represent given text.
        /// Text will be load from resx file 
        /// </summary>
        public static string GetDisplayName(string text)
        {
            return GetDisplayName(text, DefaultDisplayNameResourceType);
        }

        /// <summary>
        /// Gets the text that should be displayeded to represent given text.
        /// Text will be load from resx file 
        /// </summary>
        public static string GetDisplayName(string text, Type defaultDisplayNameResourceType)
        {
            // Falls back to the text itself when no resource property of that name exists.
            return GetDisplayName(defaultDisplayNameResourceType, text) ?? text;
        }

        /// <summary>
        /// Gets the display name of the specified member. 
        /// </summary>
        public static string GetDisplayName(MemberInfo member)
        {
            return GetDisplayName(member, DefaultDisplayNameResourceType);
        }

        /// <summary>
        /// Gets the display name of the specified member. 
        /// </summary>
        public static string GetDisplayName(MemberInfo member, Type defaultDisplayNameResourceType)
        {
            if (member == null)
                return null;

            // For a Type with no declaring type, the type itself supplies the prefix and the
            // attributes.
            Type declaringType = member.DeclaringType ?? member as Type;
            if (declaringType == null)
                return null;

            Attribute[] memberAttributes = member.GetCustomAttributes(true).Where(i => i is Attribute).Select(i => (Attribute)i).ToArray();
            return GetDisplayName(declaringType, member.Name, memberAttributes, defaultDisplayNameResourceType);
        }

        /// <summary>
        /// Gets the display name of the specified member. 
        /// </summary>
        public static string GetDisplayName(PropertyDescriptor member)
        {
            return GetDisplayName(member, DefaultDisplayNameResourceType);
        }

        /// <summary>
        /// Gets the display name of the specified member. 
        /// </summary>
        public static string GetDisplayName(PropertyDescriptor member, Type defaultDisplayNameResourceType)
        {
            return member == null
                    ? null
                    : GetDisplayName(member.ComponentType, member.Name, member.Attributes.Cast<Attribute>().ToArray(), defaultDisplayNameResourceType);
        }

        private static string GetDisplayName(Type declaringType, string memberName, Attribute[] memberAttributes, Type defaultDisplayNameResourceType)
        {
            string resourceValue = null;

            LocalizedDisplayNameAttribute typeLocalDislayNameAttribute = declaringType.GetCustomAttributes(typeof(LocalizedDisplayNameAttribute), true).FirstOrDefault() as LocalizedDisplayNameAttribute;
            LocalizedDisplayNameAttribute memberLocalDislayNameAttribute = (LocalizedDisplayNameAttribute)memberAttributes.FirstOrDefault(x => x is LocalizedDisplayNameAttribute);

            // When member and type share one resource type, the type's CustomResourceName replaces
            // the type name in the "Prefix_Member" key.
            if (memberLocalDislayNameAttribute != null && typeLocalDislayNameAttribute != null && memberLocalDislayNameAttribute.ResourceType.Equals(typeLocalDislayNameAttribute.ResourceType))
            {
                // Localized members witch share same resource file (most common)
                resourceValue = GetDisplayName(memberLocalDislayNameAttribute.ResourceType, typeLocalDislayNameAttribute.CustomResourceName ?? declaringType.Name, memberLocalDislayNameAttribute.CustomResourceName ?? memberName) ??
                                GetDisplayName(memberLocalDislayNameAttribute.ResourceType, memberLocalDislayNameAttribute.CustomResourceName ?? memberName);
            }
            else if (memberLocalDislayNameAttribute != null)
            {
                // Localized members specified by ckass and type names
                resourceValue = GetDisplayName(memberLocalDislayNameAttribute.ResourceType, declaringType.Name, memberLocalDislayNameAttribute.CustomResourceName ?? memberName) ??
                                GetDisplayName(memberLocalDislayNameAttribute.ResourceType, memberLocalDislayNameAttribute.CustomResourceName ?? memberName);
            }
            else if (typeLocalDislayNameAttribute != null)
            {
                // Localized class share for all members
                if (!string.IsNullOrEmpty(typeLocalDislayNameAttribute.CustomResourceName))
                {
                    // contanis both class and member name
                    resourceValue = GetDisplayName(typeLocalDislayNameAttribute.ResourceType, typeLocalDislayNameAttribute.CustomResourceName, memberName);
                }
                else
                {
                    // contach only member name
                    resourceValue = GetDisplayName(typeLocalDislayNameAttribute.ResourceType, declaringType.Name, memberName) ??
                                    GetDisplayName(typeLocalDislayNameAttribute.ResourceType, memberName);
                }
            }

            if (resourceValue != null)
                return resourceValue;

            // The default resource type is used only when no LocalizedDisplayNameAttribute gave a
            // value.
            if (defaultDisplayNameResourceType != null)
            {
                // try local resource
                resourceValue = GetDisplayName(defaultDisplayNameResourceType, declaringType.Name, memberName) ?? GetDisplayName(defaultDisplayNameResourceType, memberName);
                if (resourceValue != null)
                    return resourceValue;
            }

            DisplayNameAttribute displayAttribute = (DisplayNameAttribute)memberAttributes.FirstOrDefault(x => x is DisplayNameAttribute);
            if (displayAttribute != null)
            {
                resourceValue = displayAttribute.DisplayName;
                if (resourceValue != null)
                    return resourceValue;
            }

            DescriptionAttribute descriptionAttribute = (DescriptionAttribute)memberAttributes.FirstOrDefault(x => x is DescriptionAttribute);
            if (descriptionAttribute != null)
            {
                resourceValue = descriptionAttribute.Description;
                if (resourceValue != null)
                    return resourceValue;
            }

            // When nothing is found the raw member name is returned, with "[NoName]" in front if
            // UseNoNamePrefix is set.
            return UseNoNamePrefix ? "[NoName]" + memberName : memberName;
        }

        #endregion
        #region DisplayName of enum or other unknown type

        /// <summary>
        /// Gets the display name of the specified member. 
        /// </summary>
        public static string GetDisplayName(object member)
        {
            return GetDisplayName(member, DefaultDisplayNameResourceType);
        }

        /// <summary>
        /// Gets the display name of the specified member. 
        /// </summary>
        public static string GetDisplayName(object member, Type defaultDisplayNameResourceType)
        {
            if (member == null)
                return string.Empty;

            Type type = member.GetType();
            return type.IsEnum
                ? GetDisplayName(type.GetMember(member.ToString()).FirstOrDefault(), defaultDisplayNameResourceType) ?? member.ToString()
                : GetDisplayName(type, defaultDisplayNameResourceType);
        }

        #endregion
        #region Enum presentation

        /// <summary>
        /// Gets the display strings of enum. Cool for itemsDataSource of controls.
        /// </summary>
        public static string[] GetDisplayNames(Type enumType)
        {
            return GetDisplayNames(enumType, DefaultDisplayNameResourceType);
        }

        /// <summary>
        /// Gets the display strings of enum. Cool for itemsDataSource of controls.
        /// </summary>
        public static string[] GetDisplayNames(Type enumType, Type defaultDisplayNameResourceType)
        {
            // Values come in the order of Enum.GetValues, so each result index matches that value
            // array.
            Array values = Enum.GetValues(enumType);
            string[] res = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                res[i] = GetDisplayName(values.GetValue(i), defaultDisplayNameResourceType);
            }

            return res;
        }

        /// <summary>
        /// Gets the display strings of enum. Cool for itemsDataSource of controls.
        /// </summary>
        public static NamedValue<object>[] GetEnumNamedValues(Type enumType)
        {
            return GetEnumNamedValues(enumType, DefaultDisplayNameResourceType);
        }

        /// <summary>
        /// Gets the enum named values. Cool for itemsDataSource of controls.
        /// </summary>
        public static NamedValue<object>[] GetEnumNamedValues(Type enumType, Type defaultDisplayNameResourceType)
        {
            Array values = Enum.GetValues(enumType);
            NamedValue<object>[] res = new NamedValue<object>[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                res[i] = new NamedValue<object>(values.GetValue(i), GetDisplayName(values.GetValue(i), defaultDisplayNameResourceType));
            }

            return res;
        }

        #endregion
        #region Resources

        public static Type GetDefaultDisplayNameResourceType(Type type)
        {
            LocalizedDisplayNameAttribute localAttribute = type.TryGetFirstAttribute<LocalizedDisplayNameAttribute>();
            return localAttribute == null ? null : localAttribute.ResourceType;
        }

        /// <summary>
        /// Gets the resource string value from string
        /// </summary>
        public static string GetDisplayName(Type resourceType, string property)
        {
            if (resourceType == null)
            {
                return null;
            }
            PropertyInfo propertyInfo = resourceType.GetProperty(property);
            if (propertyInfo != null && propertyInfo.PropertyType.Equals(typeof(string)))
            {
                return propertyInfo.GetValue(null, null) as string;
            }
            return null;
        }

        /// <summary>
        /// Gets the resource string value from string
        /// </summary>
        public static string GetDisplayName(Type resourceType, string prefix, string property)
        {
            if (resourceType == null)
            {
                return null;
            }
            PropertyInfo propertyInfo = resourceType.GetProperty(prefix + "_" + property);
            if (propertyInfo != null && propertyInfo.PropertyType.Equals(typeof(string)))
            {
                return propertyInfo.GetValue(null, null) as string;
            }
            return null;
        }

        #endregion
        #region Util

        /// <summary>
        /// Performs text.Format() without exception.
        /// </summary>
        public static string SafeFormat(string format, params object[] args)
        {
            try
            {
                // A bad format string or too few arguments gives back the format text unchanged.
                return string.Format(format, args);
            }
            catch { }

            return format;
        }

        #endregion
    }

#pragma warning restore 0618

}
