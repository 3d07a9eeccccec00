/*
 * Supplies the shared brushes and colors used to draw this plugin's custom UI, all as static
 * read-only properties.
 */
using System.Drawing;

namespace SYRONIX.GH.CustomUI
{
    /// <summary>
    /// This contains general UI colors used in this plugin.
    /// </summary>
    internal class UIColors
    {
        /// <summary>
        /// Black brush
        /// </summary>
        public static Brush BlackBrush { get => new SolidBrush(Color.Black); }

        /// <summary>
        /// Default custom gray
        /// </summary>
        static readonly Color defaultGray = Color.FromArgb(255, 92, 92, 92);

        /// <summary>
        /// Each access creates a new SolidBrush, so the caller owns it and should dispose it.
        /// </summary>
        public static Brush GrayBrush { get => new SolidBrush(defaultGray); }
        public static Color TextColor { get => Color.White; }
        public static Color HighlightTextColor { get => Color.White; }
        /// <summary>
        /// The normal and global background colors have the same values, as do the two highlight
        /// colors.
        /// </summary>
        public static Color NormalBackgroundColor { get => Color.FromArgb(255, 0, 113, 210); }
        public static Color HighlightBackgroundColor { get => Color.FromArgb(255, 55, 55, 55); }
        public static Color NormalBackgroundColorGlobal { get => Color.FromArgb(255, 0, 113, 210); }
        public static Color HighlightBackgroundColorGlobal { get => Color.FromArgb(255, 55, 55, 55); }
        /// <summary>
        /// An alpha of 180 makes this black partly transparent.
        /// </summary>
        public static Color CustomBackgroundColor { get => Color.FromArgb(180, Color.Black); }
        /// <summary>
        /// Brushes.DarkRed is a shared system brush, so callers must not dispose it.
        /// </summary>
        public static Brush ErrorForeground { get => Brushes.DarkRed; }
        public static Color GrayColor { get => defaultGray; }

        /// <summary>
        /// Dimmed white light
        /// </summary>
        public static Color DimmedWhite { get => Color.FromArgb(125, 255, 255, 255); }

        public static Color NormalText { get => Color.Black ; }
        public static Brush CustomForeground { get => Brushes.Black; }

        /// <summary>
        /// Default custom gray brush
        /// </summary>
        public static Brush DarkBrush { get => new SolidBrush(defaultGray); }
    }
}
