/*
 * Provides network helpers: a connectivity probe, opening a URL in a browser through a chain of
 * fallbacks, a regex email check, and simple GET and POST calls that return the response body as
 * text. OpenUrl first asks GetDefaultBrowserPath, which reads the user's http association from the
 * registry. If that fails, it tries a fixed browser install path from GetFirefoxLocation as its
 * last step. GetRequest builds its query string with BuildUrl. No state is shared between calls,
 * and each request creates and disposes its own client.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;


namespace AlbeLix.Helper
{
    public class InternetHelper
    {
        #region Const
        public const string UrlEncoded = "application/x-www-form-urlencoded";
        public const string MethodPost = "POST";
        public const string MethodGet = "GET";
        #endregion
        #region Constructors
        public InternetHelper()
        {
        }
        #endregion
        #region Public
        /// <summary>
        /// Each read makes a blocking HTTP request, so reading it on a UI thread stalls until the
        /// server answers or the request fails. Any exception, such as no network, a failed name
        /// lookup or an error status, yields false.
        /// </summary>
        public static bool IsOnline
        {
            get
            {
                try
                {

                    string url = "http://clients3.google.com/generate_204";
                    using (var client = new WebClient())
                    {
                        string response = client.DownloadString(url);
                        // The endpoint answers with an empty body; any other body, such as a
                        // login page put in between, counts as offline.
                        if (response.Length == 0)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Tries, in order, the default browser executable from the registry, then the shell with
        /// the bare URL when no executable is found or starting it fails, then the browser protocol
        /// prefix on Windows 10, then a fixed browser install path. Returns false only when that
        /// last step throws. If no install path is found, it still returns true.
        /// </summary>
        public static bool OpenUrl(string website)
        {
            var started = false;
            try
            {
                try
                {

                    var browserPath = GetDefaultBrowserPath();
                    if (!String.IsNullOrEmpty(browserPath))
                    {
                        Process.Start(browserPath, website);
                        return true;
                    }

                    // Marks that the shell call below is already the fallback, so if it throws,
                    // the catch rethrows to the outer handler instead of repeating the same call.
                    started = true;
                    Process.Start(website);
                }
                catch (Exception)
                {
                    if (started) throw;
                    Process.Start(website);
                }
            }
            catch (Exception)
            {
                //zweiter versuch
                try
                {
                    // On other versions the bare throw rethrows the exception caught by the outer
                    // handler, which sends control straight to the install-path attempt.
                    if (WindowsVersionHelper.Version == WindowsVersion.Win10)
                    {
                        Process.Start("microsoft-edge:" + website);
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (Exception)
                {
                    //im letzten versuch probieren wir es mit einem harten path
                    try
                    {
                        string fallback = GetFirefoxLocation();

                        if (!String.IsNullOrEmpty(fallback) && File.Exists(fallback))
                        {
                            Process.Start(fallback, website);
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks the process's Program Files folder first, then the x86 folder on 64-bit systems.
        /// Returns null when neither holds the executable.
        /// </summary>
        private static string GetFirefoxLocation()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Mozilla Firefox\firefox.exe");
            if (File.Exists(path)) return path;
            if (WindowsVersionHelper.is64bit())
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"Mozilla Firefox\firefox.exe");
                if (File.Exists(path)) return path;
            }
            return null;
        }


        /// <summary>
        /// The ProgId under UserChoice names a class whose shell\open\command value holds a command
        /// line. PathHelper.GetPathAndArguments splits that line, and the program part is kept only
        /// if that file exists. When this yields nothing, the machine-wide http\shell\open\command
        /// is tried the same way. Returns null if neither gives an existing file.
        /// </summary>
        private static string GetDefaultBrowserPath()
        {
            string keyPath = null;
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", false);
            var programName = key?.GetValue("ProgId").ToString();
            if (!String.IsNullOrEmpty(programName))
            {
                //user program name
                key.Dispose();
                key = Registry.ClassesRoot.OpenSubKey(programName + @"\shell\open\command");
                var browserPath = key?.GetValue("").ToString();
                if (!String.IsNullOrEmpty(browserPath))
                {
                    string program;
                    string args;
                    PathHelper.GetPathAndArguments(browserPath, out program, out args);
                    if (!String.IsNullOrEmpty(program) && File.Exists(program)) keyPath = program;
                }
            }


            if (String.IsNullOrEmpty(keyPath))
            {
                // Releases whichever key the first lookup left open before the variable is reused.
                key?.Dispose();
                key = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command", false);
                var browserPath = key?.GetValue("").ToString();
                if (!String.IsNullOrEmpty(browserPath))
                {
                    string program;
                    string args;
                    PathHelper.GetPathAndArguments(browserPath, out program, out args);
                    if (!String.IsNullOrEmpty(program) && File.Exists(program)) keyPath = program;
                }
            }

            key?.Dispose();
            return keyPath;
        }

        /// <summary>
        /// The '@' must exist and must not be the first character; any '@' after the first one
        /// makes the regex fail.
        /// </summary>
        public static bool IsEmailValidRegex(string email)
        {
            if (String.IsNullOrEmpty(email)) return false;

            try
            {
                var index = email.IndexOf("@");
                if (index <= 0) return false;

                // Drops everything from the first '+' up to the '@', so a local part of the form
                // name+tag is checked as just name.
                if (email.Substring(0, index).Contains("+"))
                {
                    var plus = email.Substring(0, index).IndexOf("+");
                    string revised = email.Substring(0, plus) + email.Substring(index);
                    // The first local-part segment may hold letters of either case, digits, '_'
                    // and '-'. Later dot-separated segments and the whole domain allow lowercase
                    // only. The address must end with a dot and at least two letters, so an
                    // uppercase domain or a one-letter ending fails.
                    return Regex.IsMatch(revised, "^[_a-zA-Z0-9-]+(\\.[_a-z0-9-]+)*@[a-z0-9-]+(\\.[a-z0-9-]+)*(\\.[a-z]{2,})$");
                }


                return Regex.IsMatch(email,
                                           "^[_a-zA-Z0-9-]+(\\.[_a-z0-9-]+)*@[a-z0-9-]+(\\.[a-z0-9-]+)*(\\.[a-z]{2,})$");
            }
            catch (Exception)
            {
                // Any exception from the string or regex calls counts as an invalid address.
                return false;
            }
        }

        /// <summary>
        /// Follows up to 10 redirects and returns the body whatever the status code, so an error
        /// page comes back as ordinary text. Exceeding the timeout in milliseconds surfaces as an
        /// exception from the await.
        /// </summary>
        public static async Task<String> GetRequest(string url, Dictionary<string, string> parameters = null,
           int timeout = 15000)
        {
            HttpClientHandler requestOptions = new HttpClientHandler();
            var maxRedirects = 10;
            requestOptions.MaxAutomaticRedirections = maxRedirects;
            using (HttpClient hc = new HttpClient(requestOptions))
            {
                hc.Timeout = TimeSpan.FromMilliseconds(timeout);
                string urlParameters = BuildUrl(url, parameters);
                HttpResponseMessage httpResponse = await hc.GetAsync(urlParameters);

                string result = await httpResponse.Content.ReadAsStringAsync();

                return result;
            }
        }

        public static async Task<String> PostRequest(string url, Dictionary<string, string> parameters = null,
          int timeout = 15000)
        {
            HttpClientHandler requestOptions = new HttpClientHandler();
            var maxRedirects = 10;
            requestOptions.MaxAutomaticRedirections = maxRedirects;
            using (HttpClient hc = new HttpClient(requestOptions))
            {
                hc.Timeout = TimeSpan.FromMilliseconds(timeout);

                // A null dictionary sends an empty form body rather than failing.
                FormUrlEncodedContent content = new FormUrlEncodedContent(parameters ?? new Dictionary<string, string>());
                HttpResponseMessage httpResponse = await hc.PostAsync(url, content);
                string result = await httpResponse.Content.ReadAsStringAsync();

                return result;
            }
        }

        /// <summary>
        /// Appends the parameters as a query string in the dictionary's enumeration order, with '?'
        /// before the first pair and '&amp;' between the rest. Keys and values are escaped with
        /// Uri.EscapeDataString. For example, base plus {q: "a b", n: "1"} gives
        /// base?q=a%20b&amp;n=1. A null or empty dictionary returns the URL unchanged.
        /// </summary>
        public static string BuildUrl(string url, Dictionary<string, string> parameters)
        {
            if (parameters == null) return url;
            StringBuilder sb = new StringBuilder();
            sb.Append(url);
            var first = true;
            foreach (var key in parameters.Keys)
            {
                if (first)
                {
                    first = false;
                    sb.Append("?");
                }
                else
                {
                    sb.Append("&");
                }

                parameters.TryGetValue(key, out var val);
                // A null value is rejected with an exception before any escaping, so no half-built
                // query string is returned.
                if (val == null) throw new Exception("Dictionary enthält ein Null values in parameters");
                sb.Append(Uri.EscapeDataString(key));
                sb.Append("=");
                sb.Append(Uri.EscapeDataString(val));
            }

            return sb.ToString();
        }
        #endregion
    }
}
