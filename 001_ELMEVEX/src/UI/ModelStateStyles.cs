/*
 * Supplies the colors and icons a UI uses to show a data state. Fifteen static, settable colors
 * cover text, fill and border for none, success, information, warning and error. They get their
 * defaults in the static constructor and can then be changed for the whole application. Each
 * lookup takes either a ModelState, whose State is read with null mapped to enum value 0, or a
 * DataStateType. It then switches over the four named states; any other value gets the none style,
 * a transparent color when asked for, or no icon.
 */
namespace ELMEVEX.UI
{
    using System.Drawing;
    using ELMEVEX.Data;

    public static class ModelStateStyles
    {
        #region Presentation properties

        /// <summary>
        /// Setting any of these colors changes the result of every later lookup in the process,
        /// because the getters return these properties rather than copies taken at startup.
        /// </summary>
        public static Color NoneTextColor { get; set; }

        public static Color NoneFillColor { get; set; }

        public static Color NoneBorderColor { get; set; }

        public static Color SuccessTextColor { get; set; }

        public static Color SuccessFillColor { get; set; }

        public static Color SuccessBorderColor { get; set; }

        public static Color InformationTextColor { get; set; }

        public static Color InformationFillColor { get; set; }

        public static Color InformationBorderColor { get; set; }

        public static Color WarningTextColor { get; set; }

        public static Color WarningFillColor { get; set; }

        public static Color WarningBorderColor { get; set; }

        public static Color ErrorTextColor { get; set; }

        public static Color ErrorFillColor { get; set; }

        public static Color ErrorBorderColor { get; set; }

        #endregion
        #region ctor

        /// <summary>
        /// Runs once before the class is first used, so the defaults are in place before any getter
        /// or lookup runs. Values assigned later by callers replace them.
        /// </summary>
        static ModelStateStyles()
        {
            NoneTextColor = Color.FromArgb(60, 60, 60);
            NoneFillColor = Color.WhiteSmoke;
            NoneBorderColor = Color.Silver;

            SuccessTextColor = Color.Green;
            SuccessFillColor = Color.Honeydew;
            SuccessBorderColor = Color.DarkGreen;

            InformationTextColor = Color.FromArgb(0, 117, 226);
            InformationFillColor = Color.FromArgb(230, 245, 255);
            InformationBorderColor = Color.FromArgb(121, 202, 255);

            WarningTextColor = Color.FromArgb(213, 134, 2);
            WarningFillColor = Color.FromArgb(252, 255, 230);
            WarningBorderColor = Color.FromArgb(255, 197, 89);

            ErrorTextColor = Color.Firebrick;
            ErrorFillColor = Color.FromArgb(255, 230, 230);
            ErrorBorderColor = Color.FromArgb(242, 94, 101);
        }

        #endregion

        public static Color GetModeStateFillColor(ModelState modelState, bool noneAsTransparent)
        {
            // A null model state becomes the enum value 0. That value is then handled like any
            // other: it returns a named state's color only if 0 matches one of the four cases, and
            // otherwise falls to the default branch.
            return GetModeStateFillColor(modelState?.State ?? 0, noneAsTransparent);
        }
        public static Color GetModeStateFillColor(DataStateType stateType, bool noneAsTransparent)
        {
            switch (stateType)
            {
                case DataStateType.Success:
                    return SuccessFillColor;
                case DataStateType.Information:
                    return InformationFillColor;
                case DataStateType.Warning:
                    return WarningFillColor;
                case DataStateType.Error:
                    return ErrorFillColor;
                default:
                    // With noneAsTransparent true, an unmatched state gets no visible fill, for
                    // example behind a cell that has nothing to report. With false, it gets the
                    // neutral NoneFillColor.
                    return noneAsTransparent ? Color.Transparent : NoneFillColor;
            }
        }

        public static Color GetModeStateBorderColor(ModelState modelState, bool noneAsTransparent)
        {
            return GetModeStateBorderColor(modelState?.State ?? 0, noneAsTransparent);
        }
        public static Color GetModeStateBorderColor(DataStateType stateType, bool noneAsTransparent)
        {
            switch (stateType)
            {
                case DataStateType.Success:
                    return SuccessBorderColor;
                case DataStateType.Information:
                    return InformationBorderColor;
                case DataStateType.Warning:
                    return WarningBorderColor;
                case DataStateType.Error:
                    return ErrorBorderColor;
                default:
                    return noneAsTransparent ? Color.Transparent : NoneBorderColor;
            }
        }

        public static Color GetModeStateTextColor(ModelState modelState)
        {
            return GetModeStateTextColor(modelState?.State ?? 0);
        }
        public static Color GetModeStateTextColor(DataStateType stateType)
        {
            switch (stateType)
            {
                case DataStateType.Success:
                    return SuccessTextColor;
                case DataStateType.Information:
                    return InformationTextColor;
                case DataStateType.Warning:
                    return WarningTextColor;
                case DataStateType.Error:
                    return ErrorTextColor;
                default:
                    // Text color has no transparent option, so an unmatched state always gets
                    // NoneTextColor and text stays readable.
                    return NoneTextColor;
            }
        }

        public static Icon GetModeStateIcon(ModelState modelState)
        {
            return GetModeStateIcon(modelState?.State ?? 0);
        }
        public static Icon GetModeStateIcon(DataStateType stateType)
        {
            switch (stateType)
            {
                case DataStateType.Success:
                    // Success has no dedicated system icon, so it reuses the asterisk icon.
                    return SystemIcons.Asterisk;
                case DataStateType.Information:
                    return SystemIcons.Information;
                case DataStateType.Warning:
                    return SystemIcons.Warning;
                case DataStateType.Error:
                    return SystemIcons.Error;
                default:
                    // Callers must handle a null icon for any state outside the four named ones,
                    // including a null ModelState whose mapped value matches none of them.
                    return null;
            }
        }
    }
}
