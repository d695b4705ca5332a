/*
 * Collects a new account's name, user name and password, validates them and stores a salted hash
 * through AppContext.Usuarios. It is opened as a modal dialog by LoginForm, which reads
 * NombreUsuarioCreado only when ShowDialog returns OK; the Cancel button or Esc close it with
 * Cancel and nothing is stored. Both password boxes share one show/hide helper.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NortaNo.Core;
using NortaNo.Core.Models;

namespace NortaNo.UI
{
    public class RegistroForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Panel pnlHeader;
        private Label lblTitulo;
        private Label lblNombreCompleto;
        private TextBox txtNombreCompleto;
        private Label lblUsuario;
        private TextBox txtUsuario;
        private Label lblClave;
        private TextBox txtClave;
        private Button btnVerClave;
        private Label lblConfirmarClave;
        private TextBox txtConfirmarClave;
        private Button btnVerConfirmarClave;
        private Button btnRegistrar;
        private Button btnCancelar;
        private Label lblError;

        /// <summary>Usuario recién creado, para llenarlo en el login.</summary>
        public string NombreUsuarioCreado { get; private set; }

        public RegistroForm()
        {
            InitializeComponent();
            Theme.ApplyForm(this);
            pnlHeader.BackColor = Theme.Primary;
            lblTitulo.ForeColor = Theme.TextLight;
            lblTitulo.Font = Theme.TitleFont;
            Theme.ApplyPrimaryButton(btnRegistrar);
            Theme.ApplySecondaryButton(btnCancelar);
            Theme.ApplySecondaryButton(btnVerClave);
            Theme.ApplySecondaryButton(btnVerConfirmarClave);
            Theme.ApplyDangerLabel(lblError);
        }

        private void btnVerClave_Click(object sender, EventArgs e)
        {
            AlternarVisibilidad(txtClave, btnVerClave);
        }

        private void btnVerConfirmarClave_Click(object sender, EventArgs e)
        {
            AlternarVisibilidad(txtConfirmarClave, btnVerConfirmarClave);
        }

        /// <summary>
        /// Toggles between masked ('*') and clear ('\0') text; the caption names what the next
        /// click will do.
        /// </summary>
        private static void AlternarVisibilidad(TextBox textBox, Button boton)
        {
            if (textBox.PasswordChar == '\0')
            {
                textBox.PasswordChar = '*';
                boton.Text = "Ver";
            }
            else
            {
                textBox.PasswordChar = '\0';
                boton.Text = "Ocultar";
            }
        }

        private void btnRegistrar_Click(object sender, EventArgs e)
        {
            lblError.Text = string.Empty;

            // Full name and user name are trimmed; the password and its confirmation are kept
            // exactly as typed, so leading or trailing spaces count toward length and matching.
            string nombreCompleto = txtNombreCompleto.Text.Trim();
            string nombreUsuario = txtUsuario.Text.Trim();
            string clave = txtClave.Text;
            string confirmacion = txtConfirmarClave.Text;

            // Checks run in this order and stop at the first failure: required fields, minimum
            // length, confirmation match, then uniqueness; for example "abc" typed twice is
            // rejected for length before the match is checked. The full name is not required and
            // may be stored empty.
            if (string.IsNullOrWhiteSpace(nombreUsuario) || string.IsNullOrWhiteSpace(clave))
            {
                lblError.Text = "Usuario y clave son obligatorios.";
                return;
            }
            if (clave.Length < 4)
            {
                lblError.Text = "La clave debe tener al menos 4 caracteres.";
                return;
            }
            if (clave != confirmacion)
            {
                lblError.Text = "Las claves no coinciden.";
                return;
            }
            if (AppContext.Usuarios.ExisteNombreUsuario(nombreUsuario))
            {
                lblError.Text = "Ese usuario ya existe.";
                return;
            }

            // A fresh salt per account goes into the hash and is saved beside it, since LoginForm
            // needs both to verify the password.
            string salt = PasswordHasher.GenerarSalt();
            Usuario usuario = new Usuario
            {
                NombreCompleto = nombreCompleto,
                NombreUsuario = nombreUsuario,
                ClaveSalt = salt,
                ClaveHash = PasswordHasher.Hash(clave, salt)
            };
            AppContext.Usuarios.Crear(usuario);

            // LoginForm reads this after ShowDialog returns OK to prefill its user name field.
            NombreUsuarioCreado = nombreUsuario;
            DialogResult = DialogResult.OK;
            Close();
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
            this.lblTitulo = new Label();
            this.lblNombreCompleto = new Label();
            this.txtNombreCompleto = new TextBox();
            this.lblUsuario = new Label();
            this.txtUsuario = new TextBox();
            this.lblClave = new Label();
            this.txtClave = new TextBox();
            this.btnVerClave = new Button();
            this.lblConfirmarClave = new Label();
            this.txtConfirmarClave = new TextBox();
            this.btnVerConfirmarClave = new Button();
            this.btnRegistrar = new Button();
            this.btnCancelar = new Button();
            this.lblError = new Label();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();

            // pnlHeader
            this.pnlHeader.Controls.Add(this.lblTitulo);
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Location = new Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new Size(360, 70);
            this.pnlHeader.TabIndex = 0;

            // lblTitulo
            this.lblTitulo.AutoSize = true;
            this.lblTitulo.Location = new Point(27, 20);
            this.lblTitulo.Name = "lblTitulo";
            this.lblTitulo.Size = new Size(180, 30);
            this.lblTitulo.TabIndex = 0;
            this.lblTitulo.Text = "Crear cuenta";

            // lblNombreCompleto
            this.lblNombreCompleto.AutoSize = true;
            this.lblNombreCompleto.Location = new Point(30, 90);
            this.lblNombreCompleto.Name = "lblNombreCompleto";
            this.lblNombreCompleto.Size = new Size(98, 13);
            this.lblNombreCompleto.TabIndex = 1;
            this.lblNombreCompleto.Text = "Nombre completo:";

            // txtNombreCompleto
            this.txtNombreCompleto.BorderStyle = BorderStyle.FixedSingle;
            this.txtNombreCompleto.Location = new Point(30, 108);
            this.txtNombreCompleto.Name = "txtNombreCompleto";
            this.txtNombreCompleto.Size = new Size(300, 23);
            this.txtNombreCompleto.TabIndex = 2;

            // lblUsuario
            this.lblUsuario.AutoSize = true;
            this.lblUsuario.Location = new Point(30, 145);
            this.lblUsuario.Name = "lblUsuario";
            this.lblUsuario.Size = new Size(50, 13);
            this.lblUsuario.TabIndex = 3;
            this.lblUsuario.Text = "Usuario:";

            // txtUsuario
            this.txtUsuario.BorderStyle = BorderStyle.FixedSingle;
            this.txtUsuario.Location = new Point(30, 163);
            this.txtUsuario.Name = "txtUsuario";
            this.txtUsuario.Size = new Size(300, 23);
            this.txtUsuario.TabIndex = 4;

            // lblClave
            this.lblClave.AutoSize = true;
            this.lblClave.Location = new Point(30, 200);
            this.lblClave.Name = "lblClave";
            this.lblClave.Size = new Size(43, 13);
            this.lblClave.TabIndex = 5;
            this.lblClave.Text = "Clave:";

            // txtClave
            this.txtClave.BorderStyle = BorderStyle.FixedSingle;
            this.txtClave.Location = new Point(30, 218);
            this.txtClave.Name = "txtClave";
            this.txtClave.PasswordChar = '*';
            this.txtClave.Size = new Size(240, 23);
            this.txtClave.TabIndex = 6;

            // btnVerClave
            this.btnVerClave.Location = new Point(275, 217);
            this.btnVerClave.Name = "btnVerClave";
            this.btnVerClave.Size = new Size(55, 24);
            this.btnVerClave.TabIndex = 7;
            this.btnVerClave.Text = "Ver";
            this.btnVerClave.UseVisualStyleBackColor = true;
            this.btnVerClave.Click += new System.EventHandler(this.btnVerClave_Click);

            // lblConfirmarClave
            this.lblConfirmarClave.AutoSize = true;
            this.lblConfirmarClave.Location = new Point(30, 255);
            this.lblConfirmarClave.Name = "lblConfirmarClave";
            this.lblConfirmarClave.Size = new Size(93, 13);
            this.lblConfirmarClave.TabIndex = 8;
            this.lblConfirmarClave.Text = "Confirmar clave:";

            // txtConfirmarClave
            this.txtConfirmarClave.BorderStyle = BorderStyle.FixedSingle;
            this.txtConfirmarClave.Location = new Point(30, 273);
            this.txtConfirmarClave.Name = "txtConfirmarClave";
            this.txtConfirmarClave.PasswordChar = '*';
            this.txtConfirmarClave.Size = new Size(240, 23);
            this.txtConfirmarClave.TabIndex = 9;

            // btnVerConfirmarClave
            this.btnVerConfirmarClave.Location = new Point(275, 272);
            this.btnVerConfirmarClave.Name = "btnVerConfirmarClave";
            this.btnVerConfirmarClave.Size = new Size(55, 24);
            this.btnVerConfirmarClave.TabIndex = 10;
            this.btnVerConfirmarClave.Text = "Ver";
            this.btnVerConfirmarClave.UseVisualStyleBackColor = true;
            this.btnVerConfirmarClave.Click += new System.EventHandler(this.btnVerConfirmarClave_Click);

            // btnRegistrar
            this.btnRegistrar.Location = new Point(30, 315);
            this.btnRegistrar.Name = "btnRegistrar";
            this.btnRegistrar.Size = new Size(145, 36);
            this.btnRegistrar.TabIndex = 11;
            this.btnRegistrar.Text = "Registrarse";
            this.btnRegistrar.UseVisualStyleBackColor = true;
            this.btnRegistrar.Click += new System.EventHandler(this.btnRegistrar_Click);

            // btnCancelar
            this.btnCancelar.Location = new Point(185, 315);
            this.btnCancelar.Name = "btnCancelar";
            this.btnCancelar.Size = new Size(145, 36);
            this.btnCancelar.TabIndex = 12;
            this.btnCancelar.Text = "Cancelar";
            this.btnCancelar.UseVisualStyleBackColor = true;
            this.btnCancelar.DialogResult = DialogResult.Cancel;

            // lblError
            this.lblError.AutoSize = true;
            this.lblError.Location = new Point(30, 360);
            this.lblError.MaximumSize = new Size(300, 0);
            this.lblError.Name = "lblError";
            this.lblError.Size = new Size(0, 13);
            this.lblError.TabIndex = 13;

            // RegistroForm
            this.AcceptButton = this.btnRegistrar;
            this.CancelButton = this.btnCancelar;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(360, 400);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.btnCancelar);
            this.Controls.Add(this.btnRegistrar);
            this.Controls.Add(this.btnVerConfirmarClave);
            this.Controls.Add(this.txtConfirmarClave);
            this.Controls.Add(this.lblConfirmarClave);
            this.Controls.Add(this.btnVerClave);
            this.Controls.Add(this.txtClave);
            this.Controls.Add(this.lblClave);
            this.Controls.Add(this.txtUsuario);
            this.Controls.Add(this.lblUsuario);
            this.Controls.Add(this.txtNombreCompleto);
            this.Controls.Add(this.lblNombreCompleto);
            this.Controls.Add(this.pnlHeader);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegistroForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "NortaNo — Registrarse";
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
