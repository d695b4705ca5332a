using System;
using System.Threading;
using System.Windows.Forms;

namespace NortaNo.UI
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread for dialogs, the
        /// clipboard and COM-based controls.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must run before the first window is created.
            // SetCompatibleTextRenderingDefault throws once a window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // This must run before LoginForm, which reads AppContext.Usuarios.
            AppContext.Inicializar();

            // Splash de login: si se cancela o la clave es incorrecta, la app sale sin
            // abrir la ventana principal. Al entrar, la validación de licencia corre siempre.
            using (LoginForm login = new LoginForm())
            {
                if (login.ShowDialog() == DialogResult.OK)
                {
                    RunMainFormConLicencia();
                }
                // En otro caso se sale de Main() y la aplicación termina sin abrir MainForm.
            }
        }

        private static void RunMainFormConLicencia()
        {
            MainForm mainForm = new MainForm();

            // CheckNow runs on the thread pool so the server call does not freeze the UI.
            // StatusChanged may therefore fire off the UI thread.
            if (AppContext.Licencia.Enabled)
            {
                // The handle is made here, on the UI thread, so InvokeRequired is true on the pool
                // thread even when the check ends before Application.Run shows the form.
                IntPtr handle = mainForm.Handle;

                // Comprueba al contacto con el servidor.
                ThreadPool.QueueUserWorkItem(delegate { AppContext.Licencia.CheckNow(); });

                // Cuando el servidor confirma el cambio, actualiza la barra al instante.
                AppContext.Licencia.StatusChanged += delegate
                {
                    // Controls may only be touched from the UI thread. Invoke runs the update
                    // there and waits for it.
                    if (mainForm.InvokeRequired)
                    {
                        mainForm.Invoke(new Action(delegate { ActualizarAvisoLicencia(mainForm); }));
                    }
                    else
                    {
                        ActualizarAvisoLicencia(mainForm);
                    }
                };

                // Reverifica cada 6 horas mientras la app siga abierta.
                System.Windows.Forms.Timer recheckTimer = new System.Windows.Forms.Timer();
                // 6 h = 21,600,000 ms, which fits in the int that Interval takes.
                recheckTimer.Interval = (int)TimeSpan.FromHours(6).TotalMilliseconds;
                // Tick is raised on the UI thread, so the check is handed to the pool again.
                recheckTimer.Tick += delegate { ThreadPool.QueueUserWorkItem(delegate { AppContext.Licencia.CheckNow(); }); };
                recheckTimer.Start();
            }

            // This shows the notice for the state known now, before any server reply arrives.
            ActualizarAvisoLicencia(mainForm);
            Application.Run(mainForm);
        }

        private static void ActualizarAvisoLicencia(MainForm mainForm)
        {
            if (AppContext.ModoSoloLectura())
            {
                mainForm.MostrarAvisoLicencia("Esta instalación tiene la licencia vencida — modo de solo lectura. Contacta a soporte para reactivarla.");
            }
            else
            {
                mainForm.MostrarAvisoLicencia(null);
            }
        }
    }
}
