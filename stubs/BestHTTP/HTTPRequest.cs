// Stand-in for BestHTTP (HTTPRequest, HTTPResponse, HTTPMethods): sends through System.Net.Http; a coroutine waits on the request.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace BestHTTP {
	public enum HTTPMethods { Get, Post }

	public class HTTPResponse {
		public int StatusCode { get; private set; }
		public string DataAsText { get; private set; }

		public HTTPResponse(int statusCode, string dataAsText) {
			StatusCode = statusCode;
			DataAsText = dataAsText;
		}
	}

	// The request is an IEnumerator: `yield return StartCoroutine(request)` resumes once the answer (or the failure) is in.
	public class HTTPRequest : IEnumerator {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		readonly Uri uri;
		readonly HTTPMethods method;
		Task task;

		public byte[] RawData { get; set; }
		// Null when the server could not be reached (or the request is not finished).
		public HTTPResponse Response { get; private set; }

		public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get) {
		}

		public HTTPRequest(Uri uri, HTTPMethods method) {
			this.uri = uri;
			this.method = method;
		}

		// The game sets only the body's headers (Content-Type, Content-Length).
		public void SetHeader(string name, string value) {
			headers[name] = value;
		}

		public void Send() {
			task = Task.Run(Run);
		}

		async Task Run() {
			try {
				var message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
				if (RawData != null) {
					message.Content = new ByteArrayContent(RawData);
					foreach (var header in headers) {
						message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				using (var answer = await client.SendAsync(message)) {
					Response = new HTTPResponse((int)answer.StatusCode, await answer.Content.ReadAsStringAsync());
				}
			} catch (Exception) {
				// Unreachable or failed: Response stays null.
			}
		}

		object IEnumerator.Current { get { return null; } }

		bool IEnumerator.MoveNext() {
			return !task.IsCompleted;
		}

		void IEnumerator.Reset() {
		}
	}
}
