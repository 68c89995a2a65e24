/*
 * Builds UI controls for a platform. The core editors and layout pieces are abstract, so every
 * concrete factory must supply them. The optional controls, managers and screens return null
 * unless a subclass overrides them, so a caller can get null back. CreateEditorControl picks an
 * editor for a CLR data type through those creation methods and then sets limits on it, such as
 * maximum length, three-state or numeric range. CreateControl with a data source finds the named
 * property's type by reflection and hands it to the abstract overload, and CheckControlType lets
 * subclasses reject a type that lacks a required interface.
 */
using System;
using System.Linq;
using System.Reflection;
using ELMEVEX.ComponentModel;
using ELMEVEX.Drawing;
using ELMEVEX.Threading;
using ELMEVEX.UI.ComponentModel;
using ELMEVEX.UI.Design;
using ELMEVEX.UI.Design.Models;
using ELMEVEX.Reflection;
using ELMEVEX.UI.Desktop;
using ELMEVEX.UI.Desktop.Controls;
using ELMEVEX.UI.Desktop.Controls.Charts;
using ELMEVEX.UI.Desktop.Controls.Common;
using ELMEVEX.UI.Desktop.Controls.Editors;
using ELMEVEX.UI.Desktop.Controls.Features;
using ELMEVEX.UI.Desktop.Controls.Grids;
using ELMEVEX.UI.Desktop.Controls.Layouts;
using ELMEVEX.UI.Desktop.Controls.Navigation;
using ELMEVEX.UI.Desktop.Controls.Panels;
using ELMEVEX.UI.Desktop.Controls.Ribbon;
using ELMEVEX.UI.Desktop.Controls.Views;
using ELMEVEX.UI.Desktop.Controls.Widgets;
using ELMEVEX.UI.Desktop.Screens;
using ELMEVEX.UI.Forms.Design;
using ELMEVEX.Utils;
using IRecentViewControl = ELMEVEX.UI.Desktop.Controls.Ribbon.IRecentViewControl;

namespace ELMEVEX.UI.Forms.Design
{
    public abstract class ControlFactoryBase : IControlFactory
    {
        /// <inheritdoc />
        public abstract IGroupPanelControl CreateGroupPanelControl();

        /// <inheritdoc />
        public abstract IGridLayoutControl CreateGridLayoutControl();

        /// <inheritdoc />
        public abstract IPlaceholderControl CreatePlaceholderControl();

        /// <inheritdoc />
        public abstract ILabelControl CreateLabelControl();

        /// <inheritdoc />
        public abstract IStaticControl CreateStaticControl();

        /// <inheritdoc />
        public abstract IButtonControl CreateButtonControl();

        /// <inheritdoc />
        public abstract ISearchBarControl CreateSearchBarControl();

        /// <inheritdoc />
        public abstract ITextEditControl CreateTextEditControl();

        /// <inheritdoc />
        public abstract ITextAreaEditControl CreateTextAreaEditControl();

        /// <inheritdoc />
        public abstract ICheckEditControl CreateCheckEditControl();

        /// <inheritdoc />
        public abstract IDateTimeEditControl CreateDateTimeEditControl();

        /// <inheritdoc />
        public abstract IComboBoxEditControl CreateComboBoxEditControl();

        /// <inheritdoc />
        public abstract IDynamicViewControl CreateDynamicViewControl();

        /// <inheritdoc />
        public abstract Object CreateControl(Type propertyType, Object dataSource, String propertyName);

        /// <inheritdoc />
        public virtual IDynamicViewManager CreateDynamicViewManager(object container)
        {
            // The base ignores container and returns no manager; only an override can return one.
            return null;
        }

        /// <inheritdoc />
        public virtual IDynamicWindow CreateDynamicWindow()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IDynamicViewContainer CreateDynamicWindowCore()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IRibbonControl CreateRibbonControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IBackstageViewControl CreateBackstageViewControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IRecentViewControl CreateRecentViewControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual INavBarControl CreateNavBarControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual ITabbedControl CreateNavTabbedControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IGridControl CreateGridControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual ITreeListControl CreateTreeListControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IPivotControl CreatePivotControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IDockDocumentManager CreateDockDocumentManager(Object containerControl)
        {
            // As with CreateDynamicViewManager, containerControl is ignored here and null comes
            // back until an override supplies a manager.
            return null;
        }

        /// <inheritdoc />
        public virtual ISplitContainerControl CreateSplitContainerControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual ITabbedControl CreateTabbedControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IGroupPanelControl CreateGroupPanelControlWithoutBorder()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IFrameControl CreateFrameControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IStackLayoutControl CreateStackLayoutControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IWrapLayoutControl CreateWrapLayoutControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IAbsoluteLayoutControl CreateAbsoluteLayoutControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IProgressBarControl CreateProgressBarControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IMarqueeProgressBarControl CreateMarqueeProgressBarControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IChartControl CreateChartControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IWaitScreen CreateWaitScreen()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IExecutionPlanProgressScreen CreateExecutionPlanProgressScreen()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual ITrackBarControl CreateTrackBarControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual ICodeAreaEditControl CreateCodeAreaEditControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual ISwitchEditControl CreateSwitchEditControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IDateTimeRangeEditControl CreateDateTimeRangeEditControl()
        {
            // CreateEditorControl returns this for DateTimeRange data, so without an override that
            // method yields null for such data.
            return null;
        }

        /// <inheritdoc />
        public virtual IDateEditControl CreateDateEditControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual ITimeSpanEditControl CreateTimeSpanEditControl()
        {
            // CreateEditorControl returns this for TimeSpan data, so without an override that
            // method yields null for it.
            return null;
        }

        /// <inheritdoc />
        public virtual INumericEditControl CreateNumericControl()
        {
            // CreateEditorControl calls this for every numeric type code and sets Minimum on the
            // result at once, so an override is needed before numeric editors can be made.
            return null;
        }

        /// <inheritdoc />
        public virtual IImageEditControl CreateImageEditControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual ITreeComboBoxEditControl CreateTreeComboBoxEditControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual ILookupEditControl CreateLookupEditControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual ITokenEditControl CreateTokenEditControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IEditControl CreateEditorControl(Type dataType)
        {
            // Checked before the type-code switch so a nullable Boolean gets a three-state check
            // box, whose third state can stand for null, instead of whatever the switch would
            // choose.
            if (dataType == typeof(Nullable<Boolean>))
            {
                var c = CreateCheckEditControl();
                c.ThreeState = true;
                return c;
            }

            // The switch below returns or throws for each non-numeric code it names; every other
            // code falls out of it and gets the numeric editor built after it.
            var type = DataHelper.GetTypeCode(dataType);
            switch (type)
            {
                case TypeCode.Empty:
                    // A type whose code is Empty gets no editor; this ArgumentException carries no
                    // message or parameter name.
                    throw new ArgumentException();

                case TypeCode.Boolean:
                    // A plain Boolean gets a check box without ThreeState being set, unlike the
                    // nullable case above.
                    return CreateCheckEditControl();

                case TypeCode.Char:
                    {
                        var e = CreateTextEditControl();
                        // A Char holds one character, so the text editor is capped at a length of
                        // 1.
                        e.MaximumLength = 1;
                        return e;
                    }

                case TypeCode.DateTime:
                    // DateTime always gets the combined date-time editor; CreateDateEditControl is
                    // never chosen by this method.
                    return CreateDateTimeEditControl();

                case TypeCode.String:
                    return CreateTextEditControl();

                case TypeCode.Object:
                    {
                        // Object covers non-primitive types; only DateTimeRange and TimeSpan are
                        // recognised here, and any other object type goes on to the throw below.
                        if (dataType == typeof (DateTimeRange))
                            return CreateDateTimeRangeEditControl();
                        if (dataType == typeof (TimeSpan))
                            return CreateTimeSpanEditControl();
                    }
                    // Reached by every Object-coded type not matched above; as with Empty, the
                    // exception has no message.
                    throw new ArgumentException();
            }

            // One numeric editor serves all remaining codes; the second switch only adjusts its
            // bounds and decimal places.
            var n = CreateNumericControl();
            // Minimum is zero by default; signed types set their own minimum below.
            n.Minimum = Decimal.Zero;

            switch (type)
            {
                // Signed integer types overwrite both bounds; for SByte the range becomes -128 to
                // 127.
                case TypeCode.SByte:
                    // Maximum is the largest value of the type.
                    n.Maximum = SByte.MaxValue;
                    n.Minimum = SByte.MinValue;
                    break;

                // Unsigned types set only Maximum and keep the zero Minimum set above, so Byte
                // gives 0 to 255.
                case TypeCode.Byte:
                    n.Maximum = Byte.MaxValue;
                    break;

                case TypeCode.Int16:
                    n.Maximum = Int16.MaxValue;
                    n.Minimum = Int16.MinValue;
                    break;

                case TypeCode.UInt16:
                    n.Maximum = UInt16.MaxValue;
                    break;

                case TypeCode.Int32:
                    n.Maximum = Int32.MaxValue;
                    n.Minimum = Int32.MinValue;
                    break;

                case TypeCode.UInt32:
                    n.Maximum = UInt32.MaxValue;
                    break;

                case TypeCode.Int64:
                    n.Maximum = Int64.MaxValue;
                    n.Minimum = Int64.MinValue;
                    break;

                // UInt64.MaxValue, 18446744073709551615, fits in Decimal exactly, so unlike Single
                // and Double no clamping is needed.
                case TypeCode.UInt64:
                    n.Maximum = UInt64.MaxValue;
                    break;

                // Decimal keeps its full range; four decimal places are set here and for Single
                // and Double, while integer types leave DecimalPlaces as the control had it.
                case TypeCode.Decimal:
                    n.Maximum = Decimal.MaxValue;
                    n.Minimum = Decimal.MinValue;
                    n.DecimalPlaces = 4;
                    break;

                case TypeCode.Single:
                    // Single.MaxValue, about 3.4E38, is far above Decimal's limit of about 7.9E28,
                    // so Math.Min always picks the literal and the cast to Decimal gets that
                    // bounded value instead of Single.MaxValue.
                    n.Maximum = (Decimal) Math.Min(7.9228163E28F, Single.MaxValue);
                    // Minimum mirrors Maximum, giving a range symmetric around zero.
                    n.Minimum = -n.Maximum;
                    n.DecimalPlaces = 4;
                    break;

                case TypeCode.Double:
                    // Same clamping for Double, whose MaxValue of about 1.8E308 also exceeds
                    // Decimal's range, so the double literal is always the value cast.
                    n.Maximum = (Decimal) Math.Min(7.9228162514264338E28D, Double.MaxValue);
                    n.Minimum = -n.Maximum;
                    n.DecimalPlaces = 4;
                    break;
            }

            // For a code that reaches here but that neither switch names, the editor keeps Minimum
            // zero and whatever Maximum the control started with.
            return n;
        }
        /// <inheritdoc />
        public virtual IObjectBrowserControl CreateObjectBrowserControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IScrollViewControl CreateScrollViewControl()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IWebViewControl CreateWebView()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IMapViewControl CreateMapView()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual IToolTipManager CreateToolTipManager()
        {
            return null;
        }

        /// <inheritdoc />
        public virtual Object CreateControl(Object dataSource, String propertyName)
        {
            Guard.ArgumentNotNull(dataSource, nameof(dataSource));
            Guard.ArgumentNotNull(propertyName, nameof(propertyName));

            // The property is looked up on the runtime type of dataSource, not on any declared
            // type the caller holds.
            var type = dataSource.GetType();
            var property = Property.Get(type, propertyName, false, false);

            // Only the property's declared type goes on, with the source and name, so the abstract
            // overload decides the control; the property's current value is not read here.
            return CreateControl(property.PropertyType, dataSource, propertyName);
        }

        /// <summary>
        /// Helper for subclasses given a control type: value must be non-null and implement or
        /// derive from controlInterface, otherwise an ArgumentException names both, e.g. "Type
        /// MyButton not implementing IButtonControl.".
        /// </summary>
        protected static void CheckControlType(Type value, Type controlInterface)
        {
            Guard.ArgumentNotNull(value, nameof(value));

            if (!controlInterface.GetTypeInfo().IsAssignableFrom(value.GetTypeInfo()))
                throw new ArgumentException("Type " + value.Name + " not implementing " + controlInterface.Name + ".", nameof(value));
        }
    }
}
