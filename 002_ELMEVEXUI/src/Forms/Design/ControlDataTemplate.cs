/*
 * Keeps an application-wide set of replaceable control types, one static Type slot per UI role,
 * and builds new instances of them on demand. Each setter passes the new type to CheckControlType,
 * which throws unless the type is assignable to the role's interface or base class. Each Create
 * method hands the stored type to Activator.CreateInstance and casts the result to that interface.
 * Because the slots are static, replacing a type changes what every later Create call returns, so
 * replacements belong before any controls are built. CreateEditorControl maps a CLR data type to
 * one of the editor factories, and CreateControl adds a data binding from that editor to a
 * property of a source object.
 */
using System;
using System.Windows.Forms;
using ELMEVEX.Controls;
using ELMEVEX.Reflection;
using ELMEVEX.UI.Desktop.Controls.Charts;
using ELMEVEX.UI.Desktop.Controls.Common;
using ELMEVEX.UI.Desktop.Controls.Editors;
using ELMEVEX.UI.Desktop.Controls.Grids;
using ELMEVEX.UI.Desktop.Controls.Layouts;
using ELMEVEX.UI.Desktop.Controls.Navigation;
using ELMEVEX.UI.Desktop.Controls.Panels;
using ELMEVEX.UI.Desktop.Controls.Ribbon;
using ELMEVEX.UI.Desktop.Controls.Views;
using ELMEVEX.UI.Desktop.Controls.Widgets;
using ELMEVEX.UI.Desktop.Screens;
using ELMEVEX.UI.Forms.Controls.Common;
using ELMEVEX.UI.Forms.Controls.Editors;
using ELMEVEX.UI.Forms.Controls.Grids;
using ELMEVEX.UI.Forms.Controls.Layouts;
using ELMEVEX.UI.Forms.Controls.Panels;
using ELMEVEX.UI.Forms.Controls.Views;
using ELMEVEX.UI.Forms.Controls.Widgets;
using ELMEVEX.UI.Forms.Screens;
using ELMEVEX.UI.Forms.Windows;
using ELMEVEX.Utils;
using IButtonControl = ELMEVEX.UI.Desktop.Controls.Common.IButtonControl;

namespace ELMEVEX.UI.Forms.Design
{
    /// <summary>
    /// Static, so there is one set of slots per application domain and no way to reset them; a
    /// replaced type stays in effect until another setter call replaces it.
    /// </summary>
    public static class ControlDataTemplate
    {
        #region Windows
        /// <summary>
        /// Starts as DynamicForm, so created windows carry a DynamicViewManager and its key
        /// handling unless a host registers another Form subclass.
        /// </summary>
        private static Type _dynamicWindowType = typeof(DynamicForm);
        public static Type DynamicWindowType
        {
            get { return _dynamicWindowType; }
            set
            {
                // Checked against the Form class rather than an interface; IsAssignableFrom
                // accepts Form itself or any subclass, so a plain Form also passes.
                CheckControlType(value, typeof(Form));
                _dynamicWindowType = value;
            }
        }

        /// <summary>
        /// DynamicWindowType needs a public parameterless constructor, or Activator.CreateInstance
        /// throws MissingMethodException; the cast to Form cannot fail because the setter already
        /// ruled out non-Form types.
        /// </summary>
        public static Form CreateDynamicWindow()
        {
            return (Form)Activator.CreateInstance(DynamicWindowType);
        }
        #endregion
        #region Ribbon
        /// <summary>
        /// These three ribbon slots have no default and stay null until a host sets them; calling a
        /// matching Create method first makes Activator.CreateInstance throw ArgumentNullException.
        /// </summary>
        private static Type _ribbonControlType;
        private static Type _backstageViewControlType;
        private static Type _recentViewControlType;
        public static Type RibbonControlType
        {
            get { return _ribbonControlType; }
            set
            {
                CheckControlType(value, typeof(IRibbonControl));
                _ribbonControlType = value;
            }
        }
        public static Type BackstageViewControlType
        {
            get { return _backstageViewControlType; }
            set
            {
                CheckControlType(value, typeof(IBackstageViewControl));
                _backstageViewControlType = value;
            }
        }
        public static Type RecentViewControlType
        {
            get { return _recentViewControlType; }
            set
            {
                CheckControlType(value, typeof(IRecentViewControl));
                _recentViewControlType = value;
            }
        }

        /// <summary>
        /// Nothing is cached: with RibbonControlType set, two calls return two separate instances.
        /// </summary>
        public static IRibbonControl CreateRibbonControl()
        {
            return (IRibbonControl)Activator.CreateInstance(RibbonControlType);
        }

        public static IBackstageViewControl CreateBackstageViewControl()
        {
            return (IBackstageViewControl)Activator.CreateInstance(BackstageViewControlType);
        }

        public static IRecentViewControl CreateRecentViewControl()
        {
            return (IRecentViewControl)Activator.CreateInstance(RecentViewControlType);
        }
        #endregion
        #region Navigation
        /// <summary>
        /// No default, so CreateNavBarControl throws ArgumentNullException until NavBarControlType
        /// is assigned.
        /// </summary>
        private static Type _navBarControlType;
        /// <summary>
        /// Separate from _tabbedControlType in the Panels region, although both accept
        /// ITabbedControl. Navigation tabs default to ViewTabPanel, general tabbed panels default
        /// to TabPanel, and replacing one slot does not affect the other.
        /// </summary>
        private static Type _navTabbedControlType = typeof(ViewTabPanel);
        public static Type NavBarControlType
        {
            get { return _navBarControlType; }
            set
            {
                CheckControlType(value, typeof(INavBarControl));
                _navBarControlType = value;
            }
        }
        public static Type NavTabbedControlType
        {
            get { return _navTabbedControlType; }
            set
            {
                CheckControlType(value, typeof(ITabbedControl));
                _navTabbedControlType = value;
            }
        }
        public static INavBarControl CreateNavBarControl()
        {
            return (INavBarControl)Activator.CreateInstance(NavBarControlType);
        }
        public static ITabbedControl CreateNavTabbedControl()
        {
            return (ITabbedControl)Activator.CreateInstance(NavTabbedControlType);
        }
        #endregion
        #region Grids
        /// <summary>
        /// Only the flat grid has a default; the tree list and pivot slots start null and must be
        /// set before their Create methods are called.
        /// </summary>
        private static Type _gridControlType = typeof(GridControl);
        private static Type _treeListControlType;
        private static Type _pivotControlType;
        public static Type GridControlType
        {
            get { return _gridControlType; }
            set
            {
                CheckControlType(value, typeof(IGridControl));
                _gridControlType = value;
            }
        }
        public static Type TreeListControlType
        {
            get { return _treeListControlType; }
            set
            {
                CheckControlType(value, typeof(ITreeListControl));
                _treeListControlType = value;
            }
        }
        public static Type PivotControlType
        {
            get { return _pivotControlType; }
            set
            {
                CheckControlType(value, typeof(IPivotControl));
                _pivotControlType = value;
            }
        }

        public static IGridControl CreateGridControl()
        {
            return (IGridControl)Activator.CreateInstance(GridControlType);
        }

        public static ITreeListControl CreateTreeListControl()
        {
            return (ITreeListControl)Activator.CreateInstance(TreeListControlType);
        }

        public static IPivotControl CreatePivotControl()
        {
            return (IPivotControl)Activator.CreateInstance(PivotControlType);
        }
        #endregion

        #region Panels
        /// <summary>
        /// Named without the Type suffix, unlike its siblings, but it holds a type in the same way.
        /// This slot and the split container slot both start null.
        /// </summary>
        private static Type _dockDocumentManager;
        private static Type _splitContainerControlType;
        private static Type _tabbedControlType = typeof(TabPanel);
        private static Type _groupPanelControlType = typeof(BoxPanel);
        private static Type _frameControlType = typeof(FrameControl);
        public static Type DockDocumentManager
        {
            get { return _dockDocumentManager; }
            set
            {
                CheckControlType(value, typeof(IDockDocumentManager));
                _dockDocumentManager = value;
            }
        }
        public static Type SplitContainerControlType
        {
            get { return _splitContainerControlType; }
            set
            {
                CheckControlType(value, typeof(ISplitContainerControl));
                _splitContainerControlType = value;
            }
        }
        public static Type TabbedControlType
        {
            get { return _tabbedControlType; }
            set
            {
                CheckControlType(value, typeof(ITabbedControl));
                _tabbedControlType = value;
            }
        }
        public static Type GroupPanelControlType
        {
            get { return _groupPanelControlType; }
            set
            {
                CheckControlType(value, typeof(IGroupPanelControl));
                _groupPanelControlType = value;
            }
        }
        public static Type FrameControlType
        {
            get { return _frameControlType; }
            set
            {
                CheckControlType(value, typeof(IFrameControl));
                _frameControlType = value;
            }
        }

        /// <summary>
        /// Unlike the other factories, this one passes an argument to Activator.CreateInstance. The
        /// registered type therefore needs a public constructor whose single parameter accepts a
        /// ContainerControl, and the container is passed through unchanged.
        /// </summary>
        public static IDockDocumentManager CreateDockDocumentManager(ContainerControl containerControl)
        {
            return (IDockDocumentManager)Activator.CreateInstance(DockDocumentManager, containerControl);
        }
        public static ISplitContainerControl CreateSplitContainerControl()
        {
            return (ISplitContainerControl)Activator.CreateInstance(SplitContainerControlType);
        }
        public static ITabbedControl CreateTabbedControl()
        {
            return (ITabbedControl)Activator.CreateInstance(TabbedControlType);
        }
        public static IGroupPanelControl CreateGroupPanelControl()
        {
            return (IGroupPanelControl)Activator.CreateInstance(GroupPanelControlType);
        }
        /// <summary>
        /// Builds a BoxPanel directly and ignores GroupPanelControlType, so a replacement group
        /// panel type is not used for borderless panels. ShowBorder is set by the object
        /// initializer after construction.
        /// </summary>
        public static IGroupPanelControl CreateGroupPanelControlWithoutBorder()
        {
            return new BoxPanel { ShowBorder = false };
        }
        public static IFrameControl CreateFrameControl()
        {
            return (IFrameControl)Activator.CreateInstance(FrameControlType);
        }
        #endregion
        #region Layouts
        /// <summary>
        /// All four layout slots have defaults, so the layout factories work without any setup.
        /// </summary>
        private static Type _stackLayoutControlType = typeof(StackLayoutControl);
        private static Type _wrapLayoutControlType = typeof(WrapLayoutControl);
        private static Type _gridLayoutControlType = typeof(GridLayoutControl);
        private static Type _absoluteLayoutControlType = typeof(AbsoluteLayoutControl);
        public static Type StackLayoutControlType
        {
            get { return _stackLayoutControlType; }
            set
            {
                CheckControlType(value, typeof(IStackLayoutControl));
                _stackLayoutControlType = value;
            }
        }
        public static Type WrapLayoutControlType
        {
            get { return _wrapLayoutControlType; }
            set
            {
                CheckControlType(value, typeof(IWrapLayoutControl));
                _wrapLayoutControlType = value;
            }
        }
        public static Type GridLayoutControlType
        {
            get { return _gridLayoutControlType; }
            set
            {
                CheckControlType(value, typeof(IGridLayoutControl));
                _gridLayoutControlType = value;
            }
        }
        public static Type AbsoluteLayoutControlType
        {
            get { return _absoluteLayoutControlType; }
            set
            {
                CheckControlType(value, typeof(IAbsoluteLayoutControl));
                _absoluteLayoutControlType = value;
            }
        }

        public static IStackLayoutControl CreateStackLayoutControl()
        {
            return (IStackLayoutControl)Activator.CreateInstance(StackLayoutControlType);
        }
        public static IWrapLayoutControl CreateWrapLayoutControl()
        {
            return (IWrapLayoutControl)Activator.CreateInstance(WrapLayoutControlType);
        }
        public static IGridLayoutControl CreateGridLayoutControl()
        {
            return (IGridLayoutControl)Activator.CreateInstance(GridLayoutControlType);
        }
        public static IAbsoluteLayoutControl CreateAbsoluteLayoutControl()
        {
            return (IAbsoluteLayoutControl)Activator.CreateInstance(AbsoluteLayoutControlType);
        } 
        #endregion

        #region Widgets
        /// <summary>
        /// Both progress bar slots have defaults. The marquee slot is checked against its own
        /// interface, so a progress bar type is accepted there only if it also implements
        /// IMarqueeProgressBarControl.
        /// </summary>
        private static Type _progressBarControlType = typeof(ProgressBarControl);
        private static Type _marqueeProgressBarControlType = typeof(MarqueeProgressBarControl);
        public static Type ProgressBarControlType
        {
            get { return _progressBarControlType; }
            set
            {
                CheckControlType(value, typeof(IProgressBarControl));
                _progressBarControlType = value;
            }
        }
        public static Type MarqueeProgressBarControlType
        {
            get { return _marqueeProgressBarControlType; }
            set
            {
                CheckControlType(value, typeof(IMarqueeProgressBarControl));
                _marqueeProgressBarControlType = value;
            }
        }

        public static IProgressBarControl CreateProgressBarControl()
        {
            return (IProgressBarControl)Activator.CreateInstance(ProgressBarControlType);
        }
        public static IMarqueeProgressBarControl CreateMarqueeProgressBarControl()
        {
            return (IMarqueeProgressBarControl)Activator.CreateInstance(MarqueeProgressBarControlType);
        }
        #endregion
        #region Charts
        /// <summary>
        /// No default; CreateChartControl throws ArgumentNullException until ChartControlType is
        /// set.
        /// </summary>
        private static Type _chartControlType;

        public static Type ChartControlType
        {
            get { return _chartControlType; }
            set
            {
                CheckControlType(value, typeof(IChartControl));
                _chartControlType = value;
            }
        }

        public static IChartControl CreateChartControl()
        {
            return (IChartControl)Activator.CreateInstance(ChartControlType);
        } 
        #endregion
        #region Screens
        private static Type _waitScreenType = typeof(WaitScreen);
        /// <summary>
        /// Defaults to ProgressScreen, and any replacement must implement
        /// IExecutionPlanProgressScreen.
        /// </summary>
        private static Type _executionPlanProgressScreenType = typeof(ProgressScreen);
        public static Type WaitScreenType
        {
            get { return _waitScreenType; }
            set
            {
                CheckControlType(value, typeof(IWaitScreen));
                _waitScreenType = value;
            }
        }
        public static Type ExecutionPlanProgressScreenType
        {
            get { return _executionPlanProgressScreenType; }
            set
            {
                CheckControlType(value, typeof(IExecutionPlanProgressScreen));
                _executionPlanProgressScreenType = value;
            }
        }

        public static IWaitScreen CreateWaitScreen()
        {
            return (IWaitScreen)Activator.CreateInstance(WaitScreenType);
        }
        public static IExecutionPlanProgressScreen CreateExecutionPlanProgressScreen()
        {
            return (IExecutionPlanProgressScreen)Activator.CreateInstance(ExecutionPlanProgressScreenType);
        } 
        #endregion

        #region TrackBar
        /// <summary>
        /// No default; CreateTrackBarControl fails until a type implementing ITrackBarControl is
        /// registered.
        /// </summary>
        private static Type _trackBarControlType;
        public static Type TrackBarControlType
        {
            get { return _trackBarControlType; }
            set
            {
                CheckControlType(value, typeof(ITrackBarControl));
                _trackBarControlType = value;
            }
        }

        public static ITrackBarControl CreateTrackBarControl()
        {
            return (ITrackBarControl)Activator.CreateInstance(TrackBarControlType);
        } 
        #endregion

        #region Common
        /// <summary>
        /// The property for this slot is named PlaceholderControl rather than
        /// PlaceholderControlType. It still returns a Type, which CreatePlaceholderControl
        /// instantiates.
        /// </summary>
        private static Type _placeholderControl = typeof(PlaceholderControl);
        /// <summary>
        /// Labels default to SimpleLink; a replacement must implement ILabelControl.
        /// </summary>
        private static Type _labelControlType = typeof(SimpleLink);
        private static Type _staticControlType = typeof(StaticControl);
        private static Type _buttonControlType = typeof(ButtonControl);
        public static Type PlaceholderControl
        {
            get { return _placeholderControl; }
            set
            {
                CheckControlType(value, typeof(IPlaceholderControl));
                _placeholderControl = value;
            }
        }
        public static Type LabelControlType
        {
            get { return _labelControlType; }
            set
            {
                CheckControlType(value, typeof(ILabelControl));
                _labelControlType = value;
            }
        }
        public static Type StaticControlType
        {
            get { return _staticControlType; }
            set
            {
                CheckControlType(value, typeof(IStaticControl));
                _staticControlType = value;
            }
        }
        public static Type ButtonControlType
        {
            get { return _buttonControlType; }
            set
            {
                // IButtonControl here is the alias declared at the top of the file for the
                // Desktop.Controls.Common interface, not System.Windows.Forms.IButtonControl, so
                // types that implement only the WinForms interface are rejected.
                CheckControlType(value, typeof(IButtonControl));
                _buttonControlType = value;
            }
        }


        public static IPlaceholderControl CreatePlaceholderControl()
        {
            return (IPlaceholderControl)Activator.CreateInstance(PlaceholderControl);
        }
        public static ILabelControl CreateLabelControl()
        {
            return (ILabelControl)Activator.CreateInstance(LabelControlType);
        }
        public static IStaticControl CreateStaticControl()
        {
            return (IStaticControl)Activator.CreateInstance(StaticControlType);
        }
        public static IButtonControl CreateButtonControl()
        {
            return (IButtonControl)Activator.CreateInstance(ButtonControlType);
        } 
        #endregion
        #region Editors
        /// <summary>
        /// Every editor slot except the token editor has a default, so CreateEditorControl works
        /// without setup for every data type it handles.
        /// </summary>
        private static Type _numericControlType = typeof(NumericEditControl);
        private static Type _textEditControlType = typeof(TextEditControl);
        private static Type _textAreaEditControlType = typeof(TextAreaEditControl);
        private static Type _codeAreaEditControlType = typeof(CodeTextBox);
        private static Type _imageEditControlType = typeof(ImageEditControl);
        private static Type _checkEditControlType = typeof(CheckEditControl);
        private static Type _dateTimeEditControlType = typeof(DateTimeEditControl);
        private static Type _dateTimeRangeEditControlType = typeof(DateTimeRangeEditControl);
        private static Type _timeSpanEditControlType = typeof(TimeSpanEditControl);
        private static Type _comboBoxEditControlType = typeof(NullableComboBox);
        /// <summary>
        /// No default; CreateTokenEditControl throws ArgumentNullException until a type is
        /// assigned, and CreateEditorControl never calls it.
        /// </summary>
        private static Type _tokenEditControlType;
        public static Type NumericControlType
        {
            get { return _numericControlType; }
            set
            {
                CheckControlType(value, typeof(INumericEditControl));
                _numericControlType = value;
            }
        }
        public static Type TextEditControlType
        {
            get { return _textEditControlType; }
            set
            {
                CheckControlType(value, typeof(ITextEditControl));
                _textEditControlType = value;
            }
        }
        public static Type TextAreaEditControlType
        {
            get { return _textAreaEditControlType; }
            set
            {
                CheckControlType(value, typeof(ITextAreaEditControl));
                _textAreaEditControlType = value;
            }
        }
        public static Type CodeAreaEditControlType
        {
            get { return _codeAreaEditControlType; }
            set
            {
                CheckControlType(value, typeof(ICodeAreaEditControl));
                _codeAreaEditControlType = value;
            }
        }
        public static Type ImageEditControlType
        {
            get { return _imageEditControlType; }
            set
            {
                CheckControlType(value, typeof(IImageEditControl));
                _imageEditControlType = value;
            }
        }
        public static Type CheckEditControlType
        {
            get { return _checkEditControlType; }
            set
            {
                CheckControlType(value, typeof(ICheckEditControl));
                _checkEditControlType = value;
            }
        }
        public static Type DateTimeEditControlType
        {
            get { return _dateTimeEditControlType; }
            set
            {
                CheckControlType(value, typeof(IDateTimeEditControl));
                _dateTimeEditControlType = value;
            }
        }
        public static Type DateTimeRangeEditControlType
        {
            get { return _dateTimeRangeEditControlType; }
            set
            {
                CheckControlType(value, typeof(IDateTimeRangeEditControl));
                _dateTimeRangeEditControlType = value;
            }
        }
        public static Type TimeSpanEditControlType
        {
            get { return _timeSpanEditControlType; }
            set
            {
                CheckControlType(value, typeof(ITimeSpanEditControl));
                _timeSpanEditControlType = value;
            }
        }
        public static Type ComboBoxEditControlType
        {
            get { return _comboBoxEditControlType; }
            set
            {
                CheckControlType(value, typeof(IComboBoxEditControl));
                _comboBoxEditControlType = value;
            }
        }
        public static Type TokenEditControlType
        {
            get { return _tokenEditControlType; }
            set
            {
                CheckControlType(value, typeof(ITokenEditControl));
                _tokenEditControlType = value;
            }
        }

        /// <summary>
        /// CreateEditorControl calls these editor factories, so replacing a slot such as
        /// NumericControlType also changes the editor that CreateControl builds for numeric
        /// properties.
        /// </summary>
        public static INumericEditControl CreateNumericControl()
        {
            return (INumericEditControl)Activator.CreateInstance(NumericControlType);
        }
        public static ITextEditControl CreateTextEditControl()
        {
            return (ITextEditControl)Activator.CreateInstance(TextEditControlType);
        }
        public static ITextAreaEditControl CreateTextAreaEditControl()
        {
            return (ITextAreaEditControl)Activator.CreateInstance(TextAreaEditControlType);
        }
        public static ICodeAreaEditControl CreateCodeAreaEditControl()
        {
            return (ICodeAreaEditControl)Activator.CreateInstance(CodeAreaEditControlType);
        }
        public static IImageEditControl CreateImageEditControl()
        {
            return (IImageEditControl)Activator.CreateInstance(ImageEditControlType);
        }
        public static ICheckEditControl CreateCheckEditControl()
        {
            return (ICheckEditControl)Activator.CreateInstance(CheckEditControlType);
        }
        public static IDateTimeEditControl CreateDateTimeEditControl()
        {
            return (IDateTimeEditControl)Activator.CreateInstance(DateTimeEditControlType);
        }
        public static IDateTimeRangeEditControl CreateDateTimeRangeEditControl()
        {
            return (IDateTimeRangeEditControl)Activator.CreateInstance(DateTimeRangeEditControlType);
        }
        public static ITimeSpanEditControl CreateTimeSpanEditControl()
        {
            return (ITimeSpanEditControl)Activator.CreateInstance(TimeSpanEditControlType);
        }
        public static IComboBoxEditControl CreateComboBoxEditControl()
        {
            return (IComboBoxEditControl)Activator.CreateInstance(ComboBoxEditControlType);
        }
        public static ITokenEditControl CreateTokenEditControl()
        {
            return (ITokenEditControl)Activator.CreateInstance(TokenEditControlType);
        }
        /// <summary>
        /// Picks an editor from the TypeCode of dataType and returns a new, unbound instance;
        /// CreateControl binds it afterwards. Type.GetTypeCode reports an enum by its underlying
        /// integer type, so an enum gets a numeric editor. Nullable&lt;T&gt; and other structs
        /// report Object and are rejected unless they are DateTimeRange or TimeSpan.
        /// </summary>
        public static IEditControl CreateEditorControl(Type dataType)
        {
            switch (Type.GetTypeCode(dataType))
            {
                // Type.GetTypeCode returns Empty for a null dataType, so null is rejected here
                // with an ArgumentException that has no message.
                case TypeCode.Empty:
                    throw new ArgumentException();
                // Only two Object-coded types are supported; any other class or struct, including
                // nullable primitives such as int?, reaches the ArgumentException below.
                case TypeCode.Object:
                    if (dataType == typeof(DateTimeRange))
                    {
                        return CreateDateTimeRangeEditControl();
                    }
                    if (dataType == typeof(TimeSpan))
                    {
                        return CreateTimeSpanEditControl();
                    }

                    throw new ArgumentException();
                case TypeCode.Boolean:
                    return CreateCheckEditControl();
                case TypeCode.Char:
                    // Char has no editor of its own, so a text editor limited to one character is
                    // used.
                    ITextEditControl character = CreateTextEditControl();
                    character.MaximumLength = 1;
                    return character;
                case TypeCode.DateTime:
                    return CreateDateTimeEditControl();
                case TypeCode.String:
                    return CreateTextEditControl();
                // Reached by every remaining TypeCode: the eight integer types, Decimal, Single,
                // Double and DBNull. DBNull matches no inner case, so it keeps Minimum 0 and the
                // control's own Maximum.
                default:
                    INumericEditControl numeric = CreateNumericControl();
                    // The minimum defaults to 0, and signed types set their own lower bound below.
                    // For example, sbyte allows -128 to 127.
                    numeric.Minimum = decimal.Zero;
                    // Sets the bounds from the CLR type's range, converted to decimal. For
                    // example, Int16 gives Minimum -32768 and Maximum 32767, while UInt16 keeps
                    // Minimum 0 from above and gets Maximum 65535. The integer cases leave
                    // DecimalPlaces at the control's default.
                    switch (Type.GetTypeCode(dataType))
                    {
                        case TypeCode.SByte:
                            numeric.Minimum = sbyte.MinValue;
                            numeric.Maximum = sbyte.MaxValue;
                            break;
                        case TypeCode.Byte:
                            numeric.Maximum = byte.MaxValue;
                            break;
                        case TypeCode.Int16:
                            numeric.Minimum = short.MinValue;
                            numeric.Maximum = short.MaxValue;
                            break;
                        case TypeCode.UInt16:
                            numeric.Maximum = ushort.MaxValue;
                            break;
                        case TypeCode.Int32:
                            numeric.Minimum = int.MinValue;
                            numeric.Maximum = int.MaxValue;
                            break;
                        case TypeCode.UInt32:
                            numeric.Maximum = uint.MaxValue;
                            break;
                        case TypeCode.Int64:
                            numeric.Minimum = long.MinValue;
                            numeric.Maximum = long.MaxValue;
                            break;
                        // ulong.MaxValue, 18446744073709551615, fits exactly in decimal, so the
                        // bound loses no precision.
                        case TypeCode.UInt64:
                            numeric.Maximum = ulong.MaxValue;
                            break;
                        // For decimal data these bounds are the type's own full range, so nothing
                        // is clamped; four decimal places are shown.
                        case TypeCode.Decimal:
                            numeric.Minimum = decimal.MinValue;
                            numeric.Maximum = decimal.MaxValue;
                            numeric.DecimalPlaces = 4;
                            break;
                        // The float and double ranges are wider than decimal's, so their bounds
                        // are clamped to decimal.MinValue and decimal.MaxValue, about plus or
                        // minus 7.9e28, and the editor's range stops there.
                        case TypeCode.Single:
                            numeric.Minimum = decimal.MinValue;
                            numeric.Maximum = decimal.MaxValue;
                            numeric.DecimalPlaces = 4;
                            break;
                        case TypeCode.Double:
                            numeric.Minimum = decimal.MinValue;
                            numeric.Maximum = decimal.MaxValue;
                            numeric.DecimalPlaces = 4;
                            break;
                    }
                    return numeric;
            }
        }
        #endregion

        #region Views
        /// <summary>
        /// All three view slots start with concrete types, so their Create methods work without
        /// setup.
        /// </summary>
        private static Type _dynamicViewControlType = typeof(DynamicView);
        private static Type _objectBrowserControlType = typeof(ObjectBrowserControl);
        private static Type _scrollViewControlType = typeof(ScrollViewControl);
        public static Type DynamicViewControlType
        {
            get { return _dynamicViewControlType; }
            set
            {
                CheckControlType(value, typeof(IDynamicViewControl));
                _dynamicViewControlType = value;
            }
        }
        public static Type ObjectBrowserControlType
        {
            get { return _objectBrowserControlType; }
            set
            {
                CheckControlType(value, typeof(IObjectBrowserControl));
                _objectBrowserControlType = value;
            }
        }
        public static Type ScrollViewControlType
        {
            get { return _scrollViewControlType; }
            set
            {
                CheckControlType(value, typeof(IScrollViewControl));
                _scrollViewControlType = value;
            }
        }


        public static IDynamicViewControl CreateDynamicViewControl()
        {
            return (IDynamicViewControl)Activator.CreateInstance(DynamicViewControlType);
        }
        public static IObjectBrowserControl CreateObjectBrowserControl()
        {
            return (IObjectBrowserControl)Activator.CreateInstance(ObjectBrowserControlType);
        }
        public static IScrollViewControl CreateScrollViewControl()
        {
            return (IScrollViewControl)Activator.CreateInstance(ScrollViewControlType);
        } 
        #endregion

        /// <summary>
        /// Shared validator for every setter. It passes value to Guard.ArgumentNotNull before
        /// calling IsAssignableFrom, then requires that a variable of controlInterface could hold
        /// an instance of value. It does not look for a constructor, so an accepted type such as an
        /// abstract class, or one with only parameterised constructors, can still fail later in
        /// Activator.CreateInstance.
        /// </summary>
        private static void CheckControlType(Type value, Type controlInterface)
        {
            Guard.ArgumentNotNull(value, "value");
            if (!controlInterface.IsAssignableFrom(value))
            {
                // The message uses the short type names, and the parameter name reported is
                // "value", matching the setters' implicit parameter.
                throw new ArgumentException("Type " + value.Name + " not implementing " + controlInterface.Name + ".", nameof(value));
            }
        }

        /// <summary>
        /// Looks up the property on the runtime type of dataSource, not a declared type, and passes
        /// its PropertyType to the three-argument overload.
        /// </summary>
        public static Control CreateControl(object dataSource, string propertyName)
        {
            Guard.ArgumentNotNull(dataSource, "dataSource");
            Guard.ArgumentNotNull(propertyName, "propertyName");
            return CreateControl(Property.Get(dataSource.GetType(), propertyName, false, true).PropertyType, dataSource, propertyName);
        }

        /// <summary>
        /// Builds the editor for propertyType and binds it. propertyType is not compared with the
        /// property's real type, so the caller must pass a type the binding can convert to and
        /// from.
        /// </summary>
        public static Control CreateControl(Type propertyType, object dataSource, string propertyName)
        {
            Guard.ArgumentNotNull(propertyType, "propertyType");
            Guard.ArgumentNotNull(dataSource, "dataSource");
            Guard.ArgumentNotNull(propertyName, "propertyName");
            // The editor interface is cast to Control, so every editor type reachable from
            // CreateEditorControl must also derive from Control, or this cast throws
            // InvalidCastException.
            Control retval = (Control)CreateEditorControl(propertyType);
            // Binds the control's Value property to propertyName on dataSource with formatting
            // enabled, so the control must expose a property named Value. OnPropertyChanged writes
            // each change of Value back to the source at once instead of waiting for validation.
            retval.DataBindings.Add("Value", dataSource, propertyName, true, DataSourceUpdateMode.OnPropertyChanged);
            return retval;
        }
    }
}
