/*
 * Holds the shared colors and fonts as static readonly fields and offers Apply methods that copy
 * them onto a form, buttons, labels, tool strips and grids. Each Apply method only sets properties
 * on the control it is given, so it must be called after the control exists, usually right after
 * InitializeComponent. A later call overwrites whatever was set before, which LoginForm relies on
 * to restore its error label after showing a success message.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NortaNo.UI
{
    /// <summary>
    /// Paleta de colores y fuentes compartidas por todos los formularios.
    /// Cambia los valores aquí para cambiar la apariencia de toda la app.
    /// </summary>
    internal static class Theme
    {
        // Paleta (azul corporativo + fondo claro tipo tarjeta)
        public static readonly Color Primary = Color.FromArgb(31, 78, 121);
        public static readonly Color PrimaryDark = Color.FromArgb(20, 55, 87);
        public static readonly Color Background = Color.FromArgb(244, 246, 248);
        public static readonly Color CardBackground = Color.White;
        public static readonly Color GridLine = Color.FromArgb(224, 228, 232);
        public static readonly Color GridAltRow = Color.FromArgb(238, 243, 249);
        public static readonly Color GridSelection = Color.FromArgb(198, 219, 245);
        public static readonly Color Danger = Color.FromArgb(178, 34, 52);
        public static readonly Color TextLight = Color.White;
        public static readonly Color TextMuted = Color.FromArgb(110, 118, 128);

        public static readonly Font BaseFont = new Font("Segoe UI", 9f);
        public static readonly Font BoldFont = new Font("Segoe UI", 9f, FontStyle.Bold);
        public static readonly Font TitleFont = new Font("Segoe UI", 16f, FontStyle.Bold);

        public static void ApplyForm(Form form)
        {
            form.BackColor = Background;
            form.Font = BaseFont;
        }

        public static void ApplyPrimaryButton(Button button)
        {
            // FlatAppearance settings take effect only with FlatStyle.Flat; a zero border leaves
            // the button a solid block of Primary that turns PrimaryDark on hover.
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.FlatAppearance.MouseOverBackColor = PrimaryDark;
            button.BackColor = Primary;
            button.ForeColor = TextLight;
            button.Font = BoldFont;
            button.Cursor = Cursors.Hand;
        }

        public static void ApplySecondaryButton(Button button)
        {
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderColor = Color.FromArgb(200, 205, 212);
            button.FlatAppearance.BorderSize = 1;
            button.BackColor = CardBackground;
            button.ForeColor = Primary;
            button.Font = BaseFont;
            button.Cursor = Cursors.Hand;
        }

        public static void ApplyDangerLabel(Label label)
        {
            label.ForeColor = Danger;
            label.Font = BoldFont;
        }

        public static void ApplyToolStrip(ToolStrip toolStrip)
        {
            toolStrip.RenderMode = ToolStripRenderMode.System;
            toolStrip.BackColor = CardBackground;
            toolStrip.Font = BoldFont;
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.Padding = new Padding(4);
        }

        public static void ApplyGrid(DataGridView grid)
        {
            grid.BorderStyle = BorderStyle.None;
            grid.BackgroundColor = CardBackground;
            grid.GridColor = GridLine;
            // With header visual styles on, WinForms draws the system header look and ignores the
            // header BackColor and ForeColor set below.
            grid.EnableHeadersVisualStyles = false;

            grid.ColumnHeadersDefaultCellStyle.BackColor = Primary;
            grid.ColumnHeadersDefaultCellStyle.ForeColor = TextLight;
            grid.ColumnHeadersDefaultCellStyle.Font = BoldFont;
            grid.ColumnHeadersDefaultCellStyle.Padding = new Padding(6, 4, 0, 4);
            grid.ColumnHeadersHeight = 34;
            // Disabling resizing keeps the fixed 34-pixel header height; an auto-size mode would
            // recompute it from the content.
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;

            // Only horizontal lines in GridColor are drawn between rows, with no vertical column
            // separators.
            grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            grid.RowHeadersVisible = false;
            // RowTemplate affects rows created after this call, so it should run before the grid
            // is filled.
            grid.RowTemplate.Height = 28;
            grid.DefaultCellStyle.SelectionBackColor = GridSelection;
            grid.DefaultCellStyle.SelectionForeColor = Color.Black;
            grid.DefaultCellStyle.Padding = new Padding(4, 0, 0, 0);

            // Alternating rows (index 1, 3, 5...) get the pale blue back color, while selected
            // rows use GridSelection with black text for contrast on the light highlight.
            grid.AlternatingRowsDefaultCellStyle.BackColor = GridAltRow;
        }
    }
}
