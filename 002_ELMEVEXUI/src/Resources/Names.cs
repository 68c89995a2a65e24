namespace ELMEVEX.UI.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Этот класс был автоматически создан StronglyTypedResourceBuilder
    // класс с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX, а затем перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Names {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Names() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ELMEVEX.UI.ResourcesClasses.Names", typeof(Names).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   подстановок ресурсов с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Custom.
        /// </summary>
        public static string DateRangePicker_Custom {
            get {
                return ResourceManager.GetString("DateRangePicker_Custom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Custom range.
        /// </summary>
        public static string DateRangePicker_CustomRange {
            get {
                return ResourceManager.GetString("DateRangePicker_CustomRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на From today.
        /// </summary>
        public static string DateRangePicker_FromToday {
            get {
                return ResourceManager.GetString("DateRangePicker_FromToday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на From today until end of the year.
        /// </summary>
        public static string DateRangePicker_FromTodayUntilEndOfTheYear {
            get {
                return ResourceManager.GetString("DateRangePicker_FromTodayUntilEndOfTheYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на From year start until today.
        /// </summary>
        public static string DateRangePicker_FromYearStartUntilToday {
            get {
                return ResourceManager.GetString("DateRangePicker_FromYearStartUntilToday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Infinity.
        /// </summary>
        public static string DateRangePicker_Infinity {
            get {
                return ResourceManager.GetString("DateRangePicker_Infinity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Last month.
        /// </summary>
        public static string DateRangePicker_LastMonth {
            get {
                return ResourceManager.GetString("DateRangePicker_LastMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Last week.
        /// </summary>
        public static string DateRangePicker_LastWeek {
            get {
                return ResourceManager.GetString("DateRangePicker_LastWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Last year.
        /// </summary>
        public static string DateRangePicker_LastYear {
            get {
                return ResourceManager.GetString("DateRangePicker_LastYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shift to next month.
        /// </summary>
        public static string DateRangePicker_ShiftToNextMonth {
            get {
                return ResourceManager.GetString("DateRangePicker_ShiftToNextMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shift to next week.
        /// </summary>
        public static string DateRangePicker_ShiftToNextWeek {
            get {
                return ResourceManager.GetString("DateRangePicker_ShiftToNextWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shift to next year.
        /// </summary>
        public static string DateRangePicker_ShiftToNextYear {
            get {
                return ResourceManager.GetString("DateRangePicker_ShiftToNextYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shift to previous month.
        /// </summary>
        public static string DateRangePicker_ShiftToPreviousMonth {
            get {
                return ResourceManager.GetString("DateRangePicker_ShiftToPreviousMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shift to previous week.
        /// </summary>
        public static string DateRangePicker_ShiftToPreviousWeek {
            get {
                return ResourceManager.GetString("DateRangePicker_ShiftToPreviousWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shift to previous year.
        /// </summary>
        public static string DateRangePicker_ShiftToPreviousYear {
            get {
                return ResourceManager.GetString("DateRangePicker_ShiftToPreviousYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This month.
        /// </summary>
        public static string DateRangePicker_ThisMonth {
            get {
                return ResourceManager.GetString("DateRangePicker_ThisMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This week.
        /// </summary>
        public static string DateRangePicker_ThisWeek {
            get {
                return ResourceManager.GetString("DateRangePicker_ThisWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This year.
        /// </summary>
        public static string DateRangePicker_ThisYear {
            get {
                return ResourceManager.GetString("DateRangePicker_ThisYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Today.
        /// </summary>
        public static string DateRangePicker_Today {
            get {
                return ResourceManager.GetString("DateRangePicker_Today", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tomorrow.
        /// </summary>
        public static string DateRangePicker_Tomorrow {
            get {
                return ResourceManager.GetString("DateRangePicker_Tomorrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Until today.
        /// </summary>
        public static string DateRangePicker_UntilToday {
            get {
                return ResourceManager.GetString("DateRangePicker_UntilToday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Yesterday.
        /// </summary>
        public static string DateRangePicker_Yesterday {
            get {
                return ResourceManager.GetString("DateRangePicker_Yesterday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на End moved.
        /// </summary>
        public static string DateTimeRangePickerCustomViewModel_Offset {
            get {
                return ResourceManager.GetString("DateTimeRangePickerCustomViewModel_Offset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Range.
        /// </summary>
        public static string DateTimeRangePickerCustomViewModel_Range {
            get {
                return ResourceManager.GetString("DateTimeRangePickerCustomViewModel_Range", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Range type.
        /// </summary>
        public static string DateTimeRangePickerCustomViewModel_RangeType {
            get {
                return ResourceManager.GetString("DateTimeRangePickerCustomViewModel_RangeType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Both borders.
        /// </summary>
        public static string DateTimeRangePickerCustomViewModel_Size {
            get {
                return ResourceManager.GetString("DateTimeRangePickerCustomViewModel_Size", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Show details....
        /// </summary>
        public static string ExceptionBox_ShowDetails {
            get {
                return ResourceManager.GetString("ExceptionBox_ShowDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Browser Descriptions.
        /// </summary>
        public static string ExceptionViewModel_ContextBrowserGroup {
            get {
                return ResourceManager.GetString("ExceptionViewModel_ContextBrowserGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Copy to Clipboard.
        /// </summary>
        public static string ExceptionViewModel_CopyToClipboard {
            get {
                return ResourceManager.GetString("ExceptionViewModel_CopyToClipboard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Exception Descriptions.
        /// </summary>
        public static string ExceptionViewModel_ExceptionBrowserGroup {
            get {
                return ResourceManager.GetString("ExceptionViewModel_ExceptionBrowserGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Exception Information.
        /// </summary>
        public static string ExceptionViewModel_GeneralErrorGroup {
            get {
                return ResourceManager.GetString("ExceptionViewModel_GeneralErrorGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на General Information.
        /// </summary>
        public static string ExceptionViewModel_GeneralGroup {
            get {
                return ResourceManager.GetString("ExceptionViewModel_GeneralGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Save to file.
        /// </summary>
        public static string ExceptionViewModel_SaveToFile {
            get {
                return ResourceManager.GetString("ExceptionViewModel_SaveToFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Stack Trace.
        /// </summary>
        public static string ExceptionViewModel_StackTraceGroup {
            get {
                return ResourceManager.GetString("ExceptionViewModel_StackTraceGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на System Information.
        /// </summary>
        public static string ExceptionViewModel_SystemInformationGroup {
            get {
                return ResourceManager.GetString("ExceptionViewModel_SystemInformationGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bucket content filled.
        /// </summary>
        public static string ResourceView_BucketContentFilled {
            get {
                return ResourceManager.GetString("ResourceView_BucketContentFilled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Is bucket header visible.
        /// </summary>
        public static string ResourceView_IsBucketHeaderVisible {
            get {
                return ResourceManager.GetString("ResourceView_IsBucketHeaderVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Is column summary visible.
        /// </summary>
        public static string ResourceView_IsColumnSummaryVisible {
            get {
                return ResourceManager.GetString("ResourceView_IsColumnSummaryVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Is row summary visible.
        /// </summary>
        public static string ResourceView_IsRowSummaryVisible {
            get {
                return ResourceManager.GetString("ResourceView_IsRowSummaryVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Vertical bucket content.
        /// </summary>
        public static string ResourceView_VerticalBucketContent {
            get {
                return ResourceManager.GetString("ResourceView_VerticalBucketContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Exact colors.
        /// </summary>
        public static string SchedulerControl_ExactColors {
            get {
                return ResourceManager.GetString("SchedulerControl_ExactColors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Exact dates.
        /// </summary>
        public static string SchedulerControl_ExactDates {
            get {
                return ResourceManager.GetString("SchedulerControl_ExactDates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fade not selected or not connected.
        /// </summary>
        public static string SchedulerControl_FadeNotSelectedOrNotConnected {
            get {
                return ResourceManager.GetString("SchedulerControl_FadeNotSelectedOrNotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Gant connections.
        /// </summary>
        public static string SchedulerControl_GantConnections {
            get {
                return ResourceManager.GetString("SchedulerControl_GantConnections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Header size.
        /// </summary>
        public static string SchedulerControl_HeaderSize {
            get {
                return ResourceManager.GetString("SchedulerControl_HeaderSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Minimal size.
        /// </summary>
        public static string SchedulerControl_MinimalSize {
            get {
                return ResourceManager.GetString("SchedulerControl_MinimalSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Scale.
        /// </summary>
        public static string SchedulerControl_Scale {
            get {
                return ResourceManager.GetString("SchedulerControl_Scale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Show inner lines.
        /// </summary>
        public static string SchedulerControl_ShowInnerLines {
            get {
                return ResourceManager.GetString("SchedulerControl_ShowInnerLines", resourceCulture);
            }
        }
    }
}
