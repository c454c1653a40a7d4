/*
 * Checks a user's credentials against a portal URL over HTTP and reports the outcome as a Result
 * instead of throwing. Check posts an empty body with the username and password in request headers
 * named u and p. A non-success status becomes a PortalAuthException, and a successful body goes to
 * Result.Parse. Parse accepts the user only when the JSON reply has status "success" and role
 * "firmware". Every failure path ends in a Result that carries an Exception, with IsValidUser left
 * false.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;

namespace Norvator.Common.Auth
{
    public class PortalAuth
    {
        public class Result
        {
            public Boolean IsValidUser { get; private set; }
            public Exception Exception { get; private set; }


            public Result(Boolean isValidUser)
            {
                IsValidUser = isValidUser;
            }


            public Result(Exception exception)
            {
                Exception = exception;
            }


            public Result(PortalAuthException exception)  
            {
                Exception = exception;
            }


            private static readonly System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();


            /// <summary>
            /// Any deserialization error is swallowed and yields IsValidUser false. A missing field
            /// leaves Status or Role null and fails the comparison, so a malformed reply looks the
            /// same as a rejected one.
            /// </summary>
            internal static Result Parse(String info)
            {
                Boolean isValidUser = false;
                try
                {
                    ResultInfo result = serializer.Deserialize<ResultInfo>(info);
                    if (result.Status == "success" && result.Role == "firmware")
                    {
                        isValidUser = true;
                    }
                }
                catch
                {

                }
             
                return new Result(isValidUser);
            }


            private class ResultInfo
            {
                public String Status { get; set; }
                public String Role { get; set; }
            }
        }



        public class PortalAuthException : Exception
        {
            /// <summary>
            /// Stays OK unless the status constructor is used; Check sets it only for non-success
            /// HTTP responses.
            /// </summary>
            public System.Net.HttpStatusCode Status { get; set; } = System.Net.HttpStatusCode.OK;


            public PortalAuthException(String message) : base(message) { }
            public PortalAuthException(String message, System.Net.HttpStatusCode status) : base(message) {
                Status = status;
            }


            public PortalAuthException(String message, Exception exception) : base(message, exception) { }
        }


        public static async Task<Result> Check(String url, String username, String password)
        {
            try
            {
                HttpClient client = new HttpClient();
                client.DefaultRequestHeaders.Add("u", username);
                client.DefaultRequestHeaders.Add("p", password);
                HttpResponseMessage response = await client.PostAsync(url, new StringContent(""));
                client.Dispose();

                if (!response.IsSuccessStatusCode)
                {
                    // The message pairs the numeric code with its name, e.g. 401 Unauthorized, and
                    // the first catch below turns the exception into a Result.
                    throw new PortalAuthException(String.Format("{0} {1}", (int)response.StatusCode, response.StatusCode.ToString()), response.StatusCode);
                }

                String info = await response.Content.ReadAsStringAsync();
                return Result.Parse(info);
            }
            catch(PortalAuthException exception)
            {
                return new Result(exception);   
            }
            catch (Exception exception)
            {
                // Only one level is unwrapped, so a request exception wrapping a lower-level
                // network error reports that inner cause; deeper nesting stays wrapped.
                if (exception.InnerException != null)
                {
                    return new Result(exception.InnerException);
                }

                return new Result(exception);
            }
        }
    }
}
