// Stand-in for Unity's UnityWebRequest (not Unity itself): real HTTP calls through HttpClient, whose
// results are handed over inside the player loop, as Unity completes them on its main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.Networking
{
    public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

    public sealed class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public sealed class UnityWebRequest
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        static readonly HttpClient client = new HttpClient();
        static readonly List<UnityWebRequest> running = new List<UnityWebRequest>();

        static UnityWebRequest()
        {
            PlayerLoop.webRequests += () =>
            {
                foreach (var r in running.ToArray())
                    if (r.task.IsCompleted) { running.Remove(r); r.Complete(); }
            };
        }

        public int timeout { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        readonly string url, method;
        readonly Dictionary<string, string> form;
        readonly UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
        Task<(long code, string body)> task;

        UnityWebRequest(string url, string method, Dictionary<string, string> form)
        {
            this.url = url; this.method = method; this.form = form;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) => new UnityWebRequest(uri, "POST", formFields);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = Run();
            running.Add(this);
            return operation;
        }

        async Task<(long, string)> Run()
        {
            using var cts = timeout > 0 ? new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new System.Threading.CancellationTokenSource();
            using var msg = new HttpRequestMessage(new HttpMethod(method), url);
            if (form != null) msg.Content = new FormUrlEncodedContent(form);
            using var res = await client.SendAsync(msg, cts.Token).ConfigureAwait(false);
            return ((long)res.StatusCode, await res.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        void Complete()
        {
            if (task.IsCompletedSuccessfully)
            {
                (var responseCode, downloadHandler.text) = task.Result;
                result = responseCode >= 400 ? Result.ProtocolError : Result.Success;
                if (result != Result.Success) error = "HTTP/1.1 " + responseCode;
            }
            else
            {
                result = Result.ConnectionError;
                // A failed connection carries the .NET exception's message here, not Unity's own
                // error strings. A timeout cancels the task, which leaves Exception null, so that
                // case falls back to the fixed timeout text.
                error = task.Exception?.GetBaseException().Message ?? "Request timeout";
            }
            operation.isDone = true;
        }
    }
}
