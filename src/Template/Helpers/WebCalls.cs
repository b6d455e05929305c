/*
 * Holds the configured API calls and resolves their URLs against a server set. Init must run
 * first, because ReturnApiCallByDescription reads serverSet.baseUrl on every successful lookup.
 * That method returns the first call whose description matches, after recomputing its full URL, or
 * null if none matches. ApiCall keeps headers and parameters as description-value pairs that it
 * can look up and update in place by description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Template.Helpers
{
	[Serializable]
	public class WebCalls
	{
		public List<ApiCall> apiCalls = new List<ApiCall>();
		
		public bool debugOn;
		public bool debugContent;

		ServerSet serverSet;

		public void Init(ServerSet serverSet)
		{
			this.serverSet = serverSet;
		}

		
		public ApiCall ReturnApiCallByDescription(string description)
		{
			ApiCall apiCall = apiCalls.FirstOrDefault(apicall => apicall.description == description);
			if (apiCall != null)
			{
				apiCall.SetFullUrl(serverSet.baseUrl);
			}
			return apiCall;
		}
	}

	[Serializable]
	public class ApiCall
	{
		public string description;
		public string uri;
		public string overrideUrl;
		string fullUrl;
		
		public List<Parameter> headers = new List<Parameter>();
		public List<Parameter> parameters = new List<Parameter>();
		
		public void SetFullUrl(string baseUrl)
		{
			// A non-empty override is used as is. Otherwise base and uri are joined with no
			// separator added, so base "B/" and uri "login" give "B/login".
			fullUrl = Tools.IsNullOrEmpty(overrideUrl) ? baseUrl + uri : overrideUrl;
		}

		public string ReturnFullUrl()
		{
			// Returns null until SetFullUrl has run.
			return fullUrl;
		}

		public string ReturnHeaderValueByKey(string key)
		{
			// A missing key logs a warning and returns null instead of throwing. When descriptions
			// repeat, only the first match counts.
			Parameter header = headers.FirstOrDefault(p => p.description == key);
			if (header == null)
			{
				Debug.LogWarning(key + " header not exists");
				return null;
			}
			
			return header.value;
		}
		
		public string ReturnParameterValueByKey(string key)
		{
			Parameter parameter = parameters.FirstOrDefault(p => p.description == key);
			if (parameter == null)
			{
				Debug.LogWarning(key + " parameter not exists");
				return null;
			}
			
			return parameter.value;
		}

		public bool UpdateHeader(string key, string value, bool replace)
		{
			Parameter header = headers.FirstOrDefault(p => p.description == key);
			if (header != null)
			{
				// With replace false the value is appended, so an existing "Bearer " plus "abc"
				// gives "Bearer abc". A false return means no header had that description.
				header.value = replace ? value : header.value + value;
				return true;
			}
			
			Debug.LogWarning("Header: " + key + " not found");
			return false;
		}
		
		public bool UpdateParameter(string key, string value, bool replace)
		{
			Parameter parameter = parameters.FirstOrDefault(p => p.description == key);
			if (parameter != null)
			{
                parameter.value = replace ? value : parameter.value + value;
				return true;
			}
			
			Debug.LogWarning("Parameter: " + key + " not found");
			return false;
		}
	}
	
	[Serializable]
	public class Parameter
	{
		public string description;
		public string value;
	}
}
