/*
 * Wraps a reflected member or a property descriptor and works out, on first use, the texts and
 * images a UI shows for it. The resource type comes from a UIDisplayAttribute on the member or on
 * its declaring type. Display name, description and group names are looked up in that resource
 * type first, then fall back to attributes and finally to the member name converted into display
 * text. Resource type, display name, description and the group values each set a bit in a flag
 * field once computed, so each is worked out only once, even when the result is null. The factory
 * methods hand out descriptors from a static cache keyed by the current UI culture and a member
 * id.
 */
namespace ELMEVEX.UI
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Drawing;
    using ELMEVEX.Collections;
    using ELMEVEX.ComponentModel;
    using ELMEVEX.Data;
    using ELMEVEX.Reflection;
    using ELMEVEX.UI.Attributes;
    using ELMEVEX.Utils;

    public class UIMemberDescriptor
    {
        #region Contants

        /// <summary>
        /// Bit values for m_flag; each must be a distinct power of two so that the getters can test
        /// and set their bit independently.
        /// </summary>
        private const int FlagCalculatedResourceType = 1;
        private const int FlagCalculatedDisplayName = 2;
        private const int FlagCalculatedDescription = 4;
        private const int FlagCalculatedGroup = 8;
        private const int FlagCalculatedGroupDisplayName = 16;

        #endregion
        #region Static members

        /// <summary>
        /// Gets the wrapped member and the computed display name, and may return a replacement;
        /// returning null keeps the computed name. It runs only once per descriptor, so changing it
        /// has no effect on cached descriptors until ClearCache is called.
        /// </summary>
        public static Func<object, string, string> CustomDisplayNameProvider { get; set; }

        #endregion
        #region Privates

        /// <summary>
        /// Outer key is the UI culture LCID, inner key is the member id built by the factory
        /// methods. The same member therefore has one descriptor per UI culture.
        /// </summary>
        private readonly static DoubleDictionary<int, string, UIMemberDescriptor> s_mCache = new DoubleDictionary<int, string, UIMemberDescriptor>();

        /// <summary>
        /// the mamber instance, could be a <see cref="MemberInfo"/> or <see cref="PropertyDescriptor"/>
        /// </summary>
        /// <remarks>
        /// This property should not be private or protected. Because it is a base property that all derived properties should use it to get base information.
        /// </remarks>
        public object Member { get; }

        /// <summary>
        /// Current calculated members, this member is only used to improve performance and should not used by client code
        /// </summary>
        private int m_flag;

        #endregion
        #region ctor

        /// <summary>
        /// Constructors are protected, so outside code gets instances through Create, which caches
        /// them.
        /// </summary>
        protected UIMemberDescriptor(MemberInfo member)
        {
            Guard.ArgumentNotNull(member, nameof(member));

            this.Member = member;
        }

        protected UIMemberDescriptor(PropertyDescriptor member)
        {
            Guard.ArgumentNotNull(member, nameof(member));

            this.Member = member;
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Metadata name. Usually the name of a property.
        /// </summary>
        public string Name
        {
            get
            {
                // Name is cached by a null check rather than a flag bit, so it is resolved once
                // from the member and then reused.
                if (this._name == null)
                {
                    if (this.Member is MemberInfo)
                    {
                        this._name = ((MemberInfo)this.Member).GetGenericName();
                    }
                    else
                    {
                        this._name = ((PropertyDescriptor)this.Member).Name;
                    }
                }

                return this._name;
            }
        }

        private string _name;

        /// <summary>
        /// A name that can be displayed to users.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if ((m_flag & FlagCalculatedDisplayName) == 0)
                {
                    //Geting if from resource
                    Type resourceType = ResourceType;
                    if (resourceType != null)
                    {
                        UIDisplayAttribute displayAttribute = TryGetFirstAttribute<UIDisplayAttribute>();
                        // The resource key is the UIDisplayAttribute's CustomResourceName when it
                        // is neither null nor empty, and Name otherwise. Example: member Age
                        // declared on Person tries the resource property Person_Age first, then
                        // Age.
                        _displayName = GetResourceValue(resourceType, DataHelper.FirstNotNullOrEmpty(displayAttribute?.CustomResourceName, Name), true);
                    }

                    // Getting from attribute
                    if (_displayName == null)
                    {
                        // for enums we prefer description over the name
                        if (Member is MemberInfo && (((MemberInfo)Member).DeclaringType?.IsEnum == true))
                        {
                            // Enum fields use Description before the converted field name and skip
                            // DisplayNameAttribute entirely. Description is computed here if it
                            // has not been already.
                            _displayName = Description ?? GetDisplayNameFromName(Name);
                        }
                        else
                        {
                            // Inherited attributes are searched except when the member is a Type,
                            // so a class gets no DisplayName from its base classes.
                            DisplayNameAttribute displayAttribute = TryGetFirstAttribute<DisplayNameAttribute>(!(Member is Type));
                            if (displayAttribute != null)
                            {
                                _displayName = displayAttribute.DisplayName;
                            }
                            else
                            {
                                _displayName = GetDisplayNameFromName(Name);
                            }
                        }
                    }

                    // Runs even when the name came from resources, so the provider sees every
                    // computed name and can override it.
                    _displayName = CustomDisplayNameProvider?.Invoke(Member, _displayName) ?? _displayName;

                    // The flag is set only after the whole chain has run. A null result therefore
                    // also counts as computed and is not looked up again.
                    m_flag |= FlagCalculatedDisplayName;
                }

                return _displayName;
            }
        }
        private string _displayName;

        /// <summary>
        /// The description of this member.
        /// </summary>
        public string Description
        {
            get
            {
                if ((m_flag & FlagCalculatedDescription) == 0)
                {
                    //Geting if from resource
                    Type resourceType = ResourceType;
                    if (resourceType != null)
                    {
                        // Uses the same type-name-first lookup: for Age on Person it tries
                        // Person_Age_Description, then Age_Description, before falling back to
                        // DescriptionAttribute.
                        _description = GetResourceValue(resourceType, Name + "_Description", true);
                    }

                    //Geting from attribute
                    if (_description == null)
                    {
                        DescriptionAttribute descriptionAttribute = TryGetFirstAttribute<DescriptionAttribute>();
                        if (descriptionAttribute != null)
                        {
                            _description = descriptionAttribute.Description;
                        }
                    }

                    m_flag |= FlagCalculatedDescription;
                }

                return _description;
            }
        }
        private string _description;

        /// <summary>
        /// Gets the group name parts.
        /// </summary>
        /// <value>
        /// The group.
        /// </value>
        public string[] Group
        {
            get
            {
                if ((m_flag & FlagCalculatedGroup) == 0)
                {
                    UIGroupAttribute groupAttribute = TryGetFirstAttribute<UIGroupAttribute>();
                    // Group paths are split on '/' with empty parts dropped, so "Main//Sub/" gives
                    // ["Main", "Sub"]. Without a UIGroupAttribute the result is an empty array.
                    _group = groupAttribute?.GroupName.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries) ?? Boxes.EmptyStringArray;

                    m_flag |= FlagCalculatedGroup;
                }

                return _group;
            }
        }
        private string[] _group;

        /// <summary>
        /// Gets the display name of the group.
        /// </summary>
        /// <value>
        /// The display name of the group.
        /// </value>
        public string[] GroupDisplayName
        {
            get
            {
                if ((m_flag & FlagCalculatedGroupDisplayName) == 0)
                {
                    string[] group = this.Group;
                    // If any part is not an identifier, the raw parts are used for the whole path
                    // and the same array as Group is returned. No part is then looked up or
                    // converted.
                    if (group.Length == 0 || group.Any((x) => !x.IsIdentifier()))
                    {
                        _groupDisplayName = group;
                    }
                    else
                    {
                        _groupDisplayName = new string[group.Length];
                        for (int i = 0; i < group.Length; i++)
                        {
                            Type resourceType = this.ResourceType;
                            if (resourceType != null)
                            {
                                // Group parts are looked up by their bare name without the
                                // declaring-type prefix, so one resource entry serves a group name
                                // across types.
                                _groupDisplayName[i] = GetResourceValue(resourceType, group[i], false);
                            }

                            if (_groupDisplayName[i] == null)
                            {
                                // A part with no resource entry, or with no resource type at all,
                                // falls back to the converted name, so no element stays null.
                                _groupDisplayName[i] = GetDisplayNameFromName(group[i]);
                            }
                        }
                    }
                    m_flag |= FlagCalculatedGroupDisplayName;
                }

                return _groupDisplayName;
            }
        }
        private string[] _groupDisplayName;

        /// <summary>
        /// The type containing resources for data display and needed by other viewer managers
        /// </summary>
        public Type ResourceType
        {
            get
            {
                if ((m_flag & FlagCalculatedResourceType) == 0)
                {
                    // For a property descriptor the member's own UIDisplayAttribute is skipped.
                    // Only the component type's attribute decides the resource type.
                    UIDisplayAttribute displayAttribute = this.Member is PropertyDescriptor ? null : this.TryGetFirstAttribute<UIDisplayAttribute>();

                    //Trying to get UIDisplayAttribute from parent type
                    if (displayAttribute == null)
                    {
                        // This also applies when the member has no UIDisplayAttribute. For a
                        // top-level Type the declaring type is null, so the resource type stays
                        // null.
                        Type declaringType = GetDeclaringType();
                        if (declaringType != null)
                        {
                            displayAttribute = declaringType.TryGetFirstAttribute<UIDisplayAttribute>();
                        }
                    }

                    if (displayAttribute != null)
                    {
                        // The result can still be null if the attribute has no resource type set.
                        // Every resource lookup above treats that as no resources.
                        _resourceType = displayAttribute.ResourceType;
                    }

                    m_flag |= FlagCalculatedResourceType;
                }

                return _resourceType;
            }
        }

        private Type _resourceType;

        #endregion
        #region Public Methods

        /// <summary>
        /// Gets the associated image to display
        /// </summary>
        /// <returns></returns>
        public Image GetImage()
        {
            UIImageAttribute imageAttribute = TryGetFirstAttribute<UIImageAttribute>();

            //Getting the image
            if (imageAttribute == null)
                return null;
            // The attribute produces the image from the member Name.
            return imageAttribute.GetImage(Name);
        }

        /// <summary>
        /// Gets the associated image to display
        /// </summary>
        /// <returns></returns>
        public Image GetImage(int size)
        {
            UIImageAttribute imageAttribute = TryGetFirstAttribute<UIImageAttribute>();

            //Getting the image
            if (imageAttribute == null)
                return null;
            // The requested size is used for both width and height.
            return imageAttribute.GetImage(Name, new Size(size, size));
        }

        #endregion
        #region Public util methods

        /// <summary>
        /// Try to gets the first attribute of the given type
        /// </summary>
        public T TryGetFirstAttribute<T>(bool inherit = true)
            where T : Attribute
        {
            // Attributes of a property descriptor are read from its collection, and inherit has no
            // effect on that path.
            if (this.Member is PropertyDescriptor)
            {
                return ((PropertyDescriptor)this.Member).Attributes.GetFirstOrDefault<T>();
            }
            else
            {
                return ((MemberInfo)this.Member).TryGetFirstAttribute<T>(inherit);
            }
        }

        /// <summary>
        /// Gets the declaring type of this member
        /// </summary>
        public Type GetDeclaringType()
        {
            if (this.Member is PropertyDescriptor)
            {
                return ((PropertyDescriptor)this.Member).ComponentType;
            }
            else
            {
                return ((MemberInfo)this.Member).DeclaringType;
            }
        }

        #endregion
        #region Public util static methods

        /// <summary>
        /// Convert member name to display name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetDisplayNameFromName(string name)
        {
            return name.ToDisplayName();
        }

        /// <summary>
        /// Gets the resource string value from string
        /// </summary>
        public static string GetResourceValue(Type resourceType, string property)
        {
            // Unlike the private overload, this one requires a resource type. It tries only the
            // given property name, with no declaring-type prefix.
            Guard.ArgumentNotNull(resourceType, nameof(resourceType));
            PropertyInfo propertyInfo = resourceType.GetProperty(property);
            if (propertyInfo != null && propertyInfo.PropertyType.Equals(typeof(string)))
            {
                return propertyInfo.GetValue(null, null) as string;
            }
            return null;
        }

        private string GetResourceValue(Type resourceType, string propertyName, bool withTypeName)
        {
            if (resourceType == null)
            {
                return null;
            }

            PropertyInfo propertyInfo = null;

            //Trytin to get the name with declaring type
            Type declaringType = withTypeName && !(this.Member is Type) ? GetDeclaringType() : null;
            if (declaringType != null)
            {
                // Tries the key DeclaringTypeName_propertyName first, then the bare name. A
                // property that exists but is not a string yields null rather than falling back.
                propertyInfo = resourceType.GetProperty(string.Format("{0}_{1}", declaringType.Name, propertyName));
            }

            if (propertyInfo == null)
            {
                propertyInfo = resourceType.GetProperty(propertyName);
            }

            if (propertyInfo != null && propertyInfo.PropertyType.Equals(typeof(string)))
            {
                return propertyInfo.GetValue(null, null) as string;
            }
            return null;
        }

        #endregion

        #region Factory

        public static UIMemberDescriptor Create(MemberInfo member)
        {
            Guard.ArgumentNotNull(member, nameof(member));

            // A Type is keyed by its assembly-qualified name; any other member by its declaring
            // type's assembly-qualified name, "|" and its name.
            return CreateInner(member is Type ? ((Type)member).AssemblyQualifiedName : member.DeclaringType.AssemblyQualifiedName + "|" + member.Name, member);
        }

        public static UIMemberDescriptor Create(PropertyDescriptor member)
        {
            Guard.ArgumentNotNull(member, nameof(member));

            // Only the reflection-based descriptor type is cached. Any other descriptor kind gets
            // a new, uncached instance on every call.
            if (member.GetType().FullName == "System.ComponentModel.ReflectPropertyDescriptor")
            {
                // The "pd|" prefix keeps property-descriptor entries apart from the MemberInfo
                // entry for the same property.
                return CreateInner("pd|" + member.ComponentType.AssemblyQualifiedName + "|" + member.Name, member);
            }
            else
            {
                return new UIMemberDescriptor(member);
            }
        }

        public static UIMemberDescriptor Create(object enumValue)
        {
            Guard.ArgumentIsEnumType(enumValue, nameof(enumValue));

            Type enumType = enumValue.GetType();
            string name = Enum.GetName(enumType, enumValue);
            // Enum.GetName returns null when the value matches no defined member, for example an
            // undefined number, and then no descriptor is created.
            if (name == null)
                return null;

            MemberInfo memberInfo = enumType.GetMember(name)[0];
            // This key equals the one Create(MemberInfo) builds for the same enum field, so both
            // calls share one cached descriptor.
            return CreateInner(enumType.AssemblyQualifiedName + "|" + name, memberInfo);
        }

        private static UIMemberDescriptor CreateInner(string id, object member)
        {
            UIMemberDescriptor memberDescriptor;
            // The culture is captured once, so the lookup and the store below use the same key
            // even if the UI culture changes in between.
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentUICulture;

            // The lock is released while the descriptor is built. Two threads that miss at the
            // same time both build one, and the later store replaces the earlier one in the cache.
            lock (s_mCache)
            {
                if (s_mCache.TryGetValue(ci.LCID, id, out memberDescriptor))
                    return memberDescriptor;
            }

            if (member is MemberInfo)
                memberDescriptor = new UIMemberDescriptor((MemberInfo)member);
            else if (member is PropertyDescriptor)
                memberDescriptor = new UIMemberDescriptor((PropertyDescriptor)member);
            else
                throw new NotSupportedException();

            lock (s_mCache)
            {
                s_mCache[ci.LCID, id] = memberDescriptor;
            }
            return memberDescriptor;
        }

        /// <summary>
        /// Removes descriptors for every culture. Later Create calls build fresh ones, which
        /// recompute their texts, for example after CustomDisplayNameProvider has changed.
        /// </summary>
        public static void ClearCache()
        {
            lock (s_mCache)
            {
                s_mCache.Clear();
            }
        }

        #endregion

        #region Object override

        public override string ToString()
        {
            // Reading DisplayName here triggers its lazy calculation, including the resource type,
            // if nothing has read it yet.
            return this.DisplayName;
        }

        #endregion
    }
}
