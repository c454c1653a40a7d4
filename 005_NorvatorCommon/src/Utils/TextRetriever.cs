/*
 * Downloads a URL's body as text and returns a TextResult holding either the text or an exception,
 * so callers check a property instead of catching. A non-success HTTP status becomes a
 * TextException carrying that status. Any other failure is wrapped in a TextException with the
 * original as its inner exception.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Norvator.Common.Utils
{
    public class TextRetriever
    {
        public static async Task<TextResult> GetAsync(string url)
        {
            try
            {
                HttpResponseMessage response;
                // GetAsync buffers the whole body by default, so the content can still be read
                // after the client is disposed.
                using (HttpClient http = new HttpClient())
                {
                    response = await http.GetAsync(url);
                }

                if(!response.IsSuccessStatusCode)
                {
                    // The message is the numeric code, then the name, for example "404 NotFound".
                    // It is caught below and returned, not propagated.
                    throw new TextException($"{(int)response.StatusCode} {response.StatusCode.ToString()}", response.StatusCode);
                }

                var body = await response.Content.ReadAsStringAsync();

                return new TextResult(body);
            }
            catch(TextException te)
            {
                return new TextResult(te);
            }
            catch(Exception ex)
            {
                // Network and other failures are wrapped with a fixed message.
                return new TextResult(ex);
            }
        }
    }

    public class TextResult
    {
        public string Text { get; private set; }
        public Exception Exception { get; private set; }

        /// <summary>
        /// Exactly one of Text and Exception is set, depending on the constructor used.
        /// </summary>
        public TextResult(string text)
        {
            Text = text;
        }

        public TextResult(Exception exception)
        {
            Exception = new TextException("Error retrieving text information.", exception);
        }

        public TextResult(TextException exception)
        {
            Exception = exception;
        }
    }

    public class TextException : Exception
    {
        /// <summary>
        /// OK stays as the default when the failure did not come from an HTTP status.
        /// </summary>
        public System.Net.HttpStatusCode Status { get; set; } = System.Net.HttpStatusCode.OK;

        public TextException(string message) : base(message)
        { }

        public TextException(string message, System.Net.HttpStatusCode status) : base(message)
        {
            Status = status;
        }

        public TextException(string message, System.Exception exception) : base(message, exception)
        { }
    }
}
