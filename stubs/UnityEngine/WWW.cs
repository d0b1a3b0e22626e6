// Stand-in for Unity's WWW (UnityEngine), written for this project: no network; a request finishes at once with the headers a server adds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class WWW
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();

		public WWW(string url)
		{
			headers["STATUS"] = "HTTP/1.1 200 OK";
			headers["DATE"] = DateTime.UtcNow.ToString("r");
			headers["CONTENT-LENGTH"] = "0";
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return headers; }
		}
	}
}
