// Stand-in for the BestHTTP library: HTTPRequest makes a real request with HttpClient; the frame
// loop waits for it, and its callback runs on the loop at the start of the next frame. Host names
// the code uses are mapped to this machine by StandIn.Net.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using UnityEngine;

namespace BestHTTP
{
    public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch, Merge, Options }
    public enum HTTPRequestStates { Initial, Queued, Processing, Finished, Error, Aborted, ConnectionTimedOut, TimedOut }
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
        public byte[] Data { get; internal set; }
        public string DataAsText => Data == null ? "" : System.Text.Encoding.UTF8.GetString(Data);
        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300;
        public Dictionary<string, List<string>> Headers { get; } = new Dictionary<string, List<string>>();
        public string GetFirstHeaderValue(string name) => Headers.TryGetValue(name, out var v) && v.Count > 0 ? v[0] : null;
    }

    public class HTTPRequest
    {
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        List<KeyValuePair<string, string>> m_Fields;

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }
        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }
        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri; MethodType = methodType; Callback = callback;
        }

        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
        public HTTPRequestStates State { get; private set; } = HTTPRequestStates.Initial;
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        public byte[] RawData { get; set; }
        public bool DisableCache { get; set; }
        public bool IsKeepAlive { get; set; } = true;
        public object Tag { get; set; }

        public void SetHeader(string name, string value) => m_Headers[name] = value;
        /// <summary>
        /// This replaces any earlier value, as SetHeader does; BestHTTP's AddHeader adds a further
        /// value for the same header.
        /// </summary>
        public void AddHeader(string name, string value) => m_Headers[name] = value;
        public void AddField(string name, string value) { (m_Fields ??= new List<KeyValuePair<string, string>>()).Add(new KeyValuePair<string, string>(name, value)); }
        public void SetFields(WWWForm form) => m_Fields = new List<KeyValuePair<string, string>>(form.Fields);

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            Response = null; Exception = null;
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Net.Map(Uri));
            if (m_Fields != null) message.Content = new FormUrlEncodedContent(m_Fields);
            else if (RawData != null) message.Content = new ByteArrayContent(RawData);
            foreach (var h in m_Headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            HTTPResponse response = null; Exception failure = null; bool timedOut = false;
            var timeout = Timeout;
            var task = Task.Run(async () =>
            {
                using var cts = new CancellationTokenSource(timeout);
                try
                {
                    var r = await Net.Client.SendAsync(message, cts.Token);
                    response = new HTTPResponse { StatusCode = (int)r.StatusCode, Message = r.ReasonPhrase, Data = await r.Content.ReadAsByteArrayAsync() };
                    // Only the response's own headers are copied, not those HttpClient keeps on
                    // the content, such as Content-Type. BestHTTP gives every header received.
                    foreach (var h in r.Headers) response.Headers[h.Key] = new List<string>(h.Value);
                }
                catch (OperationCanceledException) { timedOut = true; }
                catch (Exception e) { failure = e; }
            });
            Engine.TrackRequest(task, () =>
            {
                if (State == HTTPRequestStates.Aborted) { Callback?.Invoke(this, null); return; }
                Response = response; Exception = failure;
                State = timedOut ? HTTPRequestStates.TimedOut : failure != null ? HTTPRequestStates.Error : HTTPRequestStates.Finished;
                Callback?.Invoke(this, response);
            });
            return this;
        }

        /// <summary>
        /// This only marks the state: the request keeps running, and the callback comes with a null
        /// response when it ends. BestHTTP breaks the connection at once.
        /// </summary>
        public void Abort() => State = HTTPRequestStates.Aborted;
    }
}
