// Stand-in for BestHTTP, which cannot be had here: a form POST over HttpClient whose callback runs
// on the main thread in a frame after Send, with a null response when the request fails. Every
// request goes through the proxy in HTTPManager.Proxy (HUARONGDAO_PROXY, else http://127.0.0.1:8042),
// so no request leaves this machine: the game's own URLs reach the server stand-in there.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Post }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public string DataAsText { get; internal set; }
    }

    public class HTTPRequest
    {
        internal readonly Uri uri;
        internal readonly OnRequestFinishedDelegate callback;
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.callback = callback;
        }

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        public HTTPRequest Send()
        {
            HTTPManager.Send(this);
            return this;
        }
    }

    public static class HTTPManager
    {
        public static Uri Proxy = new Uri(Environment.GetEnvironmentVariable("HUARONGDAO_PROXY") ?? "http://127.0.0.1:8042");

        static readonly List<(HTTPRequest request, Task<HTTPResponse> reply, int frame)> pending = new List<(HTTPRequest, Task<HTTPResponse>, int)>();

        internal static void Send(HTTPRequest request)
        {
            var proxy = Proxy;
            pending.Add((request, Task.Run(() => Fetch(request, proxy)), Engine.frameCount));
        }

        static async Task<HTTPResponse> Fetch(HTTPRequest request, Uri proxy)
        {
            try
            {
                using var client = new HttpClient(new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true }) { Timeout = TimeSpan.FromSeconds(10) };
                using var reply = await client.PostAsync(request.uri, new FormUrlEncodedContent(request.fields));
                return new HTTPResponse { DataAsText = await reply.Content.ReadAsStringAsync() };
            }
            catch (Exception e)
            {
                Debug.Log("Request to " + request.uri + " failed: " + e.Message);
                return null;
            }
        }

        /// <summary>Runs each frame: the callbacks of requests sent in earlier frames. Game time stands
        /// still while a request is on its way, so a reply always lands in the next frame.</summary>
        internal static void OnUpdate()
        {
            foreach (var item in pending.FindAll(p => p.frame < Engine.frameCount))
            {
                pending.Remove(item);
                item.reply.Wait(TimeSpan.FromSeconds(15));
                var response = item.reply.IsCompletedSuccessfully ? item.reply.Result : null;
                Engine.Call(() => item.request.callback(item.request, response));
            }
        }

        internal static void Reset() => pending.Clear();
    }
}
