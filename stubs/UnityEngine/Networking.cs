// Stand-in for UnityEngine.Networking's UnityWebRequest (Unity can't run here): a GET sent with HttpClient
// beside the frames. A coroutine that yields SendWebRequest() resumes in the first frame after the reply.
// While a request is under way each frame lasts its real 1/45 s, as on the phone, so a reply takes the
// frames it would there.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal string m_Text;

        public string text { get { return m_Text; } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest m_Request;

        internal override bool IsDone() { return m_Request.isDone; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private static readonly List<UnityWebRequest> underway = new List<UnityWebRequest>();

        private readonly string url;
        private Task<HttpResponseMessage> task;
        private Result m_Result = Result.InProgress;
        private string m_Error;

        /// <summary>Seconds before the request gives up; 0 waits for ever.</summary>
        public int timeout;
        public DownloadHandler downloadHandler = new DownloadHandler();

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            CancellationTokenSource cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            task = client.GetAsync(url, cancel.Token);
            underway.Add(this);
            return new UnityWebRequestAsyncOperation { m_Request = this };
        }

        public bool isDone
        {
            get
            {
                if (m_Result == Result.InProgress && task != null && task.IsCompleted) Finish();
                return m_Result != Result.InProgress;
            }
        }

        public Result result { get { return m_Result; } }
        public string error { get { return m_Error; } }

        private void Finish()
        {
            underway.Remove(this);
            if (task.Status != TaskStatus.RanToCompletion)
            {
                m_Result = Result.ConnectionError;
                m_Error = task.IsCanceled ? "Request timeout" : task.Exception.GetBaseException().Message;
                return;
            }
            HttpResponseMessage response = task.Result;
            downloadHandler.m_Text = response.Content.ReadAsStringAsync().Result;
            m_Result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
            m_Error = response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
        }

        /// <summary>Whether a request is under way: the frame loop then keeps real time.</summary>
        internal static bool AnyUnderway()
        {
            foreach (UnityWebRequest request in underway.ToArray())
            {
                if (!request.isDone) return true;
            }
            return false;
        }

        public void Dispose()
        {
            underway.Remove(this);
        }
    }
}
