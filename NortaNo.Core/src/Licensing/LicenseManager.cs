using System;

namespace NortaNo.Core.Licensing
{
    /// <summary>
    /// Cliente de licencias con comportamiento de gracia: si el servidor no responde,
    /// conserva el último estado conocido durante GraceDays. Si no hay licencia configurada
    /// (licenseKey vacío), se considera activa siempre — así sigue siendo instalable
    /// internamente por la empresa.
    ///
    /// Threading: este cliente no es thread-safe. Usar desde el hilo de la UI o proteger
    /// con lock si se invoca desde varios hilos (por ejemplo, un timer de heartbeat).
    /// </summary>
    public class LicenseManager
    {
        private readonly string _serverUrl;
        private readonly string _licenseKey;
        private readonly string _stateFilePath;

        public LicenseStatus Current { get; private set; }
        public bool Enabled { get { return !string.IsNullOrEmpty(_licenseKey); } }

        /// <summary>Se dispara cuando cambia el modo de solo lectura.</summary>
        public event EventHandler StatusChanged;

        private int _graceDays = 3;

        public LicenseManager(string serverUrl, string licenseKey, string stateFilePath)
        {
            _serverUrl = serverUrl;
            _licenseKey = licenseKey;
            _stateFilePath = stateFilePath;

            // Without a key the state file is never read, and the status starts Active.
            Current = Enabled
                ? LicenseStateStore.Load(stateFilePath)
                : new LicenseStatus { State = LicenseState.Active };
        }

        public bool IsReadOnly()
        {
            // With licensing disabled, the app is never read-only regardless of stored state.
            if (!Enabled) return false;
            return Current.IsReadOnly(_graceDays);
        }

        /// <summary>Consulta el servidor ahora. No lanza excepciones: si falla, conserva el estado anterior.</summary>
        public void CheckNow()
        {
            if (!Enabled) return;

            LicenseHeartbeatResponse response = LicenseClient.Heartbeat(_serverUrl, _licenseKey);
            if (response == null) return; // sin red / servidor caído → conservamos el estado previo

            // Only a positive server value replaces the grace period, so 0 or negative keeps the
            // previous one; the value is not saved to disk and resets to 3 on restart.
            _graceDays = response.GraceDays > 0 ? response.GraceDays : _graceDays;
            // Captured after updating grace days, so a grace change alone can flip the mode
            // without raising the event.
            bool previouslyReadOnly = IsReadOnly();

            if (!response.Valid)
            {
                // An invalid response keeps the old check time but Cancelled makes it read-only at
                // once.
                Current.State = LicenseState.Cancelled;
            }
            else
            {
                Current.State = MapState(response.Status, response.SubscriptionStatus);
                Current.LastGoodCheckinAt = DateTime.UtcNow;
            }
            // Saved on every answered check so the next start sees the latest state even offline.
            LicenseStateStore.Save(_stateFilePath, Current);

            if (IsReadOnly() != previouslyReadOnly && StatusChanged != null)
                StatusChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Tenant status outranks subscription status; any unrecognised value counts as Active.
        /// </summary>
        private static LicenseState MapState(string tenantStatus, string subscriptionStatus)
        {
            if (tenantStatus == "suspended") return LicenseState.Suspended;
            if (tenantStatus == "cancelled") return LicenseState.Cancelled;
            if (subscriptionStatus == "trialing") return LicenseState.Trialing;
            return LicenseState.Active;
        }
    }
}
