/*
 * Describes one status a navigator can show: text, colors, optional progress values and an
 * auto-hide time. Static factories build error, success and warning states with fixed colors, and
 * the default auto-hide is six seconds. They leave IsProgress false and both progress values at
 * zero.
 */
using System.Drawing;
using System.Windows.Forms;
using System;
using ELMEVEX.Core.Resources;

namespace ELMEVEX.Forms
{
    public class NavigatorState
    {
		public string Text { set; get; }
		
		public Color ForeColor { set; get; }
		
		public Color BackColor { set; get; }

		public bool IsProgress { set; get; }
		
		public int Progress { set; get; }
		
		public int ProgressMax { set; get; }
		
		/// <summary>
		/// Number of seconds until the state hides. Every factory overload without this argument
		/// passes 6.
		/// </summary>
		public int AutoHideTimeInSeconds { set; get; }



		public static NavigatorState CreateErrorState(string text)
        {
            return CreateErrorState(text, 6);
        }

        /// <summary>
        /// The error and warning states share the pale yellow background (255, 255, 204) and differ
        /// only in text color: Firebrick for errors, OrangeRed for warnings.
        /// </summary>
        public static NavigatorState CreateErrorState(string text, int hideAfterSeconds)
        {
            return new NavigatorState()
            {
                Text = text,
                BackColor = Color.FromArgb(255, 255, 204),
                ForeColor = Color.Firebrick,
                AutoHideTimeInSeconds = hideAfterSeconds
            };
        }

        public static NavigatorState CreateOkState()
        {
            // The text comes from the OperationSucceeded entry in the Names resources.
            return CreateOkState(Names.OperationSucceeded);
        }

        public static NavigatorState CreateOkState(string text)
        {
            return CreateOkState(text, 6);
        }

        /// <summary>
        /// The success state uses green text on Honeydew, set apart from the yellow background that
        /// errors and warnings share.
        /// </summary>
        public static NavigatorState CreateOkState(string text, int hideAfterSeconds)
        {
            return new NavigatorState()
            {
                Text = text,
                BackColor = Color.Honeydew,
                ForeColor = Color.Green,
                AutoHideTimeInSeconds = hideAfterSeconds
            };
        }

        public static NavigatorState CreateWarningState(string text)
        {
            return CreateWarningState(text, 6);
        }

        public static NavigatorState CreateWarningState(string text, int hideAfterSeconds)
        {
            return new NavigatorState()
            {
                Text = text,
                BackColor = Color.FromArgb(255, 255, 204),
                ForeColor = Color.OrangeRed,
                AutoHideTimeInSeconds = hideAfterSeconds
            };
        }

        
    }
}
