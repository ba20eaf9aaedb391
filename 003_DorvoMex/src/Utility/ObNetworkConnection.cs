/*
 * Checks internet reachability by requesting a fixed web page, reporting success only when it
 * answers with HTTP 200 OK.
 */
using System.Net;

namespace DorvoMex.Utility
{
    public class ObNetworkConnection
    {
        /// <summary>
        /// ping Google
        /// </summary>
        /// <returns>bool</returns>
        public static bool Ping()
        {
            try
            {
                var myRequest = (HttpWebRequest)WebRequest.Create("https://www.google.co.th/");
                // Timeout is in milliseconds, so the request waits up to 30 seconds.
                myRequest.Timeout = 30000;
                myRequest.Credentials = CredentialCache.DefaultNetworkCredentials;
                using (var response = (HttpWebResponse)myRequest.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    return false;
                }

            }
            catch
            {
                // Timeouts, name resolution failures and error statuses thrown by GetResponse all
                // report false.
                return false;
            }
            
        }
    }

}
