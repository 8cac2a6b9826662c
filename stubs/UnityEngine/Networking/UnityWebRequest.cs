// Stand-in for Unity's UnityWebRequest (stubs/, not Unity's code): real HTTP through one shared HttpClient.
// SendWebRequest runs the request on a background task; a coroutine waits on the returned operation.
// error is null on success, else the status line (e.g. "HTTP/1.1 404 Not Found") or the connection failure.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        static readonly HttpClient client = new HttpClient();

        readonly string url;
        readonly string method;
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();

        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;

        volatile bool done;
        string errorText;
        Result resultValue = Result.InProgress;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "POST");
            request.uploadHandler = new UploadHandlerRaw(formData.data);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public string error
        {
            get { return done ? errorText : null; }
        }

        public Result result
        {
            get { return done ? resultValue : Result.InProgress; }
        }

        internal bool isDone
        {
            get { return done; }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Each call builds and sends a new request, so a second call sends it again. Unity
            // throws InvalidOperationException once a request has been sent.
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
            }
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (message.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                else
                {
                    message.Headers.Remove(header.Key);
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            Task.Run(() => Run(message));
            return new UnityWebRequestAsyncOperation(this);
        }

        async Task Run(HttpRequestMessage message)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(message, cancel.Token))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (downloadHandler != null)
                    {
                        downloadHandler.data = body;
                    }
                    if (response.IsSuccessStatusCode)
                    {
                        resultValue = Result.Success;
                    }
                    else
                    {
                        resultValue = Result.ProtocolError;
                        errorText = "HTTP/" + response.Version.Major + "." + response.Version.Minor + " "
                            + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                resultValue = Result.ConnectionError;
                errorText = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally
            {
                message.Dispose();
                done = true;
            }
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            this.request = request;
        }

        public override bool isDone
        {
            get { return request.isDone; }
        }
    }
}
