/*
 * Posts a license key as JSON to the server's heartbeat endpoint and turns the JSON reply into a
 * LicenseHeartbeatResponse. Heartbeat builds and sends the request, then hands the response to
 * ReadResponse. A WebException that still carries an HTTP response, such as an error status, is
 * parsed the same way, so a refusal from the server still yields its fields. Every other failure,
 * including a body that cannot be read or parsed, returns null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace NortaNo.Core.Licensing
{
    public class LicenseHeartbeatResponse
    {
        public bool Valid { get; set; }
        public string Status { get; set; }
        public string SubscriptionStatus { get; set; }
        public int GraceDays { get; set; }
        public string Reason { get; set; }
    }

    public static class LicenseClient
    {
        public static LicenseHeartbeatResponse Heartbeat(string serverUrl, string licenseKey, int timeoutMs = 10000)
        {
            try
            {
                // TrimEnd stops a base URL that ends in '/' from producing a double slash before
                // "api".
                var request = (HttpWebRequest)WebRequest.Create(serverUrl.TrimEnd('/') + "/api/license/heartbeat");
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = timeoutMs;

                var serializer = new JavaScriptSerializer();
                var bodyJson = serializer.Serialize(new { licenseKey = licenseKey });
                var bytes = Encoding.UTF8.GetBytes(bodyJson);
                // This is the UTF-8 byte count, not the character count, and it must be set before
                // GetRequestStream opens the body.
                request.ContentLength = bytes.Length;
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);

                using (var response = (HttpWebResponse)request.GetResponse())
                    return ReadResponse(response, serializer);
            }
            catch (WebException wex)
            {
                // Non-success HTTP statuses arrive here as a WebException whose Response still
                // holds the server's reply body.
                var state = wex.Response as HttpWebResponse;
                if (state != null)
                {
                    try { return ReadResponse(state, new JavaScriptSerializer()); }
                    catch { return null; }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static LicenseHeartbeatResponse ReadResponse(HttpWebResponse response, JavaScriptSerializer serializer)
        {
            using (var stream = response.GetResponseStream())
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                string body = reader.ReadToEnd();
                // Values come back boxed as object, which is why graceDays goes through
                // Convert.ToInt32 below.
                var dict = serializer.Deserialize<Dictionary<string, object>>(body);
                // A missing "valid" counts as false and a missing "graceDays" defaults to 3. The
                // status, subscriptionStatus and reason fields become null when they are absent or
                // JSON null.
                return new LicenseHeartbeatResponse
                {
                    Valid = dict.ContainsKey("valid") && (bool)dict["valid"],
                    Status = dict.ContainsKey("status") && dict["status"] != null ? dict["status"].ToString() : null,
                    SubscriptionStatus = dict.ContainsKey("subscriptionStatus") && dict["subscriptionStatus"] != null ? dict["subscriptionStatus"].ToString() : null,
                    Reason = dict.ContainsKey("reason") && dict["reason"] != null ? dict["reason"].ToString() : null,
                    GraceDays = dict.ContainsKey("graceDays") ? Convert.ToInt32(dict["graceDays"]) : 3,
                };
            }
        }
    }
}
