// Stand-in for BestHTTP (HTTPRequest, HTTPResponse, HTTPMethods): sends through System.Net.Http; a coroutine waits on the request.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP {
	public enum HTTPMethods { Get, Head, Post, Put, Delete, Patch }

	public class HTTPResponse {
		public int StatusCode { get; private set; }
		public byte[] Data { get; private set; }
		public string DataAsText { get { return Data == null ? null : System.Text.Encoding.UTF8.GetString(Data); } }

		public HTTPResponse(int statusCode, byte[] data) {
			StatusCode = statusCode;
			Data = data;
		}
	}

	// The request is an IEnumerator: `yield return StartCoroutine(request)` resumes once the answer (or the failure) is in.
	public class HTTPRequest : IEnumerator {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		Task task;

		public Uri Uri { get; private set; }
		public HTTPMethods MethodType { get; private set; }
		public byte[] RawData { get; set; }
		// Null when the server could not be reached (or the request is not finished).
		public HTTPResponse Response { get; private set; }
		public Exception Exception { get; private set; }

		public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get) {
		}

		public HTTPRequest(Uri uri, HTTPMethods methodType) {
			Uri = uri;
			MethodType = methodType;
		}

		public void SetHeader(string name, string value) {
			headers[name] = value;
		}

		public HTTPRequest Send() {
			if (task == null) {
				task = Task.Run(Run);
			}
			return this;
		}

		async Task Run() {
			try {
				var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
				if (RawData != null) {
					message.Content = new ByteArrayContent(RawData);
				}
				foreach (var header in headers) {
					if (message.Content == null || !message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value)) {
						message.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				using (var answer = await client.SendAsync(message)) {
					Response = new HTTPResponse((int)answer.StatusCode, await answer.Content.ReadAsByteArrayAsync());
				}
			} catch (Exception e) {
				Exception = e;
			}
		}

		public bool IsDone { get { return task != null && task.IsCompleted; } }

		object IEnumerator.Current { get { return null; } }

		bool IEnumerator.MoveNext() {
			return !IsDone;
		}

		void IEnumerator.Reset() {
		}
	}
}
