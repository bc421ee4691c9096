/*
 * Generic HTTP helpers that convert T to and from JSON with Json.NET. Instance methods read lists
 * and write single items against SharedData.WebServiceUrl, appending the id for update and delete,
 * and report success from the response status. Static methods post form, multipart or raw JSON
 * bodies, or read one object with an optional Authorization header. Each call builds its own
 * HttpClient. Some methods turn any exception into a null response or default(T), while the others
 * let request and parsing exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;
using CalroRo.Mobile.Global;
using System.Net.Http.Headers;

namespace Plugin.RestClient
{
   public class RestClient<T>
   {
        /// <summary>
        /// Sends a fixed bearer header and parses the body as a JSON array. GetStringAsync throws
        /// on a non-success status, so an error response never reaches the deserializer.
        /// </summary>
        public async Task<List<T>> GetAsync(string serviceUri)
        {
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", "Bearer YOUR_API_TOKEN");
            string AllProductAsString = await client.GetStringAsync(serviceUri);
            return JsonConvert.DeserializeObject<List<T>>(AllProductAsString);


        }
        /// <summary>
        /// Returns true only for a 2xx status. Other statuses give false rather than an exception.
        /// </summary>
        public async Task<bool> PostAsync(T t)
        {
            HttpClient client = new HttpClient();
            HttpContent content = new StringContent(JsonConvert.SerializeObject(t));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var result = await client.PostAsync(SharedData.WebServiceUrl, content);
            return result.IsSuccessStatusCode;
        }

        public async Task<bool> PutAsync(int id, T t)
        {
            HttpClient client = new HttpClient();
            HttpContent content = new StringContent(JsonConvert.SerializeObject(t));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            // The id is appended with no separator, so a base URL ending in "items/" and id 7 give
            // "items/7". The base URL must end with a slash.
            var result = await client.PutAsync(SharedData.WebServiceUrl + id, content);
            return result.IsSuccessStatusCode;
        }

        /// <summary>
        /// Only the id picks the resource; the t argument is not sent.
        /// </summary>
        public async Task<bool> DeleteAsync(int id, T t)
        {
            HttpClient client = new HttpClient();
            var result = await client.DeleteAsync(SharedData.WebServiceUrl + id);
            return result.IsSuccessStatusCode;
        }
        
        /// <summary>
        /// Sends the pairs as form fields. Any exception returns null, so callers must check for
        /// null before reading the status.
        /// </summary>
        public static async Task<System.Net.Http.HttpResponseMessage > PostDataAsync(string serviceUri, List<KeyValuePair<string, string>> content)
        {
            try
            {
                HttpClient client = new HttpClient();

                using (var formContent = new FormUrlEncodedContent(content))
                {
                    // The headers are cleared and Content-Type is added back as plain
                    // application/x-www-form-urlencoded, with no charset parameter.
                    formContent.Headers.Clear();
                    formContent.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    
                    var result = await client.PostAsync(serviceUri, formContent);
                    return result;
                }
            }
            catch (Exception e)
            {
                return null;
            }
            
        }


        public static async Task<System.Net.Http.HttpResponseMessage> PostImageDataAsync(string serviceUri, List<KeyValuePair<string, string>> content)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                using (var formContent = new MultipartFormDataContent())
                {
                    // Fields are taken by position: entry 0 is sent as "id" and entry 1 as
                    // "image". A list with fewer than two entries throws inside the try block, so
                    // the method returns null.
                    formContent.Add(new StringContent(content[1].Value), "image");
                    formContent.Add(new StringContent(content[0].Value), "id");

                    
                    var result = await httpClient.PostAsync(serviceUri, formContent);
                    return (result);
                }
            }
            catch (Exception e)
            {
                return null;
            }

        }

        /// <summary>
        /// Posts an already serialized JSON string as UTF-8. Network exceptions are not caught
        /// here.
        /// </summary>
        public static async Task<System.Net.Http.HttpResponseMessage> PostDataAsyncFromJsonString(string serviceUri, string content)
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            



            var result = await client.PostAsync(serviceUri,
               new  StringContent(content, Encoding.UTF8, "application/json"));

            return result;
            
        }

        /// <summary>
        /// The email is appended to the URI as is, and the body is parsed as a single T. Failures
        /// propagate to the caller.
        /// </summary>
        public static async Task<T> GETDataAsync(string serviceUri, string email)
        {
                HttpClient httpclient = new HttpClient();
                string ContenteMail = await httpclient.GetStringAsync(serviceUri + email);

                T result = JsonConvert.DeserializeObject<T>(ContenteMail);

                return result;
        }

        /// <summary>
        /// The token is sent trimmed but otherwise verbatim as the Authorization header, so the
        /// caller supplies any scheme prefix. Every failure yields default(T), which is null for
        /// class types and is what AcceuilPagemodel tests for.
        /// </summary>
        public static async Task<T> GETDataAsyncWithToken(string serviceUri, string token)
        {
            try
            {

                HttpClient httpclient = new HttpClient();
                httpclient.DefaultRequestHeaders.Add("Authorization",token.Trim());
                string ContenteMail = await httpclient.GetStringAsync(serviceUri.Trim());

                T result = JsonConvert.DeserializeObject<T>(ContenteMail);

                return result;


            }
            catch (Exception e)
            {

                return default(T);

            }
        }

    }
}
