/*
 * Builds a UI model from a model descriptor. It decides which described properties become groups
 * and which become properties, picks a control for each property, and fills in its access rules,
 * layout, label, description and style. CreateModel runs two passes. The first walks the
 * descriptor's properties and creates groups and properties; the second links them under parent
 * groups named in UIGroupAttribute, creating slash-separated custom groups as needed, and then
 * applies a group order. Where an attribute leaves a setting open, the resolver looks for a
 * related model property named after the property plus a suffix, such as PriceUnit for Price. Most
 * names given in attributes are checked through CheckProperty or CheckCommand, which throw when
 * the name is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Design.Models.Controls;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.Attributes.Controls;
using System.Reflection;
using System.ComponentModel.DataAnnotations;
using ELMEVEX.Reflection;

namespace ELMEVEX.UI.Design
{
    /// <summary>
    /// Most steps are protected virtual, so a subclass can change one decision, such as the control
    /// choice or a suffix, without rewriting the whole resolution.
    /// </summary>
    public class UIModelResolver
    {
        /// <summary>
        /// Last fallback for related-property lookups, used after the per-property and per-model
        /// settings. Only an explicit false disables lookups; null leaves them enabled.
        /// </summary>
        public bool? UseRelatedProperties
        {
            get;
            set;
        }

        /// <summary>
        /// The returned model holds the flat Groups and Properties lists and the parent links built
        /// between them.
        /// </summary>
        public virtual UIModel CreateModel(UIModelDescriptor descriptor)
        {
            UIModel result = new UIModel(descriptor);
            // Parent linking needs the complete lists of groups and properties, so it must run
            // after this call and not during it.
            FillModelGroupsAndProperties(result);
            FillParentGroups(result);

            return result;
        }

        /// <summary>
        /// Each descriptor property becomes at most one element. Properties that qualify as neither
        /// a group nor a UI property are skipped.
        /// </summary>
        protected virtual void FillModelGroupsAndProperties(UIModel model)
        {
            foreach (var descriptor in model.Descriptor.Properties)
            {
                // The group test runs first, so a string property that names a group never also
                // shows up as an editable property.
                if (IsUIGroup(descriptor) == true)
                {
                    var group = CreateGroup(descriptor);
                    if (group != null)
                    {
                        model.Groups.Add(group);
                    }
                }
                else if (IsUIProperty(descriptor) == true)
                {
                    var property = CreateProperty(descriptor);
                    // CreateProperty returns null when no control could be chosen for the
                    // descriptor, and such properties are dropped.
                    if (property != null)
                    {
                        model.Properties.Add(property);
                    }
                }
            }
        }

        /// <summary>
        /// Links descriptor-backed groups and properties to the group named in their
        /// UIGroupAttribute, then numbers groups listed in the model's UIGroupOrderAttribute.
        /// </summary>
        protected virtual void FillParentGroups(UIModel model)
        {
            // A snapshot is iterated because GetOrCreateCustomGroup adds new groups to
            // model.Groups inside this loop. Groups created there are already linked to their
            // parents, so they need no pass of their own.
            foreach (var group in model.Groups.ToList())
            {
                // Custom groups have no descriptor and get their parents when they are created, so
                // only property-backed groups without a parent are handled here.
                if (group.ParentGroup == null && group.Descriptor != null)
                {
                    var customGroup = group.Descriptor.GetAttribute<UIGroupAttribute>();
                    if (customGroup != null && string.IsNullOrWhiteSpace(customGroup.GroupName) == false)
                    {
                        var parentGroup = GetOrCreateCustomGroup(model, customGroup.GroupName);
                        // A group can resolve to itself, because the lookup also matches
                        // descriptor-backed groups by Name. For example, a string property General
                        // tagged with UIGroup("General") finds itself and is not added as its own
                        // child.
                        if (parentGroup != group)
                        {
                            // Following ParentGroup upward from the found parent shows whether
                            // this group is already one of its ancestors. Adding the group as a
                            // child in that case would form a cycle.
                            if (parentGroup.GetRecursive(x => x.ParentGroup).Contains(group) == false)
                            {
                                parentGroup.Children.Add(group);
                            }
                        }
                    }
                }
            }
            // Properties already placed under a parent are left alone. The rest go under the group
            // named by their UIGroupAttribute, which is created if needed.
            foreach (var property in model.Properties)
            {
                if (property.ParentGroup == null)
                {
                    var customGroup = property.Descriptor.GetAttribute<UIGroupAttribute>();
                    if (customGroup != null && string.IsNullOrWhiteSpace(customGroup.GroupName) == false)
                    {
                        var parentGroup = GetOrCreateCustomGroup(model, customGroup.GroupName);
                        // GetOrCreateCustomGroup returns null only when the split name yields no
                        // path elements.
                        if (parentGroup != null)
                        {
                            parentGroup.Children.Add(property);
                        }
                    }
                }
            }

            // The order attribute is reached through the first property's model descriptor. A
            // model with no UI properties therefore gets no group ordering.
            var groupOrderAttribute = model.Properties.FirstOrDefault()?.Descriptor.ModelDescriptor.GetAttribute<UIGroupOrderAttribute>();
            if (groupOrderAttribute != null)
            {
                int order = 0;
                // Leading and trailing slashes are ignored, so "/Main/Advanced/" matches the group
                // whose FullName is "Main/Advanced".
                foreach (var fullGroupName in groupOrderAttribute.Groups.Select(x => x.Trim('/')))
                {
                    var group = model.Groups.FirstOrDefault(x => x.FullName == fullGroupName);
                    if (group != null)
                    {
                        // The counter advances only for groups that receive a number. With the
                        // list ["A", "B", "C"] where B already has an explicit order, A gets 0, B
                        // keeps its own order and C gets 1.
                        if (group.Layout == null)
                        {
                            group.Layout = new UIElementLayout() { Order = order++ };
                        }
                        else if (group.Layout.Order == -1)
                        {
                            group.Layout.Order = order++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks a slash-separated group path and returns the group for the last element, creating
        /// missing groups and nesting each new one under the group before it. For "Main/Advanced"
        /// it resolves "Main" first and then "Main/Advanced".
        /// </summary>
        private UIGroup GetOrCreateCustomGroup(UIModel model, string groupName)
        {
            var pathElements = groupName.SplitWithSelfEscape('/');
            // The parameter is reused to accumulate the path, so each step searches for the full
            // name up to the current element.
            groupName = string.Empty;
            UIGroup result = null;
            foreach (var pathElement in pathElements)
            {
                groupName = DataHelper.JoinWithoutNullOrEmpty("/", groupName, pathElement);
                // A group matches by its full path, or by Name when it is property-backed. This
                // lets a UIGroup name refer to a string property that defines a group.
                var group = model.Groups.FirstOrDefault(x => x.FullName == groupName || (x.Descriptor != null && x.Name == groupName));
                if (group == null)
                {
                    // A new group is named by the current element only. Its place in the path
                    // comes from being added to the children of the previous group.
                    group = CreateCustomGroup(model.Descriptor, pathElement);
                    model.Groups.Add(group);
                    if (result != null)
                    {
                        result.Children.Add(group);
                    }
                }
                // An existing group also becomes the parent for the next element, so new groups
                // can be nested under groups created earlier or defined by properties.
                result = group;
            }
            return result;
        }

        /// <summary>
        /// A property is shown when it is browsable and editable. A read-only property is still
        /// shown when it has a layout or list attribute, or is a collection other than string.
        /// </summary>
        protected virtual bool IsUIProperty(UIModelPropertyDescriptor descriptor)
        {
            if (descriptor.IsBrowsable == false)
            {
                return false;
            }
            return descriptor.IsReadOnly == false ||
                descriptor.HasAttribute<UILayoutAttribute>() == true ||
                descriptor.HasAttribute<UIListAttribute>() == true ||
                (typeof(IEnumerable).IsAssignableFrom(descriptor.PropertyType) == true && descriptor.PropertyType != typeof(string));
        }

        /// <summary>
        /// Only string properties can define a group. Their value serves as the group's label text,
        /// as FillGroupLabel shows.
        /// </summary>
        protected virtual bool IsUIGroup(UIModelPropertyDescriptor descriptor)
        {
            if (descriptor.PropertyType != typeof(string))
            {
                return false;
            }
            var groupAttribute = descriptor.GetAttribute<UIGroupAttribute>();
            if (groupAttribute != null)
            {
                // An explicit IsDefinition on the property's own UIGroupAttribute decides the case
                // either way, before any other property is consulted.
                if (groupAttribute.IsDefinition != null)
                {
                    return groupAttribute.IsDefinition.Value;
                }
            }
            // Otherwise the property is a group when another property points at it by name. For
            // example, a string property General becomes a group as soon as any property carries
            // UIGroup("General").
            return descriptor.ModelDescriptor.Properties.Any(x => x.GetAttribute<UIGroupAttribute>()?.GroupName == descriptor.Name);
        }

        /// <summary>
        /// Fills access first, then layout, then label. The label step may replace the label text
        /// source with the group's own property.
        /// </summary>
        protected virtual UIGroup CreateGroup(UIModelPropertyDescriptor descriptor)
        {
            UIGroup result = new UIGroup(descriptor);
            FillGroupAccess(result, descriptor);
            FillGroupLayout(result, descriptor);
            FillGroupLabel(result, descriptor);
            return result;
        }

        /// <summary>
        /// Builds a group that has no backing property, as required by a path element of a
        /// UIGroupAttribute. Label and read access can still come from related model properties.
        /// </summary>
        protected virtual UIGroup CreateCustomGroup(UIModelDescriptor modelDescriptor, string groupName)
        {
            UIGroup result = new UIGroup(groupName);
            // Turns the group name into a property-name stem. For example, "Main Settings" becomes
            // "Main_Settings", so the lookup tries Main_SettingsDisplayName and
            // Main_SettingsCanRead.
            var propertyName = groupName.Replace(' ', '_').Replace('/', '_').Trim('_');

            result.Label = new UIElementLabel();
            // The model-level overload is used because there is no property descriptor; only the
            // model and resolver UseRelatedProperties settings apply.
            result.Label.Display.TextPropertyName = this.GetRelatedPropertyName(modelDescriptor, propertyName, this.GetSuffixForDisplayName(), false, typeof(string));
            if (string.IsNullOrEmpty(result.Label.Display.TextPropertyName) == true)
            {
                // Without a display-name property, the group name itself becomes a localized
                // string keyed on the model's DefaultResourceType.
                result.Label.Display.Text = new Globalization.LocalizedString(modelDescriptor.DefaultResourceType, groupName);
            }

            // allowJustSuffixName is true here, so when the stem-specific property is missing, a
            // plain CanRead bool property on the model governs every custom group.
            var canReadProperty = this.GetRelatedPropertyName(modelDescriptor, propertyName, this.GetSuffixForCanRead(), true, typeof(bool));
            if (canReadProperty != null)
            {
                result.ReadAccess = new UIElementAccess(canReadProperty, true);
            }

            return result;
        }

        protected virtual void FillGroupAccess(UIGroup group, UIModelPropertyDescriptor descriptor)
        {
            this.FillElementAccess(group, descriptor);
        }

        /// <summary>
        /// A group's label text always comes from the group's own string property. This replaces
        /// any text source FillElementLabel set, unless the label was hidden with Show set to
        /// false.
        /// </summary>
        protected virtual void FillGroupLabel(UIGroup group, UIModelPropertyDescriptor descriptor)
        {
            this.FillElementLabel(group, descriptor);
            if (group.Label != null)
            {
                group.Label.Display.TextPropertyName = descriptor.Name;
            }
        }

        /// <summary>
        /// On top of the common layout, a non-default LayoutType from UILayoutAttribute selects the
        /// layout engine for the group's children. It also ensures a layout object exists even when
        /// none was built.
        /// </summary>
        protected virtual void FillGroupLayout(UIGroup group, UIModelPropertyDescriptor descriptor)
        {
            this.FillElementLayout(group, descriptor);
            var kd = descriptor.GetAttribute<UILayoutAttribute>();
            if (kd != null && kd.LayoutType != UILayoutEngineType.Default)
            {
                if (group.Layout == null)
                {
                    group.Layout = new UIElementLayout();
                }
                group.LayoutType = kd.LayoutType;
            }
        }

        /// <summary>
        /// The control is chosen first. Properties without one are dropped before any other setting
        /// is built, and the label step depends on the control kind, because lists and buttons get
        /// no default label.
        /// </summary>
        protected virtual UIProperty CreateProperty(UIModelPropertyDescriptor descriptor)
        {
            UIProperty result = new UIProperty(descriptor);
            this.FillPropertyControl(result, descriptor);
            if (result.HasControl == false)
            {
                return null;
            }
            FillPropertyControlCommonSettings(result, descriptor);
            FillPropertyAccess(result, descriptor);
            FillPropertyLayout(result, descriptor);
            FillPropertyLabel(result, descriptor);
            FillPropertyDescription(result, descriptor);
            FillPropertyStyle(result, descriptor);
            return result;
        }
        
        protected virtual void FillPropertyAccess(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            this.FillElementAccess(property, descriptor);
        }
        
        protected virtual void FillPropertyLayout(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            this.FillElementLayout(property, descriptor);
        }
        
        protected virtual void FillPropertyLabel(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            this.FillElementLabel(property, descriptor);
        }
        
        /// <summary>
        /// Takes the description from UIDescriptionAttribute when present. Where that leaves no
        /// content, it falls back to a related property ending in Description, and then, only if
        /// the attribute asked to show a description, to the static description of the descriptor.
        /// </summary>
        protected virtual void FillPropertyDescription(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var kd = descriptor.GetAttribute<UIDescriptionAttribute>();
            if (kd != null)
            {
                // Show set to false suppresses every fallback, so the property ends up with no
                // description at all.
                if (kd.Show == false)
                {
                    return;
                }
                property.Description = new UIElementDescription()
                {
                    UseHtml = kd.UseHtml,
                    Text = kd.CustomText,
                    TextPropertyName = this.CheckProperty(descriptor, kd.DescriptionProperty, null),
                    TextProvider = kd.GetDescriptionProvider()
                };
            }
            // The condition holds when there is no description object yet or when the existing one
            // is empty.
            if (property.Description?.IsEmpty != false)
            {
                if (property.Description?.TextPropertyName == null)
                {
                    // The suffix here is taken from the DefaultSuffixForDescription field itself
                    // and is passed as a string. For a property Price this looks for a string
                    // property PriceDescription.
                    var descriptionProperty = this.GetRelatedPropertyName(descriptor, DefaultSuffixForDescription, false, typeof(string));
                    if (descriptionProperty != null)
                    {
                        if (property.Description == null)
                        {
                            property.Description = new UIElementDescription();
                        }
                        property.Description.TextPropertyName = descriptionProperty;
                    }
                }
                // The static description is used only when UIDescriptionAttribute is present with
                // Show true. Without the attribute, only a related property can supply a
                // description.
                if (string.IsNullOrEmpty(property.Description?.TextPropertyName) == true &&
                    kd?.Show == true)
                {
                    var staticDescription = descriptor.UIDescriptor.Description;
                    if (string.IsNullOrEmpty(staticDescription) == false)
                    {
                        if (property.Description == null)
                        {
                            property.Description = new UIElementDescription();
                        }
                        property.Description.Text = staticDescription;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the control's colour from UIStyleAttribute. When no colour property is named, it
        /// tries a related property ending in Color, such as PriceColor, with no type restriction.
        /// </summary>
        protected virtual void FillPropertyStyle(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var kd = descriptor.GetAttribute<UIStyleAttribute>();
            if (kd != null)
            {
                property.Control.Style = new UIElementStyle()
                {
                    Color = kd.Color,
                    ColorPropertyName = kd.ColorProperty
                };
            }
            // This null-conditional read still works when no style object exists yet. In that case
            // the related-property lookup below may create one.
            if (string.IsNullOrEmpty(property.Control.Style?.ColorPropertyName))
            {
                if (kd?.ColorProperty == null)
                {
                    var ld = this.GetRelatedPropertyName(descriptor, this.GetSuffixForColor(), false, null);
                    if (ld != null)
                    {
                        if (property.Control.Style == null)
                        {
                            property.Control.Style = new UIElementStyle();
                        }
                        property.Control.Style.ColorPropertyName = ld;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the control settings. Explicit attributes are tested in a fixed priority
        /// (editor, design template, dictionary, static, view, list, button), then the type, with
        /// Nullable unwrapped. When nothing matches, for example a struct such as Guid or a
        /// property of type object, no control is assigned.
        /// </summary>
        protected virtual void FillPropertyControl(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var type = descriptor.PropertyType;

            if (descriptor.HasAttribute<UIEditorAttribute>() == true)
            {
                this.FillPropertyControlAsCustom(property, descriptor);
                return;
            }

            // A property whose type carries UIDesignTemplateAttribute gets a templated custom
            // control, unless the property opts out with UITemplateEditorIgnore.
            if (descriptor.PropertyType.TryGetFirstAttribute<UIDesignTemplateAttribute>(true) != null && descriptor.HasAttribute<UITemplateEditorIgnore>() == false)
            {
                this.FillPropertyControlAsCustom(property, descriptor);
                return;
            }

            if (descriptor.HasAttribute<UIDictionaryAttribute>() == true)
            {
                this.FillPropertyControlAsDictionary(property, descriptor);
                return;
            }

            if (descriptor.HasAttribute<UIStaticAttribute>() == true)
            {
                this.FillPropertyControlAsStatic(property, descriptor);
                return;
            }

            if (descriptor.HasAttribute<UIViewAttribute>() == true)
            {
                this.FillPropertyControlAsView(property, descriptor);
                return;
            }

            if (descriptor.HasAttribute<UIListAttribute>() == true)
            {
                this.FillPropertyControlAsList(property, descriptor);
                return;
            }

            if (descriptor.HasAttribute<UIButtonAttribute>() == true)
            {
                this.FillPropertyControlAsButton(property, descriptor);
                return;
            }
            
            // Unwrapping lets int? take the numeric branch and bool? the boolean branch. The
            // control builders still look at the original type to decide nullability.
            type = Nullable.GetUnderlyingType(type) ?? type;
            
            // This test must stay ahead of the IEnumerable check, since string implements
            // IEnumerable and would otherwise become a list.
            if (type == typeof(string) || type == typeof(char))
            {
                this.FillPropertyControlAsString(property, descriptor);
                return;
            }
            // Enums without a dictionary attribute still get a dictionary control, which lists
            // their values.
            if (type.IsEnum == true)
            {
                this.FillPropertyControlAsDictionary(property, descriptor);
                return;
            }
            if (type.IsNumericType() == true)
            {
                this.FillPropertyControlAsNumeric(property, descriptor);
                return;
            }
            if (type == typeof(bool))
            {
                this.FillPropertyControlAsBoolean(property, descriptor);
                return;
            }
            if (type == typeof(DateTime))
            {
                this.FillPropertyControlAsDateTime(property, descriptor);
                return;
            }
            if (type == typeof(TimeSpan))
            {
                this.FillPropertyControlAsTimeSpan(property, descriptor);
                return;
            }
            if (type == typeof(System.Drawing.Image))
            {
                this.FillPropertyControlAsImage(property, descriptor);
                return;
            }
            // Collections come after every scalar test. A property of type IEnumerable<int>
            // becomes a list, while DateTime never reaches this point.
            if (typeof(IEnumerable).IsAssignableFrom(type) == true)
            {
                this.FillPropertyControlAsList(property, descriptor);
                return;
            }
            // Remaining classes and interfaces get a nested view. Object is excluded because it
            // carries no members to lay out.
            if (type != typeof(object) && (type.IsClass == true || type.IsInterface == true))
            {
                this.FillPropertyControlAsView(property, descriptor);
                return;
            }
        }

        /// <summary>
        /// Adds attribute-driven extras shared by every control kind: settings, value bindings,
        /// event-to-command bindings, related commands and view extensions. It runs only after a
        /// control exists.
        /// </summary>
        protected virtual void FillPropertyControlCommonSettings(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            foreach (var i in descriptor.GetAttributes<UIEditorSettingAttribute>())
            {
                property.Control.CustomSettings.Add(new UIControlCustomSetting(i.Name, i.Value));
            }
            foreach (var i in descriptor.GetAttributes<UIEditorBindingAttribute>())
            {
                // The model member is checked with no type requirement, so a misspelt member name
                // throws here.
                property.Control.CustomBindings.Add(new UIControlBinding(i.EditorMember, this.CheckProperty(descriptor, i.ModelMember, null), i.OneWayBinding));
            }
            foreach (var i in descriptor.GetAttributes<UIEditorCommandBindingAttribute>())
            {
                // The command is resolved against the model, so a missing command throws with the
                // property name in the message.
                property.Control.CustomCommandsBindings.Add(new UIControlCommandBinding(i.ControlEventName, this.CheckCommand(descriptor, i.CommandName)));
            }
            // Names from UIRelatedCommandsAttribute are stored as given, without a lookup against
            // the model.
            var gd = descriptor.GetAttribute<UIRelatedCommandsAttribute>();
            if (gd?.CommandsNames != null)
            {
                foreach (var i in gd.CommandsNames)
                {
                    property.Control.CustomCommands.Add(new UIElementCommand()
                    {
                        CommandName = i
                    });
                }
            }
            foreach (var i in descriptor.GetAttributes<UIExtensionAttribute>())
            {
                property.Control.Extensions.Add(new UIElementExtension()
                {
                    Extension = i.GetViewExtension()
                });
            }
        }
        
        /// <summary>
        /// Without UIViewAttribute the nested view gets no header.
        /// </summary>
        protected virtual void FillPropertyControlAsView(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var hd = descriptor.GetAttribute<UIViewAttribute>();
            property.Control = new UIViewControlSettings()
            {
                ShowHeader = hd != null ? hd.ShowHeader : false
            };
        }

        /// <summary>
        /// Handles two sources. An explicit UIEditorAttribute supplies a control instance;
        /// otherwise the property type's UIDesignTemplateAttribute supplies a template type. The
        /// editor attribute wins when both exist.
        /// </summary>
        protected virtual void FillPropertyControlAsCustom(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var jd = descriptor.GetAttribute<UIEditorAttribute>();
            if (jd != null)
            {
                var md = jd.CreateControl();
                if (md != null)
                {
                    // The value is bound to EditorBindPropertyName when it is given. Otherwise the
                    // control type's DefaultPropertyAttribute names the member, and the name is
                    // null when the type has none.
                    var nd = string.IsNullOrEmpty(jd.EditorBindPropertyName) ? md.GetType().TryGetFirstAttribute<System.ComponentModel.DefaultPropertyAttribute>(true)?.Name : jd.EditorBindPropertyName;
                    property.Control = new UICustomControlSettings()
                    {
                        ControlInstance = md,
                        ControlValuePropertyName = nd,
                        OneWayBinding = jd.OneWayBinding
                    };
                    property.Control.CustomBindings.AddRange(jd.GetCustomBindings().Select(x => new UIControlBinding(x.ControlMember, x.ModelMember, x.OneWayBinding)));
                    property.Control.CustomCommandsBindings.AddRange(jd.GetCustomCommandsBindings().Select(x => new UIControlCommandBinding(x.ControlEventName, this.CheckCommand(descriptor, x.CommandName))));
                }
                // When CreateControl returns null, no control is set and the template is not
                // tried, so CreateProperty drops the property.
                return;
            }

            // The template type's DefaultPropertyAttribute supplies the value member, read from
            // the type without creating an instance.
            var rd = descriptor.PropertyType.TryGetFirstAttribute<UIDesignTemplateAttribute>(true);
            if (rd != null)
            {
                property.Control = new UICustomControlSettings()
                {
                    ControlTemplate = rd.TemplateType,
                    ControlValuePropertyName = rd.TemplateType?.TryGetFirstAttribute<System.ComponentModel.DefaultPropertyAttribute>(true)?.Name
                };
                return;
            }
        }
        
        /// <summary>
        /// Builds a read-only display with text and a link. Missing text or link sources are looked
        /// up as related properties ending in Display and ValueLink, such as PriceDisplay and
        /// PriceValueLink.
        /// </summary>
        protected virtual void FillPropertyControlAsStatic(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var md = new UIStaticControlSettings();
            property.Control = md;
            var sd = descriptor.GetAttribute<UIStaticAttribute>();
            if (sd != null)
            {
                md.StaticType = sd.Type;
                md.HorizontalAlignment = sd.HorizontalAlignment;
                md.CustomDisplay = new UIElementDisplay()
                {
                    Text = sd.Text,
                    TextPropertyName = this.CheckProperty(descriptor, sd.TextProperty, null),
                    TextProvider = sd.GetTextDisplayProvider()
                };
                md.Link = new UIElementLink()
                {
                    Link = sd.Link,
                    LinkCommandName = sd.LinkCommandName,
                    LinkPropertyName = this.CheckProperty(descriptor, sd.LinkProperty, null),
                    LinkProvider = sd.GetLinkProvider()
                };
            }
            // These reads need CustomDisplay and Link to exist even without the attribute, so the
            // settings object's constructor is relied on to create them.
            if (md.CustomDisplay.IsEmpty == true)
            {
                // A TextProperty set on the attribute, even an empty one, disables the
                // related-property lookup.
                if (sd == null || sd.TextProperty == null)
                {
                    md.CustomDisplay.TextPropertyName = this.GetRelatedPropertyName(descriptor, this.GetSuffixForStaticDisplay(), false, typeof(string));
                }
            }
            if (md.Link.IsEmpty == true)
            {
                if (sd == null || sd.LinkProperty == null)
                {
                    md.Link.LinkPropertyName = this.GetRelatedPropertyName(descriptor, this.GetSuffixForValueLink(), false, null);
                }
            }
        }
        
        /// <summary>
        /// Builds a drop-down from UIDictionaryAttribute. When the attribute gives no source or
        /// members, enum values are used, and failing that a related DataSource property.
        /// </summary>
        protected virtual void FillPropertyControlAsDictionary(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var sd = new UIDictionaryControlSettings();
            property.Control = sd;
            var td = descriptor.GetAttribute<UIDictionaryAttribute>();
            if (td != null)
            {
                sd.DataSource = td.GetDataSource();
                sd.DataSourcePropertyName = td.DataSourceProperty;
                sd.ValueMember = td.ValueMember;
                sd.DisplayMember = td.DisplayMember;
                sd.DisplayProvider = td.GetDisplayProvider();
                sd.AllowNull = td.AllowNull;
                sd.Tokens = td.Tokens;
            }
            // The enum fallback applies only when the attribute set none of DataSource,
            // DataSourcePropertyName, ValueMember or DisplayMember.
            if (sd.DataSource == null && sd.DataSourcePropertyName == null && sd.ValueMember == null && sd.DisplayMember == null)
            {
                var allowNull = sd.AllowNull;
                // For a plain enum, the attribute's AllowNull is kept. The else path handles
                // Nullable<enum>.
                var enumType = property.Type.IsEnum == true ? property.Type : null;
                if (enumType == null)
                {
                    // For Status? this yields Status and allows null. For a non-nullable non-enum
                    // type it yields null, so the enum branch is skipped.
                    enumType = Nullable.GetUnderlyingType(property.Type);
                    allowNull = true;
                }

                if (enumType != null && enumType.IsEnum == true)
                {
                    sd.AllowNull = allowNull;
                    // Each enum value is paired with its display name, and the pairs are sorted by
                    // that name. For example, values High and Low come out as Low then High when
                    // their display names sort that way; Item1 holds the value and Item2 the text.
                    sd.DataSource = Enum.GetValues(enumType).Cast<object>().Select(x => Tuple.Create(x, UIMemberDescriptor.Create(x).DisplayName)).OrderBy(x => x.Item2).ToList();
                    sd.ValueMember = "Item1";
                    sd.DisplayMember = "Item2";
                }
            }
            // A data source still missing is looked up as a related property such as
            // StatusDataSource with the required type object.
            if (sd.DataSource == null && sd.DataSourcePropertyName == null)
            {
                sd.DataSourcePropertyName = this.GetRelatedPropertyName(descriptor, this.GetSuffixForDataSource(), false, typeof(object));
            }
        }

        /// <summary>
        /// Builds a text editor. A char is limited to one character. UIStringAttribute sets the
        /// kind and limits; without it, the property name's ending chooses password, multiline or
        /// HTML code editing.
        /// </summary>
        protected virtual void FillPropertyControlAsString(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var sd = new UIStringControlSettings();
            property.Control = sd;
            // Both checks are needed because property.Type keeps the nullable wrapper.
            var isChar = property.Type == typeof(char) || property.Type == typeof(char?);
            if (isChar)
            {
                sd.MaximumLength = 1;
            }
            var ud = descriptor.GetAttribute<UIStringAttribute>();
            if (ud != null)
            {
                // For char, only the alignment is taken from the attribute, so a length or string
                // type on the attribute cannot override the one-character limit.
                if (isChar == false)
                {
                    sd.CodeSyntax = ud.CodeSyntax;
                    sd.StringType = ud.StringType;
                    sd.MaximumLength = ud.MaximumLength;
                    sd.MaximumLineCount = ud.MaximumLineCount;
                    sd.MinimumLineCount = ud.MinimumLineCount;
                }
                sd.HorizontalAlignment = ud.HorizontalAlignment;
            }
            else
            {
                // Name endings are tested in order. UserPassword becomes a password field,
                // NoteDescription or TextMultiline becomes multiline, and BodyHtml becomes an HTML
                // code editor. The tests are case-sensitive.
                if (isChar == false)
                {
                    if (descriptor.Name.EndsWith("Password") == true)
                    {
                        sd.StringType = UIStringType.Password;
                    }
                    else if (descriptor.Name.EndsWith("Description") == true || descriptor.Name.EndsWith("Multiline") == true)
                    {
                        sd.StringType = UIStringType.Multiline;
                    }
                    else if (descriptor.Name.EndsWith("Html") == true)
                    {
                        sd.CodeSyntax = "html";
                        sd.StringType = UIStringType.Code;
                    }
                }
            }
        }
        
        /// <summary>
        /// Nullable bool gets a third, undefined state.
        /// </summary>
        protected virtual void FillPropertyControlAsBoolean(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            property.Control = new UIBooleanControlSettings()
            {
                ThreeState = property.Type == typeof(bool?)
            };
        }

        /// <summary>
        /// Builds a numeric editor. Bounds come from the underlying type and may be replaced by
        /// UINumericAttribute, or by RangeAttribute when the former sets neither bound. Unit,
        /// decimal places and bounds without values fall back to related properties.
        /// </summary>
        protected virtual void FillPropertyControlAsNumeric(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var ud = descriptor.GetAttribute<UINumericAttribute>();
            var modelType = Nullable.GetUnderlyingType(descriptor.PropertyType) ?? descriptor.PropertyType;
            var modelTypeCode = Type.GetTypeCode(modelType);
            var vd = new UINumericControlSettings();
            property.Control = vd;
            // Nullability is detected by comparing the unwrapped type with the declared one, so
            // int? allows null and int does not.
            vd.AllowNull = modelType != descriptor.PropertyType;
            switch (modelTypeCode)
            {
                case TypeCode.SByte:
                    vd.Minimum = sbyte.MinValue;
                    vd.Maximum = sbyte.MaxValue;
                    break;
                case TypeCode.Byte:
                    vd.Minimum = 0;
                    vd.Maximum = byte.MaxValue;
                    break;
                case TypeCode.Int16:
                    vd.Minimum = short.MinValue;
                    vd.Maximum = short.MaxValue;
                    break;
                case TypeCode.UInt16:
                    vd.Minimum = 0;
                    vd.Maximum = ushort.MaxValue;
                    break;
                case TypeCode.Int32:
                    vd.Minimum = int.MinValue;
                    vd.Maximum = int.MaxValue;
                    break;
                case TypeCode.UInt32:
                    vd.Minimum = 0;
                    vd.Maximum = uint.MaxValue;
                    break;
                case TypeCode.Int64:
                    vd.Minimum = long.MinValue;
                    vd.Maximum = long.MaxValue;
                    break;
                case TypeCode.UInt64:
                    vd.Minimum = 0;
                    vd.Maximum = ulong.MaxValue;
                    break;
                // Only floating-point and decimal types get a default of 4 decimal places. Integer
                // types leave DecimalPlaces at its default.
                case TypeCode.Single:
                    vd.Minimum = float.MinValue;
                    vd.Maximum = float.MaxValue;
                    vd.DecimalPlaces = 4;
                    break;
                case TypeCode.Double:
                    vd.Minimum = double.MinValue;
                    vd.Maximum = double.MaxValue;
                    vd.DecimalPlaces = 4;
                    break;
                case TypeCode.Decimal:
                    vd.Minimum = decimal.MinValue;
                    vd.Maximum = decimal.MaxValue;
                    vd.DecimalPlaces = 4;
                    break;
            }

            if (ud != null)
            {
                vd.Unit = ud.Unit;
                vd.UnitPropertyName = this.CheckProperty(descriptor, ud.UnitProperty, null);
                vd.UnitDisplayProvider = ud.GetUnitDisplayProvider();
                // A DecimalPlaces of -1 on the attribute means unset, so the type-based default is
                // kept.
                if (ud.DecimalPlaces != -1)
                {
                    vd.DecimalPlaces = ud.DecimalPlaces;
                }
                vd.DecimalPlacesPropertyName = this.CheckProperty(descriptor, ud.DecimalPlacesProperty, typeof(int));
                if (ud.Minimum != null)
                {
                    vd.Minimum = ud.Minimum;
                }
                // Minimum and maximum properties must match the unwrapped model type exactly, so
                // an int property needs an int MinimumProperty.
                vd.MinimumPropertyName = this.CheckProperty(descriptor, ud.MinimumProperty, modelType);
                if (ud.Maximum != null)
                {
                    vd.Maximum = ud.Maximum;
                }
                vd.MaximumPropertyName = this.CheckProperty(descriptor, ud.MaximumProperty, modelType);
                vd.ViewType = ud.ViewType;
            }

            // RangeAttribute applies only if UINumericAttribute sets neither bound. Both Range
            // values must convert to decimal, or neither is used; for example, Range(1, 10) on an
            // int gives bounds 1 and 10.
            if (ud?.Minimum == null && ud?.Maximum == null)
            {
                var range = descriptor.GetAttribute<RangeAttribute>();
                decimal min;
                decimal max;
                if (range != null && DataHelper.TryChangeType<decimal>(range.Minimum, out min) == true && DataHelper.TryChangeType<decimal>(range.Maximum, out max) == true)
                {
                    vd.Minimum = min;
                    vd.Maximum = max;
                }
            }

            if (vd.HasUnit == false)
            {
                if (ud?.UnitProperty == null)
                {
                    // allowJustSuffixName is true for all four numeric lookups. For Price it tries
                    // PriceUnit and then a model-wide Unit property.
                    vd.UnitPropertyName = this.GetRelatedPropertyName(descriptor, this.GetSuffixForNumericUnit(), true, typeof(string));
                }
            }
            // Decimal places from a related property are looked up only when no attribute value
            // was given and no DecimalPlacesProperty was named.
            if (ud == null || ud.DecimalPlaces == -1)
            {
                if (ud?.DecimalPlacesProperty == null)
                {
                    vd.DecimalPlacesPropertyName = this.GetRelatedPropertyName(descriptor, this.GetSuffixForNumericDecimalPlaces(), true, typeof(int));
                }
            }
            // An explicit Minimum or MinimumProperty on the attribute blocks the lookup for
            // PriceMinimum or Minimum. The maximum below follows the same rule.
            if (ud?.Minimum == null)
            {
                if (ud?.MinimumProperty == null)
                {
                    vd.MinimumPropertyName = this.GetRelatedPropertyName(descriptor, this.GetSuffixForNumericMinimum(), true, modelType);
                }
            }
            if (ud?.Maximum == null)
            {
                if (ud?.MaximumProperty == null)
                {
                    vd.MaximumPropertyName = this.GetRelatedPropertyName(descriptor, this.GetSuffixForNumericMaximum(), true, modelType);
                }
            }
        }
        
        protected virtual void FillPropertyControlAsDateTime(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var sd = new UIDateTimeControlSettings();
            property.Control = sd;
            var ud = descriptor.GetAttribute<UIDateTimeAttribute>();
            if (ud != null)
            {
                sd.DateTimeType = ud.DateTimeType;
            }
            sd.AllowNull = descriptor.PropertyType.IsNullableType();
        }

        protected virtual void FillPropertyControlAsTimeSpan(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var sd = new UITimeSpanControlSettings();
            property.Control = sd;
            var ud = descriptor.GetAttribute<UITimeSpanAttribute>();
            if (ud != null)
            {
                sd.TimeSpanType = ud.TimeSpanType;
                sd.Precision = ud.Precision;
            }
            sd.AllowNull = descriptor.PropertyType.IsNullableType();
        }
        
        protected virtual void FillPropertyControlAsImage(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var sd = new UIImageControlSettings();
            property.Control = sd;
        }
        
        /// <summary>
        /// Builds list settings from UIListAttribute. Command names are resolved against the model
        /// even without the attribute; in that case every name is null and each command stays null.
        /// </summary>
        protected virtual void FillPropertyControlAsList(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var sd = new UIListControlSettings();
            property.Control = sd;
            String insertCommandName = null;
            String insertChildCommandName = null;
            String deleteCommandName = null;
            String enterCommandName = null;

            var ud = descriptor.GetAttribute<UIListAttribute>();
            if (ud != null)
            {
                sd.ShowMenu = ud.ShowMenu;
                sd.ShowFind = ud.ShowFind;
                sd.ShowDetails = ud.ShowDetails;
                sd.ReadOnly = ud.ReadOnly;
                sd.Editable = ud.Editable;
                sd.ViewType = ud.ViewType;
                sd.SelectMode = ud.SelectMode;
                sd.KeyMember = ud.KeyMember;
                sd.ParentMember = ud.ParentMember;
                sd.ChildNodesMember = ud.ChildNodesMember;
                sd.FindFilterTextProperty = this.CheckProperty(descriptor, ud.FindFilterTextProperty, typeof(string));
                sd.FocusedRowPropertyName = ud.FocusedRowProperty;
                sd.SelectedRowsPropertyName = ud.SelectedRowsProperty;
                insertCommandName = ud.AddCommand;
                insertChildCommandName = ud.AddChildCommand;
                deleteCommandName = ud.DeleteCommand;
                enterCommandName = ud.EnterCommand;
                // A resolver instance from the attribute wins. Otherwise LinkResolverType is
                // instantiated through Activator.CreateInstance, which needs a public
                // parameterless constructor.
                sd.LinkResolver = ud.GetLinkResolver() ?? (ud.LinkResolverType != null ? (ILinkResolver)Activator.CreateInstance(ud.LinkResolverType) : null);
            }
            // A named command that the model lacks throws, with the property name in the message.
            sd.InsertCommand = this.CheckCommand(descriptor, insertCommandName);
            sd.InsertChildCommand = this.CheckCommand(descriptor, insertChildCommandName);
            sd.DeleteCommand = this.CheckCommand(descriptor, deleteCommandName);
            sd.EnterCommand = this.CheckCommand(descriptor, enterCommandName);
        }
        
        protected virtual void FillPropertyControlAsButton(UIProperty property, UIModelPropertyDescriptor descriptor)
        {
            var md = new UIButtonControlSettings();
            property.Control = md;
        }
        
        /// <summary>
        /// Lists and buttons get no label unless UILabelAttribute asks for one. A property with no
        /// control yet is treated as labelled.
        /// </summary>
        protected virtual bool HasLabelByDefault(UIProperty property)
        {
            if (property.Control != null)
            {
                if (property.Control.Kind == UIControlKind.List || property.Control.Kind == UIControlKind.Button)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets read and write access from UIAccessAttribute. It then falls back to
        /// ReadOnlyAttribute, a related CanRead property, and, for properties only, a related
        /// CanWrite property.
        /// </summary>
        protected virtual void FillElementAccess(UIElementBase element, UIModelPropertyDescriptor descriptor)
        {
            var ud = descriptor.GetAttribute<UIAccessAttribute>();
            if (ud != null)
            {
                if (string.IsNullOrEmpty(ud.ReadProperty) == false)
                {
                    // With no ReadValue, the named property must be a bool and access is granted
                    // when it equals true. With a ReadValue, any property type is accepted and
                    // that value is passed instead.
                    element.ReadAccess = new UIElementAccess(
                        this.CheckProperty(descriptor, ud.ReadProperty,
                            ud.ReadValue == null ? typeof(bool) : null), ud.ReadValue ?? true);
                }
                if (string.IsNullOrEmpty(ud.WriteProperty) == false)
                {
                    element.WriteAccess = new UIElementWriteAccess(
                        this.CheckProperty(descriptor, ud.WriteProperty,
                            ud.WriteValue == null ? typeof(bool) : null), ud.WriteValue ?? true);
                }
            }
            if (element.WriteAccess == null)
            {
                if (ud?.WriteProperty == null)
                {
                    // ReadOnlyAttribute(true) yields a write access built without a property or
                    // value. It applies only when UIAccessAttribute names no write property.
                    if (descriptor.GetAttribute<System.ComponentModel.ReadOnlyAttribute>()?.IsReadOnly ?? false)
                    {
                        element.WriteAccess = new UIElementWriteAccess();
                    }
                }
            }
            if (element.ReadAccess == null)
            {
                if (ud?.ReadProperty == null)
                {
                    // For Price this tries PriceCanRead and then a model-wide CanRead, both bool.
                    var property = this.GetRelatedPropertyName(descriptor, this.GetSuffixForCanRead(), true, typeof(bool));
                    if (property != null)
                    {
                        element.ReadAccess = new UIElementAccess(property, true);
                    }
                }
            }
            // Groups never get a CanWrite fallback; only properties do.
            if (element is UIProperty && element.WriteAccess == null)
            {
                if (ud?.WriteProperty == null)
                {
                    var property = this.GetRelatedPropertyName(descriptor, this.GetSuffixForCanWrite(), true, typeof(bool));
                    if (property != null)
                    {
                        element.WriteAccess = new UIElementWriteAccess(property, true);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the label from UILabelAttribute or as a default label. Empty parts are filled
        /// from related DisplayName and Link properties, and text otherwise from the descriptor's
        /// display name.
        /// </summary>
        protected virtual void FillElementLabel(UIElementBase element, UIModelPropertyDescriptor descriptor)
        {
            var ub = descriptor.GetAttribute<UILabelAttribute>();
            if (ub != null)
            {
                // Show set to false leaves Label null and skips every fallback. Callers such as
                // FillGroupLabel must allow for that.
                if (ub.Show == false)
                {
                    return;
                }
                // The nested initializers assign into the Display, Link and Style objects that the
                // UIElementLabel constructor supplies, rather than creating new ones.
                element.Label = new UIElementLabel()
                {
                    Display =
                    {
                        Text = ub.CustomText,
                        TextPropertyName = this.CheckProperty(descriptor, ub.NameProperty, null),
                        TextProvider = ub.GetNameDisplayProvider()
                    },
                    Link =
                    {
                        Link = ub.Link,
                        LinkCommandName = ub.LinkCommandName,
                        LinkPropertyName = this.CheckProperty(descriptor, ub.LinkProperty, null),
                        LinkProvider = ub.GetLinkProvider()
                    },
                    Style =
                    {
                        Color = ub.Color,
                        ColorPropertyName = ub.ColorProperty
                    }
                };
            }
            else
            {
                // Without the attribute, the default-label rule is asked only for properties;
                // groups always get a label here.
                if (element is UIProperty && this.HasLabelByDefault((UIProperty)element) == false)
                {
                    return;
                }
                element.Label = new UIElementLabel();
            }
            // An explicit NameProperty of empty string blocks the related lookup. The text still
            // falls back to the display name, because string.IsNullOrEmpty also treats it as
            // missing.
            if (element.Label.Display.IsEmpty == true)
            {
                if (element.Label.Display.TextPropertyName == null)
                {
                    element.Label.Display.TextPropertyName = this.GetRelatedPropertyName(descriptor, this.GetSuffixForDisplayName(), false, typeof(string));
                }
                if (string.IsNullOrEmpty(element.Label.Display.TextPropertyName) == true)
                {
                    element.Label.Display.Text = descriptor.UIDescriptor.DisplayName;
                }
            }
            // For Price the link is looked up as PriceLink, with no type restriction.
            if (element.Label.Link.IsEmpty == true)
            {
                if (element.Label.Link.LinkPropertyName == null)
                {
                    element.Label.Link.LinkPropertyName = this.GetRelatedPropertyName(descriptor, this.GetSuffixForLink(), false, null);
                }
            }
        }

        /// <summary>
        /// Copies UILayoutAttribute into a new layout. Negative Row or Column values leave the
        /// layout default in place. Spans are raised to at least 1 and sizes to at least 0; for
        /// example, RowSpan 0 becomes 1 and ColumnSize -5 becomes 0.
        /// </summary>
        protected virtual void FillElementLayout(UIElementBase element, UIModelPropertyDescriptor descriptor)
        {
            var ud = descriptor.Attributes.GetFirstOrDefault<UILayoutAttribute>();
            if (ud != null)
            {
                element.Layout = new UIElementLayout();
                element.Layout.Order = ud.Order;
                if (ud.Row >= 0)
                {
                    element.Layout.Row = ud.Row;
                }
                element.Layout.RowSpan = Math.Max(1, ud.RowSpan);
                element.Layout.RowSize = Math.Max(0, ud.RowSize);
                element.Layout.RowSizeMode = ud.RowSizeMode;
                if (ud.Column >= 0)
                {
                    element.Layout.Column = ud.Column;
                }
                element.Layout.ColumnSpan = Math.Max(1, ud.ColumnSpan);
                element.Layout.ColumnSize = Math.Max(0, ud.ColumnSize);
                element.Layout.ColumnSizeMode = ud.ColumnSizeMode;
            }
        }

        // Suffixes and names
        protected readonly string DefaultSuffixForDisplayName = "DisplayName";
        protected readonly string DefaultSuffixForLink = "Link";
        protected readonly string DefaultSuffixForValueLink = "ValueLink";
        protected readonly string DefaultSuffixForDescription = "Description";
        protected readonly string DefaultSuffixForDataSource = "DataSource";
        protected readonly string DefaultSuffixForCanRead = "CanRead";
        protected readonly string DefaultSuffixForCanWrite = "CanWrite";
        protected readonly string DefaultSuffixForStaticDisplay = "Display";
        protected readonly string DefaultSuffixForNumericUnit = "Unit";
        protected readonly string DefaultSuffixForNumericMinimum = "Minimum";
        protected readonly string DefaultSuffixForNumericMaximum = "Maximum";
        protected readonly string DefaultSuffixForNumericDecimalPlaces = "DecimalPlaces";
        protected readonly string DefaultSuffixForColor = "Color";

        /// <summary>
        /// Each suffix getter returns object, so an override may return a string, an
        /// IEnumerable&lt;string&gt; of alternatives tried in order, or null to turn that lookup
        /// off.
        /// </summary>
        protected virtual object GetSuffixForDisplayName()
        {
            return this.DefaultSuffixForDisplayName;
        }

        protected virtual object GetSuffixForLink()
        {
            return this.DefaultSuffixForLink;
        }

        protected virtual object GetSuffixForValueLink()
        {
            return this.DefaultSuffixForValueLink;
        }

        protected virtual object GetSuffixForDescription()
        {
            return this.DefaultSuffixForDescription;
        }

        protected virtual object GetSuffixForDataSource()
        {
            return this.DefaultSuffixForDataSource;
        }

        protected virtual object GetSuffixForCanRead()
        {
            return this.DefaultSuffixForCanRead;
        }

        protected virtual object GetSuffixForCanWrite()
        {
            return this.DefaultSuffixForCanWrite;
        }

        protected virtual object GetSuffixForStaticDisplay()
        {
            return this.DefaultSuffixForStaticDisplay;
        }

        protected virtual object GetSuffixForNumericUnit()
        {
            return this.DefaultSuffixForNumericUnit;
        }

        protected virtual object GetSuffixForNumericMinimum()
        {
            return this.DefaultSuffixForNumericMinimum;
        }

        protected virtual object GetSuffixForNumericMaximum()
        {
            return this.DefaultSuffixForNumericMaximum;
        }

        protected virtual object GetSuffixForNumericDecimalPlaces()
        {
            return this.DefaultSuffixForNumericDecimalPlaces;
        }

        protected virtual object GetSuffixForColor()
        {
            return this.DefaultSuffixForColor;
        }

        /// <summary>
        /// Finds a companion property for a described property, such as PriceUnit for Price. The
        /// lookup runs only when the property, model and resolver settings, taken in that order,
        /// are not explicitly false.
        /// </summary>
        protected virtual string GetRelatedPropertyName(UIModelPropertyDescriptor descriptor, object suffix, bool allowJustSuffixName, Type requiredType)
        {
            if (suffix == null)
            {
                return null;
            }

            // The first non-null setting decides. A property set to true overrides a model set to
            // false, and all three null means lookups stay enabled.
            if ((descriptor.UseRelatedProperties ?? descriptor.ModelDescriptor.UseRelatedProperties ?? this.UseRelatedProperties) == false)
            {
                return null;
            }

            var result = this.GetRelatedPropertyNameCore(descriptor.ModelDescriptor, descriptor.Name, suffix, allowJustSuffixName, requiredType);

            // A match on the property's own name is discarded. For example, a bool property
            // CanRead would otherwise be found as its own CanRead companion through the
            // bare-suffix fallback.
            if (result == descriptor.Name)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Variant for elements without a property descriptor, such as custom groups. Only the
        /// model and resolver settings apply.
        /// </summary>
        protected virtual string GetRelatedPropertyName(UIModelDescriptor modelDescriptor, string propertyName, object suffix, bool allowJustSuffixName, Type requiredType)
        {
            if (suffix == null)
            {
                return null;
            }

            if ((modelDescriptor.UseRelatedProperties ?? this.UseRelatedProperties) == false)
            {
                return null;
            }

            var result = this.GetRelatedPropertyNameCore(modelDescriptor, propertyName, suffix, allowJustSuffixName, requiredType);

            if (result == propertyName)
            {
                return null;
            }

            return result;
        }
        /// <summary>
        /// Tries name plus suffix first and, when allowed, the bare suffix. The requiredType
        /// argument is handed to the descriptor's GetProperty, and null is passed when any type
        /// will do.
        /// </summary>
        private string GetRelatedPropertyNameCore(UIModelDescriptor modelDescriptor, string propertyName, object suffix, bool allowJustSuffixName, Type requiredType)
        {
            if (suffix is string)
            {
                var propertyByDefSuffix = modelDescriptor.GetProperty(propertyName + (string)suffix, requiredType);
                if (propertyByDefSuffix != null)
                {
                    return propertyByDefSuffix.Name;
                }
                // Without allowJustSuffixName, a model-wide property such as Unit is never used as
                // a fallback.
                if (allowJustSuffixName == false)
                {
                    return null;
                }
                return modelDescriptor.GetProperty((string)suffix, requiredType)?.Name;
            }
            // With a list of suffixes, every name-plus-suffix candidate is tried before any bare
            // suffix. For ["Unit", "Units"] and Price the order is PriceUnit, PriceUnits, Unit,
            // Units.
            if (suffix is IEnumerable<string>)
            {
                foreach (var i in (IEnumerable<string>)suffix)
                {
                    var related = modelDescriptor.GetProperty(propertyName + i, requiredType);
                    if (related != null)
                    {
                        return related.Name;
                    }
                }
                if (allowJustSuffixName == true)
                {
                    foreach (var i in (IEnumerable<string>)suffix)
                    {
                        var related = modelDescriptor.GetProperty(i, requiredType);
                        if (related != null)
                        {
                            return related.Name;
                        }
                    }
                }
                return null;
            }
            // Any other suffix type throws, so overridden suffix getters must return a string, a
            // string sequence or null.
            throw new NotSupportedException("Suffix type '" + suffix.GetType().Name + "' is not supported.");
        }

        /// <summary>
        /// Validates a property name given in an attribute. Null means not given and is returned as
        /// null; empty is returned as empty; anything else must exist on the model and, when
        /// requiredType is set, have exactly that type.
        /// </summary>
        protected virtual string CheckProperty(UIModelPropertyDescriptor descriptor, string name, Type requiredType)
        {
            if (name == null)
            {
                return null;
            }
            // An empty name passes through unchecked. Callers treat it as set, so it still blocks
            // their related-property lookups.
            if (name.Length == 0)
            {
                return String.Empty;
            }
            var related = descriptor.ModelDescriptor.GetProperty(name);
            if (related != null)
            {
                // The type test is exact, so an int? property is rejected where typeof(int) is
                // required.
                if (requiredType != null && related.PropertyType != requiredType)
                {
                    throw new NotSupportedException("Property '" + name + "' can not be used as related property for '" + descriptor.Name + "' in specified meaning.");
                }
                return related.Name;
            }
            // An unknown name always throws here, so a misspelt attribute property name fails
            // while the model is being built.
            throw new Exception("Can not find property '" + name + "'.");
        }

        /// <summary>
        /// Wraps the model-level check so the error also names the property whose attribute
        /// referred to the command. The original exception is kept as the inner exception.
        /// </summary>
        protected virtual UIElementCommand CheckCommand(UIModelPropertyDescriptor descriptor, string name)
        {
            try
            {
                return this.CheckCommand(descriptor.ModelDescriptor, name);
            }
            catch (Exception ex)
            {
                throw new Exception("Can not find command '" + name + "' for property '" + descriptor.Name + "'.", ex);
            }
        }

        /// <summary>
        /// Null yields no command. Empty yields a command entry with an empty name and no command
        /// object. Any other name must exist on the model.
        /// </summary>
        protected virtual UIElementCommand CheckCommand(UIModelDescriptor modelDescriptor, string name)
        {
            if (name == null)
            {
                return null;
            }
            if (name.Length == 0)
            {
                return new UIElementCommand() { CommandName = String.Empty };
            }
            var command = modelDescriptor.GetCommand(name);
            if (command == null)
            {
                // A missing command throws, so every non-empty command name in the attributes must
                // match a model command.
                throw new Exception("Can not find command '" + name + "'.");
            }
            return new UIElementCommand()
            {
                CommandName = name,
                Command = command
            };
        }

    }
}
