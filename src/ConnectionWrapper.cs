/*
 * Sends HTTP GET and POST requests for a Xamarin.Forms page and reports failures to the user as
 * Dutch alert dialogs on that page. MakeRequest does all the work: it puts the cached token into
 * the URL, optionally redirects it to another server, sends it with Basic authentication and a
 * 20-second timeout, then maps connection failures and several status codes to alerts before
 * returning the body, "OK" or null. GetData and the string PostData return that body, and the bool
 * PostData parses it as a Result. The token is held in one static field shared by every call.
 */
#pragma warning disable 1591
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace SalonPortal
{
    public class ConnectionWrapper
    {
        /// <summary>
        /// Cached token. It is filled from the "token" resource on the first read of Token, and
        /// after that only the setter changes it.
        /// </summary>
        private static string _token;

        private static AuthenticationHeaderValue Authorization
        {
            get
            {
                // Turns the "authentication" resource into UTF-8 bytes and then Base64 for the
                // Basic scheme. The header is rebuilt on every access, so a changed resource takes
                // effect on the next request.
                string encoded = Convert.ToBase64String(
                    Encoding.UTF8.GetBytes(Application.Current.Resources["authentication"].ToString()));

                return new AuthenticationHeaderValue("Basic", encoded);
            }
        }

        public static string Token
        {
            get
            {
                // Lazy load. Setting Token to null makes the next read fetch the resource again.
                if (_token == null)
                    _token = (string) Application.Current.Resources["token"];
                return _token;
            }

            set => _token = value;
        }

        private static async Task<string> MakeRequest(Page page, string url, bool isPost,
            string content = null, SuppressError suppressError = SuppressError.None, bool fetchResult = false)
        {
            // A null URL returns null without showing any alert.
            if (url == null)
                return null;

            url = url.Replace("[token]", Token);
            url = url.Replace("+", "%2b"); // this fixes an issue with urls that contain a plus symbol, as these get
                                           // translated to spaces by the call to HttpClient/SetRequestUri.
            string server = Environment.GetEnvironmentVariable("SALONPORTAL_SERVER");
            // Keeps the path and query of url and takes the scheme, host and port from the server
            // variable. This needs url to be an absolute URI.
            if (!string.IsNullOrEmpty(server))
                url = new Uri(new Uri(server), new Uri(url).PathAndQuery).AbsoluteUri;

            HttpResponseMessage response = null;
            // Set by the catch block so that the general connection alert below does not appear a
            // second time.
            bool shownConnectionError = false;

            using (HttpClient client = new HttpClient())
            {
                // These ServicePointManager settings are process-wide, and they are assigned again
                // before every request.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls |
                                                       SecurityProtocolType.Tls11 |
                                                       SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };

                try
                {
                    // If the 20-second timeout runs out, an exception is thrown and handled by the
                    // catch block like any other connection failure.
                    client.Timeout = new TimeSpan(0, 0, 20);
                    client.DefaultRequestHeaders.Authorization = Authorization;

                    // Content takes priority over isPost, so non-null content is always sent as a
                    // JSON POST.
                    if (content != null)
                        response = await client.PostAsync(url, new StringContent(content, Encoding.UTF8, "application/json"));
                    else if (isPost)
                        response = await client.PostAsync(url, null);
                    else
                        response = await client.GetAsync(url);
                } 
                catch (Exception ex)
                {
                    await page.DisplayAlert("Verbindingsfout",
                        $"Er is een verbindingsfout opgetreden. Zorg a.u.b. voor een werkende " +
                        "internetverbinding." + Environment.NewLine + Environment.NewLine +
                        "Details: " + ex.Message, "Ok");
                    shownConnectionError = true;
                }
            }

            if (response == null)
            {
                if (!shownConnectionError)
                    await page.DisplayAlert("Verbindingsfout",
                        $"Er is een verbindingsfout opgetreden, er was een onderbreking in internetverbinding. " +
                        "Probeer het later opnieuw.",
                        "Ok");
                return null;
            }

            // Without fetchResult, a 200 returns "OK" and the body is never read. Every other
            // status continues to the checks below.
            if (!fetchResult && response.StatusCode == HttpStatusCode.OK)
                return "OK";

            // Only None shows the 204 and 400 alerts, so NoContent and All both hide them. The
            // 404, 503 and 500 alerts appear whatever suppressError is, and afterwards the body is
            // still read and returned.
            if (suppressError == SuppressError.None && response.StatusCode == HttpStatusCode.NoContent)
            {
                await page.DisplayAlert("Geen gegevens", $"Voor de gemaakte keuze zijn geen opties beschikbaar," +
                    " maak een andere keuze.", "Ok");
            } 
            else if (response.StatusCode == HttpStatusCode.NotFound)
                await page.DisplayAlert("Verbindingsfout", $"Er is een fout opgetreden binnen de app, er" +
                    " is niets gevonden. Probeer het later opnieuw.", "Ok");
            else if (suppressError == SuppressError.None && response.StatusCode == HttpStatusCode.BadRequest)
                await page.DisplayAlert("Verbindingsfout", $"Er is een fout opgetreden binnen de app, er" +
                    " is momenteel geen toegang. Probeer het later opnieuw.", "Ok");
            else if (response.StatusCode == HttpStatusCode.ServiceUnavailable)
                await page.DisplayAlert("Verbindingsfout", $"Er is een fout opgetreden binnen de app, de cloud kan" +
                    " niet gevonden worden. Probeer het later opnieuw.", "Ok");
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
                await page.DisplayAlert("Verbindingsfout", $"Er is een fout opgetreden binnen de app, verbinding met" +
                    " een onjuiste salon of interne fout. Probeer het later opnieuw.", "Ok");
            else if (response.StatusCode == HttpStatusCode.Forbidden)
            {
                await page.DisplayAlert("Aanmeldfout", 
                    $"Het ingestelde wachtwoord is onveilig. Stel een nieuw wachtwoord in in Belvibex Beheer " + 
                        "(Medewerkers - Wachtwoorden). Zorg er voor dat het wachtwoord minimaal 10 tekens" + 
                        " lang en een hoofdletter en speciaal teken bevat.", "Ok");
                // A 403 or 401 returns null, so the caller never receives the body.
                return null;
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                await page.DisplayAlert("Aanmeldfout",
                    $"De combinatie van gebruikersnaam en wachtwoord is onjuist.", "Ok");
                return null;
            }

            var result = await response.Content.ReadAsStringAsync();
            // default here is null for string. An empty or whitespace-only body therefore returns
            // null.
            if (String.IsNullOrWhiteSpace(result))
                return default;

            return result;
        }

        public static async Task<string> GetData(Page page, string url,
            SuppressError suppressError = SuppressError.None)
        {
            // A GET always sets fetchResult, so a 200 returns the body rather than "OK".
            return await MakeRequest(page, url, false, suppressError: suppressError, fetchResult: true);
        }

        /// <summary>
        /// This overload always passes fetchResult as true, so the caller gets the raw body or
        /// null.
        /// </summary>
        public static async Task<string> PostData(Page page, string url, string content = null, SuppressError suppressError = SuppressError.None)
        {
            // Posts JSON when content is given, and an empty POST without it.
            return await MakeRequest(page, url, true, content, suppressError, true);
        }

        public static async Task<bool> PostData(Page page, string url, string content, bool fetchResult, SuppressError suppressError = SuppressError.None)
        {
            // When fetchResult is false, MakeRequest can return "OK" only for a 200.
            var response = await MakeRequest(page, url, true, content, suppressError, fetchResult);

            // Without fetchResult a 200 comes back as "OK", with no body to read.
            if (!fetchResult && response == "OK")
                return true;

            Result result;
            try
            {
                // A body that cannot be parsed as a Result is logged together with its URL, and
                // the method returns false.
                result = JsonConvert.DeserializeObject<Result>(response);
            }
            catch(Exception ex)
			{
                LogService.LogError(ex, "PostData: " + url);
                return false;
			}

            // Success requires a non-null Result whose IsError is false. A JSON body of "null"
            // returns false.
            return result != null && !result.IsError;
        }

        public enum SuppressError
        {
            /// <summary>
            /// All errors are shown.
            /// </summary>
            None,

            /// <summary>
            /// Suppress the "no content" error message.
            /// </summary>
            NoContent,

            /// <summary>
            /// MakeRequest only ever compares against None, so All has the same effect as
            /// NoContent.
            /// </summary>
            All
        }
    }
}
