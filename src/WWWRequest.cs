/*
 * Sends one HTTP request through BestHTTP as a coroutine and parses the JSON reply into a
 * dictionary plus an error string. Subclasses supply the base URL and default options; callers set
 * path, method, options and callback, then call Begin. The callback receives this component, which
 * destroys itself right after, so results must be read inside the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;

public class WWWRequest : MonoBehaviour {
	public string path;
	public HTTPMethods method;
	public Hashtable options = new Hashtable();
	public Dictionary<string, object> response;
	public Action<WWWRequest> callback;
	private string _error;

	public string error {
		get { return _error; }
	}
	
	public virtual string BaseURL() { return null; }
	public virtual Hashtable DefaultOptions() { return null; }
	
	public void Begin ()
	{
		StartCoroutine("Connect");
	}

	IEnumerator Connect ()
	{
		Hashtable defaultOptions = DefaultOptions();
		if (defaultOptions != null) {
			foreach (DictionaryEntry entry in defaultOptions) {
				// Defaults overwrite any caller option with the same key.
				options[entry.Key] = entry.Value;
			}
		}
		
		string url = String.Format("{0}/{1}", BaseURL(), path);
		HTTPRequest req;
		if (method == HTTPMethods.Post){
			byte[] data = new System.Text.UTF8Encoding().GetBytes(MiniJSON.jsonEncode(options));

        	req = new HTTPRequest(new System.Uri(url), HTTPMethods.Post);
	        req.SetHeader("Content-Type", "application/json");
	        req.SetHeader("Content-Length", data.Length.ToString());
	        req.RawData = data;
		}
		else{
			List<String> args = new List<String>();
			foreach (DictionaryEntry entry in options){
				args.Add(String.Format("{0}={1}", entry.Key, entry.Value));
			}		
			// Options become key=value pairs joined by &; with no options the URL ends in a bare
			// question mark.
			url = String.Format("{0}?{1}", url, String.Join("&", args.ToArray()));
					
	        req = new HTTPRequest(new Uri(url));
		}
        // Send the request
        req.Send();
		yield return StartCoroutine(req);
		
		response = null;
		// A missing response is treated as a failed connection, and status 503 as maintenance.
		if (req.Response == null) _error = Locale.Text("portal.could_not_connect");
		else if (req.Response.StatusCode == 503) _error = Locale.Text("home.maintenance");
		else{
			  object obj = Spine.Json.Deserialize(req.Response.DataAsText);
			if (obj != null){
				// Non-object JSON is wrapped under the key "response", so callers always get a
				// dictionary.
				if (obj is Dictionary<string, object>) response = (Dictionary<string, object>) obj;
				else response = new Dictionary<string, object>{{"response", obj}};
				
				if (response.Get("error") is Dictionary<string, object>){
					_error = string.Empty;
					// An error object becomes one line, e.g. {"name":"taken"} gives "name taken.
					// ".
					foreach (KeyValuePair<string, object> pair in response.GetDictionary("error")){
						_error += pair.Key + " " + pair.Value + ". ";
					}
				}
				else{
					_error = response.GetString("error");
					if (_error != null) _error = _error.Replace("\n", " ");
				}
			}
		}
		
		callback(this);
		// This destroys only the component, not its GameObject.
		Destroy(this);
	}
	
    public delegate void Callback(WWWRequest request);
}
