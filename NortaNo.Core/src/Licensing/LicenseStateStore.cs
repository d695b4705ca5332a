/*
 * Stores a LicenseStatus in a text file as two key=value lines, State by enum name and
 * LastGoodCheckinAt as ticks, and reads it back. Load starts from Unknown with no check-in, so a
 * missing file or unreadable lines give a status that counts as read-only.
 */
using System;
using System.IO;
using System.Globalization;

namespace NortaNo.Core.Licensing
{
    public static class LicenseStateStore
    {
        public static LicenseStatus Load(string filePath)
        {
            var status = new LicenseStatus { State = LicenseState.Unknown, LastGoodCheckinAt = null };
            if (!File.Exists(filePath)) return status;

            foreach (var line in File.ReadAllLines(filePath))
            {
                // A limit of 2 splits only at the first '=', so a value containing '=' stays
                // whole. Lines without '=' are skipped.
                var parts = line.Split(new[] { '=' }, 2);
                if (parts.Length != 2) continue;
                if (parts[0] == nameof(LicenseStatus.State))
                {
                    LicenseState s;
                    if (Enum.TryParse(parts[1], out s)) status.State = s;
                }
                else if (parts[0] == nameof(LicenseStatus.LastGoodCheckinAt))
                {
                    long ticks;
                    // An empty value means no check-in was saved. The Kind is set to Utc to match
                    // the UtcNow arithmetic in IsReadOnly.
                    if (parts[1].Length > 0 && long.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
                        status.LastGoodCheckinAt = new DateTime(ticks, DateTimeKind.Utc);
                }
            }
            return status;
        }

        public static void Save(string filePath, LicenseStatus status)
        {
            var lines = new[]
            {
                $"{nameof(LicenseStatus.State)}={status.State}",
                $"{nameof(LicenseStatus.LastGoodCheckinAt)}={(status.LastGoodCheckinAt.HasValue ? status.LastGoodCheckinAt.Value.Ticks.ToString(CultureInfo.InvariantCulture) : string.Empty)}"
            };
            File.WriteAllLines(filePath, lines);
        }
    }
}
