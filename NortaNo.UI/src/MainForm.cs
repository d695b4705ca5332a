/*
 * Builds the main window: a hidden strip docked at the top holds one left-aligned label that fills
 * it, and both are styled from Theme once layout is done. Text passed to MostrarAvisoLicencia
 * appears in that strip.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NortaNo.UI
{
    /// <summary>
    /// This is the main window opened after sign-in. Its top bar carries the licence notice that
    /// Program sets through MostrarAvisoLicencia.
    /// </summary>
    public class MainForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Panel pnlAvisoLicencia;
        private Label lblAvisoLicencia;

        public MainForm()
        {
            InitializeComponent();
            Theme.ApplyForm(this);
            // Theme is applied after InitializeComponent because the panel and label fields are
            // null until it runs.
            pnlAvisoLicencia.BackColor = Theme.Danger;
            lblAvisoLicencia.ForeColor = Theme.TextLight;
            lblAvisoLicencia.Font = Theme.BoldFont;
        }

        /// <summary>
        /// Shows the notice bar with the given text, or hides it for null.
        /// </summary>
        public void MostrarAvisoLicencia(string texto)
        {
            // An empty string still shows the bar, only with no text; just null hides it.
            lblAvisoLicencia.Text = texto ?? string.Empty;
            pnlAvisoLicencia.Visible = texto != null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnlAvisoLicencia = new Panel();
            this.lblAvisoLicencia = new Label();
            this.pnlAvisoLicencia.SuspendLayout();
            this.SuspendLayout();

            // pnlAvisoLicencia
            this.pnlAvisoLicencia.Controls.Add(this.lblAvisoLicencia);
            this.pnlAvisoLicencia.Dock = DockStyle.Top;
            this.pnlAvisoLicencia.Location = new Point(0, 0);
            this.pnlAvisoLicencia.Name = "pnlAvisoLicencia";
            this.pnlAvisoLicencia.Padding = new Padding(12, 0, 12, 0);
            this.pnlAvisoLicencia.Size = new Size(800, 36);
            this.pnlAvisoLicencia.TabIndex = 0;
            this.pnlAvisoLicencia.Visible = false;

            // lblAvisoLicencia
            this.lblAvisoLicencia.Dock = DockStyle.Fill;
            this.lblAvisoLicencia.Name = "lblAvisoLicencia";
            this.lblAvisoLicencia.TabIndex = 0;
            this.lblAvisoLicencia.TextAlign = ContentAlignment.MiddleLeft;

            // MainForm
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 500);
            this.Controls.Add(this.pnlAvisoLicencia);
            this.Name = "MainForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "NortaNo";
            this.pnlAvisoLicencia.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
