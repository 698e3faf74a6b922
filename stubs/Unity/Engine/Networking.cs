// Stand-in for UnityEngine.Networking.UnityWebRequest: hands each request on to .NET's HttpClient.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly string url;

        UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        /// <summary>The request completes before the next frame: network time takes no game time.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                using var response = client.GetAsync(url).GetAwaiter().GetResult();
                downloadHandler.text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    isHttpError = true;
                    error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
            {
                isNetworkError = true;
                error = e is HttpRequestException ? "Cannot connect to destination host" : "Request timeout";
            }
            return new UnityWebRequestAsyncOperation();
        }

        /// <summary>The response is released as it is read, so nothing is left to release.</summary>
        public void Dispose() { }
    }
}
