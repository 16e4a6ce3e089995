// Stand-in for the maker's toy-status and promo-code web services: a loopback HTTP server.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace WebServices {
	public class ApiServer {
		// the credentials the service accepts (by default the placeholders the game's scripts carry)
		public string DevId = "YOUR_DEV_ID";
		public string ApiKey = "YOUR_API_KEY";
		public bool ToyStatus = true;

		HttpListener listener;
		List<string> codes = new List<string>();

		public string BaseUrl { get; private set; }
		public string ToyStatusUrl { get { return BaseUrl + "API/ToyStatus"; } }
		public string PromoUrl { get { return BaseUrl + "API/ValidatePromoCode"; } }

		public List<string> ReceivedCodes {
			get { lock (codes) return new List<string>(codes); }
		}

		public void Start() {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			Task.Run(Serve);
		}

		public void Stop() {
			listener.Close();
		}

		async Task Serve() {
			while (true) {
				HttpListenerContext ctx;
				try {
					ctx = await listener.GetContextAsync();
				}
				catch (Exception) {
					return;
				}
				Answer(ctx);
			}
		}

		void Answer(HttpListenerContext ctx) {
			var q = ctx.Request.QueryString;
			string hash = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(DevId + ApiKey + q["Rand"])));
			string auth = "\"DeveloperAuthentication\":\"" + (q["Hash"] == hash ? "TRUE" : "FALSE") + "\"";
			string path = ctx.Request.Url.AbsolutePath;
			string body = null;
			if (path == "/API/ToyStatus")
				body = "{" + auth + ",\"ToyStatus\":\"" + (ToyStatus ? "1" : "0") + "\"}";
			else if (path == "/API/ValidatePromoCode") {
				lock (codes)
					codes.Add(q["code"]);
				body = "{" + auth + "}";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body ?? "{}");
			ctx.Response.StatusCode = body == null ? 404 : 200;
			ctx.Response.ContentType = "application/json";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}
	}
}
