/*
 * UI tests that drive LoginForm, RegistroForm and MainForm with no one at the keyboard: they find
 * controls by name, set text, press buttons with PerformClick and read the form's error label.
 * Each test calls AppContext.Inicializar before it seeds or reads users through
 * AppContext.Usuarios, and seeded users get a real salted hash, so signing in goes through
 * PasswordHasher. One test reaches a private handler and one a private method on Program by
 * reflection, so renaming those breaks tests only at run time.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NortaNo.Core;
using NortaNo.Core.Models;
using NortaNo.UI;
using Xunit;
using AppContext = NortaNo.UI.AppContext;

// AppContext is shared by every form, and Windows Forms wants one form at a time here.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NortaNo.Tests
{
    public class FormulariosTests
    {
        private static T Control<T>(Form form, string nombre) where T : Control
        {
            // Searches the whole control tree, not only direct children; Single throws if the name
            // is missing or appears twice, so a renamed control fails the test at once.
            return (T)form.Controls.Find(nombre, true).Single();
        }

        private static void Escribir(Form form, string nombre, string texto)
        {
            // Setting Text raises TextChanged as typing would, but sends no key events.
            Control<TextBox>(form, nombre).Text = texto;
        }

        private static string Pulsar(Form form, string boton)
        {
            // Read through a reference taken first: a dialog that closes drops its controls.
            Label error = Control<Label>(form, "lblError");
            Control<Button>(form, boton).PerformClick();
            // This text is the form's validation message, or whatever else the form puts in
            // lblError, such as a success note.
            return error.Text;
        }

        private static Usuario CrearUsuario(string nombre, string clave)
        {
            string salt = PasswordHasher.GenerarSalt();
            // Salt and hash are built as real values so LoginForm has a genuine hash to verify
            // against.
            return AppContext.Usuarios.Crear(new Usuario { NombreUsuario = nombre, ClaveSalt = salt, ClaveHash = PasswordHasher.Hash(clave, salt) });
        }

        [Fact]
        public void Login_RechazaCamposVaciosYClaveErrada_YAceptaLaCorrecta()
        {
            AppContext.Inicializar();
            CrearUsuario("Ana", "clave1");
            using (var login = new LoginForm())
            {
                login.Show();
                Escribir(login, "txtUsuario", "ana");
                // With only the user filled in, the empty password gets the missing-fields
                // message.
                Assert.Equal("Ingresa usuario y clave.", Pulsar(login, "btnIngresar"));
                Escribir(login, "txtClave", "Clave1");
                // A wrong-case password and an unknown user get the same message, so the form
                // doesn't tell which part was wrong.
                Assert.Equal("Usuario o clave incorrectos.", Pulsar(login, "btnIngresar"));
                Escribir(login, "txtUsuario", "nadie");
                Escribir(login, "txtClave", "clave1");
                Assert.Equal("Usuario o clave incorrectos.", Pulsar(login, "btnIngresar"));
                // Surrounding spaces and case in the user name are tolerated: "  ANA " signs in as
                // Ana.
                Escribir(login, "txtUsuario", "  ANA ");
                Pulsar(login, "btnIngresar");
                // Success is reported through DialogResult.OK, not through the error label.
                Assert.Equal(DialogResult.OK, login.DialogResult);
            }
        }

        [Fact]
        public void Registro_RechazaCadaDatoInvalido()
        {
            AppContext.Inicializar();
            CrearUsuario("Ana", "clave1");
            using (var registro = new RegistroForm())
            {
                registro.Show();
                // Checks run in order, each fix exposing the next rule: blank user, password under
                // 4 characters, confirmation that differs in case only, then a name taken
                // regardless of case ("aNa" against "Ana").
                Escribir(registro, "txtUsuario", "  ");
                Escribir(registro, "txtClave", "abcd");
                Assert.Equal("Usuario y clave son obligatorios.", Pulsar(registro, "btnRegistrar"));
                Escribir(registro, "txtUsuario", "aNa");
                Escribir(registro, "txtClave", "abc");
                Assert.Equal("La clave debe tener al menos 4 caracteres.", Pulsar(registro, "btnRegistrar"));
                Escribir(registro, "txtClave", "abcd");
                Escribir(registro, "txtConfirmarClave", "abcD");
                Assert.Equal("Las claves no coinciden.", Pulsar(registro, "btnRegistrar"));
                Escribir(registro, "txtConfirmarClave", "abcd");
                Assert.Equal("Ese usuario ya existe.", Pulsar(registro, "btnRegistrar"));
                // A failed registration leaves NombreUsuarioCreado null.
                Assert.Null(registro.NombreUsuarioCreado);
            }
        }

        [Fact]
        public void CuentaCreadaDesdeElEnlace_SeGuardaYPermiteIniciarSesion()
        {
            AppContext.Inicializar();
            using (var login = new LoginForm())
            using (var timer = new Timer { Interval = 100 })
            {
                // RegistroForm opens modally; the timer fills it in from inside its loop.
                timer.Tick += delegate
                {
                    // Ticks until the dialog exists and is visible; the timer is stopped before
                    // filling it so a later tick can't fill it twice.
                    var registro = Application.OpenForms.OfType<RegistroForm>().FirstOrDefault();
                    if (registro == null || !registro.Visible) return;
                    timer.Stop();
                    Escribir(registro, "txtNombreCompleto", "Ana Pérez");
                    Escribir(registro, "txtUsuario", " ana ");
                    Escribir(registro, "txtClave", "clave1");
                    Escribir(registro, "txtConfirmarClave", "clave1");
                    Pulsar(registro, "btnRegistrar");
                };
                login.Show();
                timer.Start();
                // The link handler is private, so it is invoked by reflection; Invoke returns only
                // once the modal dialog has closed, so the checks below see its outcome.
                typeof(LoginForm).GetMethod("lnkRegistrarse_LinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(login, new object[] { null, null });

                // The name was typed as " ana " and is found as "ANA": saved trimmed and looked up
                // regardless of case.
                Usuario usuario = AppContext.Usuarios.ObtenerPorNombreUsuario("ANA");
                Assert.Equal("Ana Pérez", usuario.NombreCompleto);
                Assert.NotEqual("clave1", usuario.ClaveHash);
                // After registering, the login form is prefilled with the trimmed name and shows a
                // success note in lblError, so only the password is left to type.
                Assert.Equal("ana", Control<TextBox>(login, "txtUsuario").Text);
                Assert.Equal("Cuenta creada. Ya puedes iniciar sesión.", Control<Label>(login, "lblError").Text);

                Escribir(login, "txtClave", "clave1");
                Pulsar(login, "btnIngresar");
                Assert.Equal(DialogResult.OK, login.DialogResult);
            }
        }

        [Fact]
        public void VerYOcultar_AlternanLaClaveEnAmbosDialogos()
        {
            AppContext.Inicializar();
            using (var login = new LoginForm())
            using (var registro = new RegistroForm())
            {
                login.Show();
                registro.Show();
                // The same show-then-hide cycle runs for three field and button pairs across both
                // dialogs.
                foreach (var par in new[] { new { Form = (Form)login, Texto = "txtClave", Boton = "btnVerClave" },
                                            new { Form = (Form)registro, Texto = "txtClave", Boton = "btnVerClave" },
                                            new { Form = (Form)registro, Texto = "txtConfirmarClave", Boton = "btnVerConfirmarClave" } })
                {
                    var texto = Control<TextBox>(par.Form, par.Texto);
                    var boton = Control<Button>(par.Form, par.Boton);
                    boton.PerformClick();
                    // A PasswordChar of '\0' shows the text in clear; '*' masks it again, and the
                    // button label flips between Ocultar and Ver.
                    Assert.Equal('\0', texto.PasswordChar);
                    Assert.Equal("Ocultar", boton.Text);
                    boton.PerformClick();
                    Assert.Equal('*', texto.PasswordChar);
                    Assert.Equal("Ver", boton.Text);
                }
            }
        }

        [Fact]
        public void MainForm_MuestraElAvisoDeSoloLecturaDeProgramYLoOcultaConNull()
        {
            // The shipped App.config keeps the licence check in force, and no check has been saved.
            AppContext.Inicializar();
            // Licencia.Enabled has to be true for the notice to appear; LicenciaTests shows that
            // an empty key turns it off.
            Assert.True(AppContext.Licencia.Enabled);
            using (var main = new MainForm())
            {
                main.Show();
                // ActualizarAvisoLicencia is private and static on Program, so it is looked up by
                // type and method name.
                typeof(MainForm).Assembly.GetType("NortaNo.UI.Program")
                    .GetMethod("ActualizarAvisoLicencia", BindingFlags.Static | BindingFlags.NonPublic)
                    .Invoke(null, new object[] { main });
                Assert.True(Control<Panel>(main, "pnlAvisoLicencia").Visible);
                // A state with no saved check loads as Unknown, which counts as read-only, so the
                // strip shows; only the opening words of the text are checked.
                Assert.StartsWith("Esta instalación tiene la licencia vencida", Control<Label>(main, "lblAvisoLicencia").Text);
                main.MostrarAvisoLicencia(null);
                Assert.False(Control<Panel>(main, "pnlAvisoLicencia").Visible);
            }
        }
    }
}
