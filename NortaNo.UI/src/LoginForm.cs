/*
 * Shows a modal sign-in dialog: the user name and password are checked against AppContext.Usuarios
 * with PasswordHasher, and success is reported only by setting DialogResult to OK and closing,
 * which the caller reads from ShowDialog. A link opens RegistroForm as a child dialog and, when an
 * account is created, copies its user name back into the login fields. The Theme calls in the
 * constructor must run after InitializeComponent, because they style controls it creates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NortaNo.Core;
using NortaNo.Core.Models;

namespace NortaNo.UI
{
    public class LoginForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Panel pnlHeader;
        private Label lblSubtitulo;
        private Label lblTitulo;
        private Label lblUsuario;
        private TextBox txtUsuario;
        private Label lblClave;
        private TextBox txtClave;
        private Button btnVerClave;
        private Button btnIngresar;
        private LinkLabel lnkRegistrarse;
        private Label lblError;

        public LoginForm()
        {
            InitializeComponent();
            Theme.ApplyForm(this);
            pnlHeader.BackColor = Theme.Primary;
            lblTitulo.ForeColor = Theme.TextLight;
            lblTitulo.Font = Theme.TitleFont;
            lblSubtitulo.ForeColor = Color.FromArgb(210, 222, 235);
            Theme.ApplyPrimaryButton(btnIngresar);
            Theme.ApplySecondaryButton(btnVerClave);
            Theme.ApplyDangerLabel(lblError);
        }

        private void btnVerClave_Click(object sender, EventArgs e)
        {
            // A PasswordChar of '\0' means the text is shown in clear; the button caption names
            // the action the next click will take.
            if (txtClave.PasswordChar == '\0')
            {
                txtClave.PasswordChar = '*';
                btnVerClave.Text = "Ver";
            }
            else
            {
                txtClave.PasswordChar = '\0';
                btnVerClave.Text = "Ocultar";
            }
        }

        private void btnIngresar_Click(object sender, EventArgs e)
        {
            lblError.Text = string.Empty;

            if (string.IsNullOrWhiteSpace(txtUsuario.Text) || string.IsNullOrWhiteSpace(txtClave.Text))
            {
                // The danger style is reapplied on each error because a successful registration
                // leaves lblError green and in the regular font.
                Theme.ApplyDangerLabel(lblError);
                lblError.Text = "Ingresa usuario y clave.";
                return;
            }

            Usuario usuario = AppContext.Usuarios.ObtenerPorNombreUsuario(txtUsuario.Text.Trim());
            // An unknown user and a wrong password give the same message; the user name is trimmed
            // before lookup but the password is passed exactly as typed.
            if (usuario == null || !PasswordHasher.Verificar(txtClave.Text, usuario.ClaveSalt, usuario.ClaveHash))
            {
                Theme.ApplyDangerLabel(lblError);
                lblError.Text = "Usuario o clave incorrectos.";
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void lnkRegistrarse_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The using block disposes the registration dialog once it returns; passing this makes
            // the login form its owner.
            using (RegistroForm registro = new RegistroForm())
            {
                if (registro.ShowDialog(this) == DialogResult.OK)
                {
                    // Se creó la cuenta: llena el usuario para que solo teclee la clave.
                    txtUsuario.Text = registro.NombreUsuarioCreado;
                    txtClave.Text = string.Empty;
                    txtClave.Focus();
                    lblError.ForeColor = Color.FromArgb(30, 120, 60);
                    lblError.Font = Theme.BaseFont;
                    lblError.Text = "Cuenta creada. Ya puedes iniciar sesión.";
                }
            }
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
            this.pnlHeader = new Panel();
            this.lblSubtitulo = new Label();
            this.lblTitulo = new Label();
            this.lblUsuario = new Label();
            this.txtUsuario = new TextBox();
            this.lblClave = new Label();
            this.txtClave = new TextBox();
            this.btnVerClave = new Button();
            this.btnIngresar = new Button();
            this.lnkRegistrarse = new LinkLabel();
            this.lblError = new Label();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();

            // pnlHeader
            this.pnlHeader.Controls.Add(this.lblSubtitulo);
            this.pnlHeader.Controls.Add(this.lblTitulo);
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Location = new Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(340, 100);
            this.pnlHeader.TabIndex = 0;

            // lblSubtitulo
            this.lblSubtitulo.AutoSize = true;
            this.lblSubtitulo.Location = new Point(30, 62);
            this.lblSubtitulo.Name = "lblSubtitulo";
            this.lblSubtitulo.Size = new Size(86, 13);
            this.lblSubtitulo.TabIndex = 1;
            this.lblSubtitulo.Text = "Iniciar sesión";

            // lblTitulo
            this.lblTitulo.AutoSize = true;
            this.lblTitulo.Location = new Point(27, 25);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new Size(150, 30);
            this.lblTitulo.TabIndex = 0;
            this.lblTitulo.Text = "NortaNo";

            // lblUsuario
            this.lblUsuario.AutoSize = true;
            this.lblUsuario.Location = new Point(30, 125);
            this.lblUsuario.Name = "lblUsuario";
            this.lblUsuario.Size = new Size(50, 13);
            this.lblUsuario.TabIndex = 1;
            this.lblUsuario.Text = "Usuario:";

            // txtUsuario
            this.txtUsuario.BorderStyle = BorderStyle.FixedSingle;
            this.txtUsuario.Location = new Point(30, 143);
            this.txtUsuario.Name = "txtUsuario";
            this.txtUsuario.Size = new Size(280, 23);
            this.txtUsuario.TabIndex = 2;

            // lblClave
            this.lblClave.AutoSize = true;
            this.lblClave.Location = new Point(30, 180);
            this.lblClave.Name = "lblClave";
            this.lblClave.Size = new Size(43, 13);
            this.lblClave.TabIndex = 3;
            this.lblClave.Text = "Clave:";

            // txtClave
            this.txtClave.BorderStyle = BorderStyle.FixedSingle;
            this.txtClave.Location = new Point(30, 198);
            this.txtClave.Name = "txtClave";
            this.txtClave.PasswordChar = '*';
            this.txtClave.Size = new Size(220, 23);
            this.txtClave.TabIndex = 4;

            // btnVerClave
            this.btnVerClave.Location = new Point(255, 197);
            this.btnVerClave.Name = "btnVerClave";
            this.btnVerClave.Size = new Size(55, 24);
            this.btnVerClave.TabIndex = 5;
            this.btnVerClave.Text = "Ver";
            this.btnVerClave.UseVisualStyleBackColor = true;
            this.btnVerClave.Click += new System.EventHandler(this.btnVerClave_Click);

            // btnIngresar
            this.btnIngresar.Location = new Point(30, 240);
            this.btnIngresar.Name = "btnIngresar";
            this.btnIngresar.Size = new Size(280, 36);
            this.btnIngresar.TabIndex = 6;
            this.btnIngresar.Text = "Ingresar";
            this.btnIngresar.UseVisualStyleBackColor = true;
            this.btnIngresar.Click += new System.EventHandler(this.btnIngresar_Click);

            // lnkRegistrarse
            this.lnkRegistrarse.AutoSize = true;
            this.lnkRegistrarse.LinkBehavior = LinkBehavior.HoverUnderline;
            this.lnkRegistrarse.Location = new Point(30, 285);
            this.lnkRegistrarse.Name = "lnkRegistrarse";
            this.lnkRegistrarse.Size = new Size(124, 13);
            this.lnkRegistrarse.TabIndex = 8;
            this.lnkRegistrarse.TabStop = true;
            this.lnkRegistrarse.Text = "¿No tienes cuenta? Regístrate";
            this.lnkRegistrarse.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRegistrarse_LinkClicked);

            // lblError
            this.lblError.AutoSize = true;
            this.lblError.Location = new Point(30, 313);
            this.lblError.MaximumSize = new Size(280, 0);
            this.lblError.Name = "lblError";
            this.lblError.Size = new Size(0, 13);
            this.lblError.TabIndex = 7;

            // LoginForm
            this.AcceptButton = this.btnIngresar;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(340, 350);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.lnkRegistrarse);
            this.Controls.Add(this.btnIngresar);
            this.Controls.Add(this.btnVerClave);
            this.Controls.Add(this.txtClave);
            this.Controls.Add(this.lblClave);
            this.Controls.Add(this.txtUsuario);
            this.Controls.Add(this.lblUsuario);
            this.Controls.Add(this.pnlHeader);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "NortaNo — Iniciar sesión";
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
