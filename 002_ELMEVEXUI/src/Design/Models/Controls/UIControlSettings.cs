/*
 * Describes how each kind of form control is configured, as plain settings objects with no
 * behaviour beyond defaults and a few guarded setters. The abstract UIControlSettings holds the
 * lists every kind shares: control-to-model member bindings, control-event-to-command bindings,
 * fixed property values, commands and extensions. Each subclass pins Kind to one UIControlKind
 * value and adds its own options, so Kind alone tells the subclasses apart. Binding and
 * custom-setting records are immutable and check their arguments once, in their constructors. The
 * string settings keep their minimum and maximum line counts ordered whichever one is set.
 */
using System;
using System.Collections.Generic;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Commands;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.UI.Desktop.Controls.Editors;
using ELMEVEX.UI.Desktop.Controls.Grids;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Design.Models.Controls {
    /// <summary>
    /// Values returned by UIControlSettings.Kind; each subclass in this file returns exactly one of
    /// them from a get-only override, and no two of these subclasses share a value.
    /// </summary>
    public enum UIControlKind {
        Boolean,
        Numeric,
        String,
        DateTime,
        TimeSpan,
        Image,
        Dictionary,
        Static,
        List,
        View,
        Custom,
        Button,
        Map,
        Web
    }

    /// <summary>
    /// Adds nothing to the base lists and style; only Kind distinguishes it.
    /// </summary>
    public class UIButtonControlSettings : UIControlSettings {

        public override UIControlKind Kind {
            get { return UIControlKind.Button; }
        }
    }

    /// <summary>
    /// Links a control event name to a command. Both arguments pass through Guard checks before
    /// either property is assigned, and neither property has a setter, so the pair cannot change
    /// after construction.
    /// </summary>
    public class UIControlCommandBinding {

        public UIControlCommandBinding(string controlEventName, UIElementCommand command) {
            Guard.ArgumentIsNotNullOrEmpty(controlEventName, nameof(controlEventName));
            Guard.ArgumentNotNull(command, nameof(command));

            ControlEventName = controlEventName;
            Command = command;
        }

        public string ControlEventName { get; }

        public UIElementCommand Command { get; }
    }
    public class UIImageControlSettings : UIControlSettings {

        public override UIControlKind Kind {
            get { return UIControlKind.Image; }
        }
    }
    /// <summary>
    /// ShowHeader starts false, like every bool auto-property without an initializer.
    /// </summary>
    public class UIViewControlSettings : UIControlSettings {

        public override UIControlKind Kind {
            get { return UIControlKind.View; }
        }

        public bool ShowHeader { get; set; }
    }

    /// <summary>
    /// ThreeState starts false.
    /// </summary>
    public class UIBooleanControlSettings : UIControlSettings {

        public override UIControlKind Kind {
            get { return UIControlKind.Boolean; }
        }

        public bool ThreeState { get; set; }
    }

    /// <summary>
    /// Shared base for every control kind. All five collections are created in the constructor and
    /// exposed get-only, so on a new instance none is null and callers change their contents rather
    /// than replacing them. Style has a setter and starts null. The constructor is protected, so
    /// only subclasses build instances.
    /// </summary>
    public abstract class UIControlSettings {

        public abstract UIControlKind Kind { get; }

        public IList<UIControlBinding> CustomBindings { get; }

        public IList<UIControlCommandBinding> CustomCommandsBindings { get; }

        public IList<UIControlCustomSetting> CustomSettings { get; }

        public IList<UIElementCommand> CustomCommands { get; }

        public IList<UIElementExtension> Extensions { get; }

        public UIElementStyle Style { get; set; }

        protected UIControlSettings() {
            CustomBindings = new List<UIControlBinding>();
            CustomCommandsBindings = new List<UIControlCommandBinding>();
            CustomSettings = new List<UIControlCustomSetting>();
            CustomCommands = new List<UIElementCommand>();
            Extensions = new List<UIElementExtension>();
        }

    }
    /// <summary>
    /// Only controlMember is checked; modelMember and oneWayBinding are stored exactly as given, so
    /// ModelMember may be null or empty.
    /// </summary>
    public class UIControlBinding {

        public UIControlBinding(string controlMember, string modelMember, bool oneWayBinding) {
            Guard.ArgumentIsNotNullOrEmpty(controlMember, nameof(controlMember));

            ControlMember = controlMember;
            ModelMember = modelMember;
            OneWayBinding = oneWayBinding;
        }

        public string ControlMember { get; }

        public string ModelMember { get; }

        public bool OneWayBinding { get; }
    }

    /// <summary>
    /// Holds a fixed value for a named control member. The name is checked by Guard; Value may be
    /// any object, including null.
    /// </summary>
    public class UIControlCustomSetting {

        public UIControlCustomSetting(string controlMember, object value) {
            Guard.ArgumentIsNotNullOrEmpty(controlMember, nameof(controlMember));

            ControlMember = controlMember;
            Value = value;
        }

        public string ControlMember { get; }

        public object Value { get; }
    }
    /// <summary>
    /// ControlTemplate and ControlInstance are set independently and both start null; nothing here
    /// requires one or the other.
    /// </summary>
    public class UICustomControlSettings : UIControlSettings {

        public override UIControlKind Kind {
            get { return UIControlKind.Custom; }
        }

        public Type ControlTemplate { get; set; }

        public object ControlInstance { get; set; }

        public string ControlValuePropertyName { get; set; }

        public bool OneWayBinding { get; set; }
    }

    /// <summary>
    /// AllowNull starts false and DateTimeType starts at its enum's zero value.
    /// </summary>
    public class UIDateTimeControlSettings : UIControlSettings {

        public override UIControlKind Kind {
            get { return UIControlKind.DateTime; }
        }

        public UIDateTimeType DateTimeType { get; set; }

        public bool AllowNull { get; set; }
    }

    /// <summary>
    /// The data source can be given directly in DataSource or named in DataSourcePropertyName;
    /// nothing here makes them exclusive. AllowNull and Tokens start false.
    /// </summary>
    public class UIDictionaryControlSettings : UIControlSettings {

        public override UIControlKind Kind {
            get { return UIControlKind.Dictionary; }
        }

        public object DataSource { get; set; }

        public string DataSourcePropertyName { get; set; }

        public string ValueMember { get; set; }

        public string DisplayMember { get; set; }

        public IDisplayProvider DisplayProvider { get; set; }

        public bool AllowNull { get; set; }

        public bool Tokens { get; set; }
    }

    /// <summary>
    /// Defaults differ from the other kinds: ShowMenu and ShowDetails start true, ViewType starts
    /// at List and SelectMode at ManyRecords. ReadOnly, Editable and ShowFind start false.
    /// </summary>
    public class UIListControlSettings : UIControlSettings {

        public override UIControlKind Kind {
            get { return UIControlKind.List; }
        }

        public bool ReadOnly { get; set; }

        public bool Editable { get; set; }

        public bool ShowFind { get; set; }

        public string FindFilterTextProperty { get; set; }

        public bool ShowMenu { get; set; } = true;

        public bool ShowDetails { get; set; } = true;

        public UIListViewType ViewType { get; set; } = UIListViewType.List;

        public UIListSelectMode SelectMode { get; set; } = UIListSelectMode.ManyRecords;

        /// <summary>
        /// ParentMember must be non-empty, plus at least one of KeyMember or ChildNodesMember.
        /// Example: ParentMember "P" with only ChildNodesMember "C" gives true; empty ParentMember
        /// gives false whatever the others hold.
        /// </summary>
        public bool IsTreeMode {
            get {
                return !string.IsNullOrEmpty(ParentMember) && (!string.IsNullOrEmpty(KeyMember) || !string.IsNullOrEmpty(ChildNodesMember));
            }
        }

        public string KeyMember { get; set; }

        public string ParentMember { get; set; }

        public string ChildNodesMember { get; set; }

        public string FocusedRowPropertyName { get; set; }

        public string SelectedRowsPropertyName { get; set; }

        public UIElementCommand InsertCommand { get; set; }

        public UIElementCommand InsertChildCommand { get; set; }

        public UIElementCommand DeleteCommand { get; set; }

        public UIElementCommand EnterCommand { get; set; }

        public ILinkResolver LinkResolver { get; set; }

    }
    /// <summary>
    /// DecimalPlaces starts at 0 and AllowNull at false; Minimum and Maximum start null.
    /// </summary>
    public class UINumericControlSettings : UIControlSettings {

        public override UIControlKind Kind {
            get { return UIControlKind.Numeric; }
        }

        public UINumericViewType ViewType { get; set; }

        /// <summary>
        /// True if any of the three unit sources is present. Example: Unit null, UnitPropertyName
        /// "" and UnitDisplayProvider set gives true; all three empty or null gives false.
        /// </summary>
        public bool HasUnit {
            get { return !string.IsNullOrEmpty(Unit) || !string.IsNullOrEmpty(UnitPropertyName) || UnitDisplayProvider != null; }
        }

        public string Unit { get; set; }

        public string UnitPropertyName { get; set; }

        public IDisplayProvider UnitDisplayProvider { get; set; }

        public int DecimalPlaces { get; set; }

        public string DecimalPlacesPropertyName { get; set; }

        /// <summary>
        /// Starts at 1 so a freshly created setting steps by whole units.
        /// </summary>
        public decimal Increment { get; set; } = 1M;

        /// <summary>
        /// Typed as object rather than decimal, so it can be left null; MinimumPropertyName and
        /// MaximumPropertyName are separate strings and are not checked against these values.
        /// </summary>
        public object Minimum { get; set; }

        public string MinimumPropertyName { get; set; }

        public object Maximum { get; set; }

        public string MaximumPropertyName { get; set; }

        public bool AllowNull { get; set; }
    }

    /// <summary>
    /// CustomDisplay and Link are initialised to new instances, so they are non-null unless a
    /// caller assigns null.
    /// </summary>
    public class UIStaticControlSettings : UIControlSettings {

        public override UIControlKind Kind {
            get { return UIControlKind.Static; }
        }

        public virtual UIStaticType StaticType { get; set; }

        public UI.HorizontalAlignment HorizontalAlignment {
            get; set;
        }

        public UIElementDisplay CustomDisplay { get; set; } = new UIElementDisplay();

        public UIElementLink Link { get; set; } = new UIElementLink();
    }

    /// <summary>
    /// The line-count setters keep MinimumLineCount &lt;= MaximumLineCount by moving the other
    /// bound, so the last value set always wins.
    /// </summary>
    public class UIStringControlSettings : UIControlSettings {

        internal const int DefaultMinimumLineCount = 3;

        internal const int DefaultMaximumLineCount = 10;

        /// <summary>
        /// Starts at short.MaxValue, 32767. Each setter below runs its Guard check before writing
        /// the field.
        /// </summary>
        private int _maximumLength = short.MaxValue;

        private int _minimumLineCount = DefaultMinimumLineCount;

        private int _maximumLineCount = DefaultMaximumLineCount;

        public override UIControlKind Kind {
            get { return UIControlKind.String; }
        }

        public UIStringType StringType { get; set; }

        public string CodeSyntax { get; set; }

        public int MaximumLength {
            get { return _maximumLength; }
            set {

                ELMEVEX.Utils.Guard.ArgumentPositive(value, nameof(value));

                _maximumLength = value;
            }
        }

        /// <summary>
        /// If the new minimum exceeds the maximum, the maximum is raised to match. Example: with
        /// the default maximum 10, setting 15 leaves both at 15.
        /// </summary>
        public int MinimumLineCount {
            get { return _minimumLineCount; }
            set {

                ELMEVEX.Utils.Guard.ArgumentPositive(value, nameof(value));

                _minimumLineCount = value;
                if (_minimumLineCount > _maximumLineCount) {
                    _maximumLineCount = _minimumLineCount;
                }
            }
        }

        /// <summary>
        /// If the new maximum falls below the minimum, the minimum is lowered to match. Example:
        /// minimum 15 and maximum 15, then setting 12 leaves both at 12; order of assignment
        /// therefore matters.
        /// </summary>
        public int MaximumLineCount {
            get { return _maximumLineCount; }
            set {

                ELMEVEX.Utils.Guard.ArgumentPositive(value, nameof(value));

                _maximumLineCount = value;
                if (_minimumLineCount > _maximumLineCount) {
                    _minimumLineCount = _maximumLineCount;
                }
            }
        }

        public UIStringAlignment HorizontalAlignment { get; set; }

        /// <summary>
        /// True only for the Multiline and Code string types; every other StringType counts as
        /// single-line.
        /// </summary>
        public bool IsMultiline {
            get { return StringType == UIStringType.Multiline || StringType == UIStringType.Code; }
        }
    }
    /// <summary>
    /// Precision starts at Minutes rather than the enum's zero value; AllowNull starts false.
    /// </summary>
    public class UITimeSpanControlSettings : UIControlSettings {

        public override UIControlKind Kind {
            get { return UIControlKind.TimeSpan; }
        }

        public UITimeSpanType TimeSpanType { get; set; }

        public UITimeSpanPrecision Precision { get; set; } = UITimeSpanPrecision.Minutes;

        public bool AllowNull { get; set; }
    }
}
