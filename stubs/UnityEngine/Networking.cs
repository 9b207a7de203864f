// Stands in for UnityEngine.Networking.UnityWebRequest: hands the request on to .NET's HttpClient.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking {
    public class UnityWebRequest {
        static readonly HttpClient client = new HttpClient();
        readonly Func<HttpRequestMessage> message;
        Task task;

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        /// <summary>Null on success; the network failure or "HTTP/1.1 code reason" otherwise.</summary>
        public string error { get; private set; }
        /// <summary>Simulated time stands still while the answer comes, so a request is done when first polled.</summary>
        public bool isDone => task != null && task.Wait(10000);

        UnityWebRequest(Func<HttpRequestMessage> message) { this.message = message; }

        public static UnityWebRequest Post(string uri, string postData, string contentType) => new UnityWebRequest(() =>
            new HttpRequestMessage(HttpMethod.Post, uri) { Content = new StringContent(postData, Encoding.UTF8, contentType) });

        public UnityWebRequestAsyncOperation SendWebRequest() {
            task = Send();
            return new UnityWebRequestAsyncOperation(this);
        }

        async Task Send() {
            try {
                HttpResponseMessage response = await client.SendAsync(message());
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
            } catch (Exception e) {
                error = e.Message;
            }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        /// <summary>
        /// Reading this waits up to ten seconds for the request's task to finish, unlike Unity,
        /// whose isDone returns at once and turns true on a later frame.
        /// </summary>
        public override bool isDone => webRequest.isDone;
    }

    public class DownloadHandler { public string text { get; internal set; } }
}
