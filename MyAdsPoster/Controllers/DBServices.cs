/*
 * Talks to the remote API at DBController.Host: each method appends a path to the host, makes the
 * call and turns JSON into objects. Table reads expect an envelope whose result property holds
 * rows, parsed into a DataTable or DataView. They come as blocking WebClient calls, RestSharp
 * async calls and pool-thread Task.Run wrappers. Writes send par as a JSON body and parse a
 * Response. Most readers catch failures, show an alert or log, and return an empty value, while
 * Api_GetObj, Update and Delete let exceptions reach the caller.
 */
using MyAdsPoster.Models;
using Newtonsoft.Json;

using RestSharp;

using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Text;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;


namespace MyAdsPoster.Controllers
{
    public class DBServices
    {
        public static int Status;
        public static string Message;
        public static LoginData logindata;
        /// <summary>
        /// No try: a network or JSON failure reaches the caller as an exception, unlike the other
        /// readers.
        /// </summary>
        public static T Api_GetObj<T>(string urlpart)
        {
            string uri = DBController.Host + urlpart;
            // For each http call
            ServicePointManager.Expect100Continue = true;
            // ServicePointManager settings are process-wide, so this TLS 1.2 choice applies to
            // every later connection, not only this one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            WebClient client = new WebClient();
            // Blocks the calling thread until the whole body is read; a non-success status throws
            // a WebException.
            var bytes = client.DownloadData(uri);
            // The body is decoded as UTF-8 and parsed as T; a JSON null yields default(T).
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes));
        }
        public List<string> Api_List(string part)
        {
            var data = new List<string>();
            string requestURI = DBController.Host + part;
            try
            {
                // For each http call
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                WebClient client = new WebClient();
                var bytes = client.DownloadData(requestURI);
                // The body must be a JSON array of strings such as ["a","b"]; anything else throws
                // and falls to the catch.
                data = JsonConvert.DeserializeObject<List<string>>(Encoding.UTF8.GetString(bytes));
                return data;
            }
            catch (Exception e)
            {
                // The alert is not awaited, so the empty list returns while it is still showing.
                Application.Current.MainPage.DisplayAlert("Warning!", e.Message, "OK");
                return data;
            }
            
        }
        /// <summary>
        /// Instance field shared by Api_DtTableN and Api_DtView, so concurrent calls on one
        /// instance overwrite each other's result. Api_DtTable2 runs on pool threads and keeps its
        /// own.
        /// </summary>
        ApiCallobj co = new ApiCallobj();
        public DataTable Api_DtTableN(string part)
        {
            DataTable dt = new DataTable();
            string requestURI = DBController.Host + part;
            try
            {
                // For each http call
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                WebClient client = new WebClient();
                var bytes = client.DownloadData(requestURI);
                string result = Encoding.UTF8.GetString(bytes);
                // Expects an object whose result holds an array of rows:
                // {"result":[{"id":1,"name":"a"}]} gives a table with columns id and name and one
                // row. Without result, dt becomes null.
                co = JsonConvert.DeserializeObject<ApiCallobj>(result);
                dt = co.result;
                return dt;
            }
            catch (Exception e)
            {
                // Not awaited; the caller gets an empty table with no columns.
                Application.Current.MainPage.DisplayAlert("Warning!", e.Message, "OK");
                return dt;
            }
        }
        public static DataTable dtable = new DataTable();
        public static async Task<DataTable> Api_DtTable(string part)
        {
            DataTable dt = new DataTable();
            try
            {
                // The full URL is Host plus part; the GET is awaited, so the calling thread is not
                // blocked.
                var client = new RestClient(DBController.Host + part);
                RestRequest request = new RestRequest();
                request.Method = Method.Get;
                var response = await client.GetAsync(request);
                // Same result envelope as Api_DtTableN, parsed from the response text.
                ApiCallobj co = JsonConvert.DeserializeObject<ApiCallobj>(response.Content);
                dt = co.result;
                return dt;
            }
            catch(Exception e)
            {
                // The alert is awaited, so the returned task completes only once the user
                // dismisses it.
                await Application.Current.MainPage.DisplayAlert("Warning!", e.Message, "OK");
                return dt;
            }
            
        }

        public static Task<RestResponse> Api_DtTable1(string part)
        {
            // Runs the blocking Get on a pool thread; the alert is handed to the UI thread.
            return Task.Run(() =>
            {
                RestResponse dt = new RestResponse();
                try
                {
                    var client = new RestClient(DBController.Host + part);
                    RestRequest request = new RestRequest();
                    request.Method = Method.Get;
                    dt  = client.Get(request);
                    return dt;
                }
                catch(Exception e)
                {
                    Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.DisplayAlert("Warning!", e.Message, "OK"));
                    // On failure callers get a blank RestResponse with no content, not an
                    // exception.
                    return dt;
                }
                
            });
        }
        
        public Task<DataTable> Api_DtTable2(string part)
        {
            return Task.Run(() =>
            {
                DataTable dt = new DataTable();
                // With no internet the request is skipped and an empty table returns without any
                // alert.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    string requestURI = DBController.Host + part;
                    try
                    {
                        // For each http call
                        ServicePointManager.Expect100Continue = true;
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                        WebClient client = new WebClient();
                        var bytes = client.DownloadData(requestURI);
                        string result = Encoding.UTF8.GetString(bytes);
                        ApiCallobj co = JsonConvert.DeserializeObject<ApiCallobj>(result);
                        dt = co.result;
                    }
                    catch (Exception e)
                    {
                        // This runs on a pool thread, so the alert is marshalled to the UI thread
                        // and not awaited; the empty table is still returned.
                        Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.DisplayAlert("Warning!", e.Message, "OK"));
                    }
                }
                return dt;
            });
        }
        public DataView Api_DtView(string part)
        {
            DataView dt = new DataView();
            string requestURI = DBController.Host + part;
            try
            {
                // For each http call
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                WebClient client = new WebClient();
                var bytes = client.DownloadData(requestURI);
                string result = Encoding.UTF8.GetString(bytes);
                co = JsonConvert.DeserializeObject<ApiCallobj>(result);
                // The view reads the rows of co.result in place, so later changes to that table
                // show through it.
                dt = new DataView(co.result);
                return dt;
            }
            catch (Exception e)
            {
                // Failure is only logged; callers get a DataView with no table behind it.
                Console.WriteLine(e.Message);
                return dt;
            }
            
        }
        public static async Task<Response> Insert(object par, string part)
        {
            // A new HttpClient for each call, disposed when the method ends.
            using (var client = new System.Net.Http.HttpClient())
            {
                string url = DBController.Host + part;
                Response responseData = new Response();
                // par is serialized with Json.NET defaults and sent as the JSON body of the POST.
                var content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(par), Encoding.UTF8, "application/json");
                try
                {
                    var response = await client.PostAsync(url, content);
                    var responseJsonString = await response.Content.ReadAsStringAsync();
                    // A non-success status is still read and parsed as Response, since only thrown
                    // exceptions reach the catch.
                    responseData = JsonConvert.DeserializeObject<Response>(responseJsonString);
                }
                catch (Exception e)
                {
                    // Network or parsing failures put the exception text into Message of an
                    // otherwise empty Response.
                    responseData.Message = e.Message;
                }
                return responseData;
            }
        }

        public static async Task<ResponseAll> GetData(object par, string part)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                string url = DBController.Host + part;
                ResponseAll responseData = new ResponseAll();
                var content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(par), Encoding.UTF8, "application/json");
                try
                {
                    var response = await client.PostAsync(url, content);
                    var responseJsonString = await response.Content.ReadAsStringAsync();
                    responseData = JsonConvert.DeserializeObject<ResponseAll>(responseJsonString);
                }
                catch (Exception e)
                {
                    // Here the exception text goes into Status, not Message as in Insert.
                    responseData.Status = e.Message;
                }
                return responseData;
            }
        }
        public async Task<Response> Update(object par, string part)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                string url = DBController.Host + part;
                var content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(par), Encoding.UTF8, "application/json");
                // No try: network and JSON failures reach the caller as exceptions.
                var response = await client.PutAsync(url, content);
                var responseJsonString = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<Response>(responseJsonString);
            }
        }

        public async Task<Response> Delete(object par, string part)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                string url = DBController.Host + part;
                var content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(par), Encoding.UTF8, "application/json");
                // As in Update, any failure propagates to the caller.
                var response = await client.DeleteAsync(url);
                var responseJsonString = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<Response>(responseJsonString);
            }
        }
    }
}
