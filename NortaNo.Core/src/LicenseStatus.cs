/*
 * Decides read-only mode from a license state and the UTC time of its last good check-in.
 */
namespace NortaNo.Core
{
    public enum LicenseState { Active, Trialing, Suspended, Cancelled, Unknown }

    public class LicenseStatus
    {
        public LicenseState State { get; set; }
        public System.DateTime? LastGoodCheckinAt { get; set; }

        public bool IsReadOnly(int graceDays)
        {
            if (State == LicenseState.Suspended || State == LicenseState.Cancelled) return true;
            if (State == LicenseState.Unknown) return true;
            if (!LastGoodCheckinAt.HasValue) return true;
            // Strictly greater: with graceDays 3, a check-in 3.0 days ago stays writable, while
            // 3.1 days does not.
            return (System.DateTime.UtcNow - LastGoodCheckinAt.Value).TotalDays > graceDays;
        }
    }
}
