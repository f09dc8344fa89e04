// Stand-in for the Unity engine's WWW: a real HTTP GET run in the background. A coroutine that yields it
// waits until it is done; a failed request (no network, a timeout, an error status) leaves its message in error.
// The subscription server's host is answered in this process by its stand-in (SubscriptionServer).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool done;

        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone => done;
        public override bool keepWaiting => !done;

        public WWW(string url)
        {
            Uri uri = new Uri(url);
            if (uri.Host == SubscriptionServer.Host)
            {
                text = SubscriptionServer.Answer(uri);
                done = true;
                return;
            }
            Task.Run(() => Fetch(url));
        }

        async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
            finally
            {
                done = true;
            }
        }
    }
}
