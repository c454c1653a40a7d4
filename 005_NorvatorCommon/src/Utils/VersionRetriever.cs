/*
 * Fetches a version string from a URL and parses it into a System.Version. The outcome is a
 * VersionResult that carries either the Version or an exception. Failure statuses, transport
 * errors, empty bodies and unparsable text all end up as a VersionException in the result instead
 * of being thrown. Parse only sees a body after a success status.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Norvator.Common.Utils
{
    public class VersionRetriever
    {
        public static async Task<VersionResult> GetAsync(string url)
        {
            try
            {
                HttpResponseMessage response;
                using (HttpClient http = new HttpClient())
                {
                    // The body is buffered by default, so it can still be read after the client is
                    // disposed.
                    response = await http.GetAsync(url);
                }

                if(!response.IsSuccessStatusCode)
                {
                    // For example, "503 ServiceUnavailable" with Status set. It is caught below
                    // and returned as the result.
                    throw new VersionException($"{(int)response.StatusCode} {response.StatusCode.ToString()}", response.StatusCode);
                }

                var body = await response.Content.ReadAsStringAsync();

                // Parse failures come back as a result directly, not through the catch blocks.
                return VersionRetriever.Parse(body);
            }
            catch(VersionException ve)
            {
                return new VersionResult(ve);
            }
            catch(Exception ex)
            {
                return new VersionResult(ex);
            }
        }

        private static VersionResult Parse(string versionInfo)
        {
            if(string.IsNullOrWhiteSpace(versionInfo))
            {
                return new VersionResult(new VersionException("Version info is null or empty"));
            }

            // TryParse accepts two to four dot-separated non-negative integers such as "2.5.1".
            // Text like "v2.5" fails and falls through to the malformed-data result.
            if (Version.TryParse(versionInfo, out Version version))
            {
                return new VersionResult(version);
            }

            return new VersionResult(new VersionException("Server returned unexpected or malformed version data."));
        }
    }

    public class VersionResult
    {
        public Version Version { get; private set; }
        public Exception Exception { get; private set; }

        public VersionResult(Version version)
        {
            Version = version;
        }

        /// <summary>
        /// Used for failures that are not VersionExceptions. The original is kept as the inner
        /// exception.
        /// </summary>
        public VersionResult(Exception exception)
        {
            Exception = new VersionException("Error retrieving version info.", exception);
        }

        /// <summary>
        /// Keeps the message and Status as thrown or built.
        /// </summary>
        public VersionResult(VersionException exception)
        {
            Exception = exception;
        }
    }

    public class VersionException : Exception
    {
        /// <summary>
        /// Status stays OK for parse failures, because only the HTTP-status path sets it.
        /// </summary>
        public System.Net.HttpStatusCode Status { get; set; } = System.Net.HttpStatusCode.OK;

        public VersionException(string message) : base(message)
        { }

        public VersionException(string message, System.Net.HttpStatusCode status) : base(message)
        {
            Status = status;
        }

        public VersionException(string message, System.Exception exception) : base(message, exception) 
        { }
    }
}
