// A plain stand-in for the cloud control server, which can't be had here. It keeps in memory, for each
// gmId, what the client sends, and answers from it in the JSON that CloudHttp reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace CloudServer {
	public class Program {
		public static void Main() {
			string url = Environment.GetEnvironmentVariable("CLOUD_URL") ?? "http://localhost:8080";
			string[] sessionKeys = { "session", "address", "soundSession" };
			Dictionary<string, Dictionary<string, string>> devices = new Dictionary<string, Dictionary<string, string>>();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(url + "/");
			listener.Start();
			Console.WriteLine("cloud control stand-in on " + url);
			while(true) {
				HttpListenerContext context = listener.GetContext();
				System.Collections.Specialized.NameValueCollection query = context.Request.QueryString;
				string gmId = query["gmId"] ?? "";
				if(!devices.ContainsKey(gmId)) {
					devices[gmId] = new Dictionary<string, string>();
				}
				Dictionary<string, string> held = devices[gmId];
				string body = "{\"status\":0}";
				switch(context.Request.Url.AbsolutePath) {
					case "/control/session/record":
						foreach(string key in sessionKeys) {
							held[key] = query[key];
						}
						break;
					case "/control/device/check":
						body = "{\"status\":0,\"data\":" + (held.ContainsKey("session") ? "true" : "false") + "}";
						break;
					case "/control/model/change":
						held["visitModel"] = query["visitModel"];
						break;
					case "/control/session/delete":
						foreach(string key in sessionKeys) {
							held.Remove(key);
						}
						break;
					default:
						body = "";
						context.Response.StatusCode = 404;
						break;
				}
				Console.WriteLine(context.Request.Url.AbsolutePath + " gmId=" + gmId + ": " + string.Join(" ", held.Select(kv => kv.Key + "=" + kv.Value)));
				byte[] bytes = Encoding.UTF8.GetBytes(body);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}
	}
}
