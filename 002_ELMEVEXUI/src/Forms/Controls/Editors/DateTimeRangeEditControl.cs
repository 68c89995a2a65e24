/*
 * Edits a date range through two date pickers and a menu button. The stored range in _value is
 * what the control holds; RefreshDateTimes copies its interval into the pickers, and an edit in
 * either picker builds a new range from both pickers and writes it back through Value. The button
 * opens a context menu with preset ranges, commands that shift the current range, and a custom
 * entry that opens a dialog over a nested view model. Each of these paths ends in the Value
 * setter, which refreshes the pickers and raises ValueChanged only when the new range differs from
 * the stored one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ELMEVEX.ComponentModel;
using ELMEVEX.UI.Attributes;
using ELMEVEX.UI.Desktop;
using ELMEVEX.UI.Desktop.Controls.Editors;
using ELMEVEX.UI.Desktop.Controls.Common;
using ELMEVEX.UI.Desktop.Controls;

namespace ELMEVEX.UI.Forms.Controls.Editors
{
	using Res = Resources.Names;

    /// <summary>
    /// A date time range edit control.
    /// </summary>
    [DefaultProperty("Value")]
    public partial class DateTimeRangeEditControl : UserControl, IDateTimeRangeEditControl, IFramedContentControl
    {
        #region Contants

        private static readonly Dictionary<DateTimeRange, string> s_dictionary = new Dictionary<DateTimeRange, string>()
        {
            { new DateTimeRange(DateTimePart.Day, 0), Res.DateRangePicker_Today },
            { new DateTimeRange(DateTimePart.Day, -1), Res.DateRangePicker_Yesterday },
            { new DateTimeRange(DateTimePart.Day, 1), Res.DateRangePicker_Tomorrow },
            { new DateTimeRange(DateTimePart.Week, 0), Res.DateRangePicker_ThisWeek },
            { new DateTimeRange(DateTimePart.Week, -1), Res.DateRangePicker_LastWeek },
            { new DateTimeRange(DateTimePart.Month, 0), Res.DateRangePicker_ThisMonth },
            { new DateTimeRange(DateTimePart.Month, -1), Res.DateRangePicker_LastMonth },
            { new DateTimeRange(DateTimePart.Year, 0), Res.DateRangePicker_ThisYear },
            { new DateTimeRange(DateTimePart.Year, -1), Res.DateRangePicker_LastYear },
            { new DateTimeRange(DateTimePart.Year, false, 1, DateTimePart.Day), Res.DateRangePicker_FromYearStartUntilToday },
            { new DateTimeRange(DateTimePart.Year, true, 1, DateTimePart.Day), Res.DateRangePicker_FromTodayUntilEndOfTheYear },
            { new DateTimeRange(DateTimePart.Day, 0, 1, false, true), Res.DateRangePicker_FromToday },
            { new DateTimeRange(DateTimePart.Day, 0, 1, true, false), Res.DateRangePicker_UntilToday },
            { default(DateTimeRange), Res.DateRangePicker_Infinity }
        };

        #endregion

        #region Nested Classes

        /// <summary>
        /// View model for the custom-range dialog, which UIManager.CreateDynamicWindow builds from
        /// it; the dialog's result is read back through Range, which is built from RangeType,
        /// Offset and Size.
        /// </summary>
        [UINavigationMenu("@Ok", "@Cancel")]
        [UIController()]
        [UIWindowMinimalSize(400, 200)]
        [UIDisplay(typeof(Res))]
        private class DateTimeRangePickerCustomViewModel : TreeRelationModel
        {
            #region Fields

            /// <summary>
            /// Starts at 1 so the first value shown already meets the [Range(1, 10000)] bound on
            /// Size.
            /// </summary>
            int _size = 1;
            DateTimePart _rangeType;
            int _offset;
            IList<NamedValue<DateTimePart>> _dateTimePartSource;

            #endregion

            #region Properties

            [Browsable(false)]
            public IList<NamedValue<DateTimePart>> DateTimePartSource
            {
                get
                {
                    // Built on first read and kept, so later reads return the same list instance
                    // for this model.
                    if (_dateTimePartSource == null)
                        _dateTimePartSource = new List<NamedValue<DateTimePart>>
                        {
                            new NamedValue<DateTimePart>(DateTimePart.Day, Core.Resources.Names.Day),
                            new NamedValue<DateTimePart>(DateTimePart.Week, Core.Resources.Names.Week),
                            new NamedValue<DateTimePart>(DateTimePart.Month, Core.Resources.Names.Month),
                            new NamedValue<DateTimePart>(DateTimePart.Year, Core.Resources.Names.Year)
                        };
                    return _dateTimePartSource;
                }
            }

            [UILayout(Row = 0)]
            [UIDictionary("DateTimePartSource", ValueMember = nameof(NamedValue<DateTimePart>.Value), DisplayMember = nameof(NamedValue<DateTimePart>.Name))]
            public DateTimePart RangeType
            {
                get { return this._rangeType; }
                set { this.SetValue(nameof(RangeType), ref this._rangeType, value); }
            }

            [UILayout(Row = 1)]
            [Range(-10000, 10000)]
            public int Offset
            {
                get { return _offset; }
                set { SetValue(nameof(Offset), ref _offset, value); }
            }

            [UILayout(Row = 2)]
            [Range(1, 10000)]
            public int Size
            {
                get { return _size; }
                set { SetValue(nameof(Size), ref _size, value); }
            }

            [UILayout(Row = 3)]
            public DateTimeRange Range
            {
                // Has no backing field: each read builds a new range from the current RangeType,
                // Offset and Size, so it always reflects the latest dialog edits.
                get { return new DateTimeRange(RangeType, Offset, Size); }
            }

            #endregion

            #region Methods

            /// <summary>
            /// Returns the custom-range caption whatever the field values are.
            /// </summary>
            public override string ToString()
            {
                return Res.DateRangePicker_CustomRange;
            }

            #endregion
        }

        #endregion

        #region Fields

        /// <summary>
        /// Holds the selected range; the pickers only show the interval derived from it and are
        /// reset from it on every read of Value.
        /// </summary>
        private DateTimeRange _value;
        private IControlLayout _layout;

        #endregion

        #region Events

        public event EventHandler ValueChanged;

        #endregion

        #region Properties

        IControlLayout IControl.Layout
        {
            get { return _layout ?? (_layout = new Helpers.ControlLayout(this)); }
        }

        object IFramedContentControl.Content 
        {
            get { return this.DTP_Start; } 
        }

        object IEditControl.Value
        { 
            get { return this.Value; }
            set { this.Value = (DateTimeRange)value; }
        }

        public DateTimeRange Value
        {
            get
            {
                // Each read re-syncs both pickers from _value before returning it; _value itself
                // is not changed.
                this.RefreshDateTimes();
                return this._value;
            }
            set
            {
                // Assigning an equal range is a no-op with no refresh and no event. For example,
                // in the constructor _value is already default, so assigning default changes
                // nothing.
                if (!this._value.Equals(value))
                {
                    this._value = value;
                    this.RefreshDateTimes();
                    this.ValueChanged.Call(this);
                }
            }
        }

		public DateTime Minimum
		{
			get { return this.DTP_Start.MinDate; }
			// Both pickers get the same bound (End first, then Start), while the getter reads only
			// the start picker.
			set { this.DTP_End.MinDate = this.DTP_Start.MinDate = value; }
		}

		public DateTime Maximum
		{
			get { return this.DTP_Start.MaxDate; }
			set { this.DTP_End.MaxDate = this.DTP_Start.MaxDate = value; }
		}

		public bool ReadOnly
		{
			get { return !this.DTP_Start.Enabled; }
			// Locks both pickers and the menu button together; the getter checks only the start
			// picker.
			set { this.DTP_Start.Enabled = this.DTP_End.Enabled = this.B_Range.Enabled = !value; }
		}

        object IEditControl.Color { get; set; }

        /// <summary>
        /// Defaults to the whole DateTime span. When it differs from DateTimeInterval.Full,
        /// CMS_ItemClicked clips open-ended presets to this interval before storing them.
        /// </summary>
        public DateTimeInterval InfinityInterval { get; set; } = new DateTimeInterval(DateTime.MinValue, DateTime.MaxValue);

		#endregion

		#region Constructors

		public DateTimeRangeEditControl()
		{
			this.InitializeComponent();
			// Keeps the button out of the tab order, so Tab moves from one picker to the other.
			this.B_Range.TabStop = false;
			// The widest range a picker takes (Mono rejects DateTime.MinValue/MaxValue here).
			this.DTP_Start.MinDate = DateTimePicker.MinimumDateTime;
			this.DTP_Start.MaxDate = DateTimePicker.MaximumDateTime;
			this.DTP_End.MinDate = DateTimePicker.MinimumDateTime;
			this.DTP_End.MaxDate = DateTimePicker.MaximumDateTime;
			this.Value = default(DateTimeRange);
            // Needed because the previous line leaves _value unchanged and so does not refresh the
            // pickers.
            this.RefreshDateTimes();
		}

		#endregion

		#region Events handling

		private void B_Range_Click(object sender, EventArgs e)
		{
			ContextMenuStrip cms = new ContextMenuStrip();
			cms.ItemClicked += this.CMS_ItemClicked;

            // Each preset item carries its DateTimeRange in Tag, and the item equal to the current
            // Value gets the arrow icon. Each call reads Value, which also re-syncs the pickers.
            Action<DateTimeRange, string> add = (range, text) => cms.Items.Add(text, this.Value.Equals(range) ? ELMEVEX.Resources.Icons.arrow_right_16x16 : null).Tag = range;
            // Shift items carry a (part, offset) tuple, which CMS_ItemClicked passes to ShiftRange
            // instead of storing it as a range.
            Action<DateTimePart, int, string> add2 = (part, offset, text) => cms.Items.Add(text).Tag = Tuple.Create(part, offset);
            Action add3 = () => cms.Items.Add(new ToolStripSeparator());

            add(new DateTimeRange(DateTimePart.Day, 0), Res.DateRangePicker_Today);
            add(new DateTimeRange(DateTimePart.Day, -1), Res.DateRangePicker_Yesterday);
            add(new DateTimeRange(DateTimePart.Day, 1), Res.DateRangePicker_Tomorrow);
            add3();
			add(new DateTimeRange(DateTimePart.Week, 0), Res.DateRangePicker_ThisWeek);
			add(new DateTimeRange(DateTimePart.Week, -1), Res.DateRangePicker_LastWeek);
			add2(DateTimePart.Week, 1, Res.DateRangePicker_ShiftToNextWeek);
            add2(DateTimePart.Week, -1, Res.DateRangePicker_ShiftToPreviousWeek);
            add3();
			add(new DateTimeRange(DateTimePart.Month, 0), Res.DateRangePicker_ThisMonth);
			add(new DateTimeRange(DateTimePart.Month, -1), Res.DateRangePicker_LastMonth);
			add2(DateTimePart.Month, 1, Res.DateRangePicker_ShiftToNextMonth);
			add2(DateTimePart.Month, -1, Res.DateRangePicker_ShiftToPreviousMonth);
			add3();
			add(new DateTimeRange(DateTimePart.Year, 0), Res.DateRangePicker_ThisYear);
			add(new DateTimeRange(DateTimePart.Year, -1), Res.DateRangePicker_LastYear);
			add2(DateTimePart.Year, 1, Res.DateRangePicker_ShiftToNextYear);
			add2(DateTimePart.Year, -1, Res.DateRangePicker_ShiftToPreviousYear);
			add3();
            add(new DateTimeRange(DateTimePart.Year, false, 1, DateTimePart.Day), Res.DateRangePicker_FromYearStartUntilToday);
            add(new DateTimeRange(DateTimePart.Year, true, 1, DateTimePart.Day), Res.DateRangePicker_FromTodayUntilEndOfTheYear);
            add(new DateTimeRange(DateTimePart.Day, 0, 1, false, true), Res.DateRangePicker_FromToday);
            add(new DateTimeRange(DateTimePart.Day, 0, 1, true, false), Res.DateRangePicker_UntilToday);
            add(default(DateTimeRange), Res.DateRangePicker_Infinity);
            add3();
            // This item has no Tag, so it falls through to the custom-dialog branch of
            // CMS_ItemClicked.
            cms.Items.Add(Res.DateRangePicker_Custom);
			
			// A new menu is built on every click and opened just below the button.
			cms.Show(this.B_Range, new Point(0, this.B_Range.Bottom));
		}

		private void CMS_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem.Tag is DateTimeRange)
			{
				DateTimeRange range = (DateTimeRange)e.ClickedItem.Tag;
				// Only open-ended ranges are clipped. Their interval is intersected with
				// InfinityInterval, and the result replaces the preset as a fixed interval range.
				if ((range.IsInfinityStart || range.IsInfinityEnd) && (this.InfinityInterval != DateTimeInterval.Full))
				{
					DateTimeInterval currentInterval = range.GetInterval();
					range = new DateTimeRange(currentInterval.Intersect(this.InfinityInterval));
				}
				this.Value = range;
			}
			else if (e.ClickedItem.Tag is Tuple<DateTimePart, int>)
			{
				Tuple<DateTimePart, int> tuple = (Tuple<DateTimePart, int>)e.ClickedItem.Tag;
				this.ShiftRange(tuple.Item1, tuple.Item2);
			}
			else
			{
				DateTimeRangePickerCustomViewModel model = new DateTimeRangePickerCustomViewModel();
				IDynamicWindow window = UIManager.CreateDynamicWindow(model);
				// The range is applied only when the dialog returns true and has an accepted
				// model; it is read from the same model instance that the window was built on.
				bool? dilogResult = window.ShowDialog();
				if (dilogResult == true && window.AcceptedModel != null)
				{
					this.Value = model.Range;
				}
			}
		}

		private void ShiftRange(DateTimePart part, int offset)
		{
			DateTimeRange range = this.Value;
			DateTimeInterval interval = range.GetInterval();
			// Fully open ranges are never shifted, and a range that is open at one end is not
			// moved toward that open end.
			if (range.IsInfinity || (range.IsInfinityStart && offset < 0) || (range.IsInfinityEnd && offset > 0))
				return;

			// A preset of the same part only has its offset moved. For example, This month (Month,
			// 0) shifted by Month +1 becomes (Month, 1). Any other range becomes a fixed interval
			// with both ends moved by the same part and offset.
			if (!range.IsCustomRange && range.RangeType == part)
				this.Value = new DateTimeRange(part, range.Offset + offset);
			else
				this.Value = new DateTimeRange(new DateTimeInterval(interval.Start.SafeAdd(part, offset), interval.End.SafeAdd(part, offset)));
		}

		private void DTP_Start_ValueChanged(object sender, EventArgs e)
		{
		    var start = this.DTP_Start.Value;
            // The end picker's date is turned into the last instant of its day, using RoundTo, one
            // added day and SafeAdd(-1L). If the new start is later than that, the end moves to
            // the end of the start's day.
            var end = this.DTP_End.Value.RoundTo(DateTimePart.Day).SafeAdd(DateTimePart.Day, 1).SafeAdd(-1L);
		    if (start > end)
		        end = start.RoundTo(DateTimePart.Day).SafeAdd(DateTimePart.Day, 1).SafeAdd(-1L);
            this.Value = new DateTimeRange(start, end);
        }

        private void DTP_End_ValueChanged(object sender, EventArgs e)
        {
            var start = this.DTP_Start.Value;
            var end = this.DTP_End.Value.RoundTo(DateTimePart.Day).SafeAdd(DateTimePart.Day, 1).SafeAdd(-1L);
            // The end is normalized as in DTP_Start_ValueChanged. If it falls before the start,
            // the start moves to the beginning of the end's day, so the range is never reversed.
            if (end < start)
                start = end.RoundTo(DateTimePart.Day);
            this.Value = new DateTimeRange(start, end);
        }

		#endregion

		#region Methods

		private void RefreshDateTimes()
		{
			var interval = this._value.GetInterval();
		    // The handlers are detached while the pickers are written. Otherwise setting the start
		    // picker would build a range from the new start and the old end, and send it back
		    // through Value before the end picker is updated.
		    this.DTP_Start.ValueChanged -= DTP_Start_ValueChanged;
			// Clamps the start into the picker's [MinDate, MaxDate], so an interval start of
			// DateTime.MinValue shows as the picker's MinDate instead of throwing.
			this.DTP_Start.Value = DataHelper.Min(DataHelper.Max(this.DTP_Start.MinDate, interval.Start), this.DTP_Start.MaxDate);
		    this.DTP_Start.ValueChanged += DTP_Start_ValueChanged;
		    this.DTP_End.ValueChanged -= DTP_End_ValueChanged;
			// Clamps the end the same way, against the end picker's own bounds.
			this.DTP_End.Value = DataHelper.Max(DataHelper.Min(this.DTP_End.MaxDate, interval.End), this.DTP_End.MinDate);
		    this.DTP_End.ValueChanged += DTP_End_ValueChanged;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			int buttonWidth = 23;
			// Splits the width that is left beside the button between the two pickers. For
			// example, at Width 178: (178 - 23 - 4) / 2 = 75, so the button goes at x = 77 and the
			// end picker at x = 178 - 75 - 1 = 102.
			int interval = (this.Width - buttonWidth - 4) / 2;
			this.B_Range.Location = new Point(interval + 2, 0);
			this.B_Range.Width = buttonWidth;
			this.DTP_Start.Width = interval;
			this.DTP_End.Location = new Point(this.Width - interval - 1, 0);
			this.DTP_End.Width = interval;
			// The base handler runs after the children have been placed, so SizeChanged
			// subscribers see the new layout.
			base.OnSizeChanged(e);
		}

		#endregion

		#region Implementation of IControl

		object IControl.Tag
		{
			get { return this.Tag; }
			set { this.Tag = value; }
		}

		#endregion
	}
}
