/*
 * Shows a centred loading picture, a status text, or both, and lets an exception message take over
 * the text and hide the picture. Setting Loading, Exception or Text rebuilds the layout at once
 * only after the window handle exists. Before that, OnLoad does the first layout, and every later
 * resize rebuilds it again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ELMEVEX.UI.Forms.Controls
{
    public partial class LoadingControl : UserControl
    {
        private Exception _exception;


        public bool Loading
        {
            // Reports false whenever an exception is set, so assigning Exception hides the picture
            // even while _loading is still true.
            get { return _loading && Exception == null; }
            set
            {
                if (_loading != value)
                {
                    _loading = value;
                    // Before the handle exists the change is only stored, and OnLoad lays it out
                    // later.
                    if (IsHandleCreated)
                    {
                        RecreateView();
                    }
                }
            }
        }
        /// <summary>
        /// Starts true, so a new control shows the loading picture until told otherwise.
        /// </summary>
        private bool _loading = true;

        public Exception Exception
        {
            get { return _exception; }
            set
            {
                if (_exception != value)
                {
                    _exception = value;
                    if (IsHandleCreated)
                    {
                        RecreateView();
                    }
                }
            }
        }

        /// <summary>
        /// Makes the Text override appear in the designer's property grid.
        /// </summary>
        [Browsable(true)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (base.Text != value)
                {
                    base.Text = value;
                    if (IsHandleCreated)
                    {
                        RecreateView();
                    }
                }
            }
        }


        public LoadingControl()
        {
            InitializeComponent();
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RecreateView();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            RecreateView();
        }


        /// <summary>
        /// Worked example at 200x150 with the 70x70 picture, visible text and a 13-pixel label
        /// font: the picture goes to ((200-70)/2, (150-70-25)/2) = (65, 27), so y = 10 + 97 + 10 =
        /// 117. The label then sits at (10, 117) with size 180 x 23.
        /// </summary>
        private void RecreateView()
        {
            var text = Exception != null ? Exception.Message : this.Text;
            var textVisible = !string.IsNullOrWhiteSpace(text);

            this.SuspendLayout();

            PB_Loading.Visible = Loading;
            L_Status.Visible = textVisible;

            var y = 10;

            if (Loading)
            {
                // The label's font height plus 12 is subtracted before halving, so the picture and
                // the text are centred together as one block, and Math.Max keeps the picture from
                // going to negative coordinates on a small control.
                PB_Loading.Location = new Point(Math.Max(0, (Width - PB_Loading.Width) / 2), Math.Max(0, (Height - PB_Loading.Height - (textVisible ? L_Status.Font.Height + 12 : 0)) / 2));
                y += PB_Loading.Bottom + 10;
            }

            if (textVisible)
            {
                L_Status.Text = text;
                // Text sits at the top under the picture, and is centred vertically when it is
                // shown alone.
                L_Status.TextAlign = Loading ? ContentAlignment.TopCenter : ContentAlignment.MiddleCenter;
                L_Status.Location = new Point(10, y);
                L_Status.Size = new Size(Math.Max(0, Width - 20), Math.Max(0, Height - 10 - y));
            }

            this.ResumeLayout();
        }


    }
}
