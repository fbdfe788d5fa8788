// Stand-in for Vonage's servers: the click-to-call gateway (gateway.vonage.com, cmd=1 places a
// call, cmd=4 lists the account's own numbers) and the Contact Center API (ccsecure.vonage.com:
// Login, makecall, ClickToCall/checkstatus), answering from an accounts file. Clients reach it as
// their HTTP proxy, so the host names in the client's URLs stay as they are. It answers only
// requests from this machine, and logs each call it places.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Stubs
{
	public class VonageServer
	{
		private class Account { public string User, Password; public string[] Numbers; }
		private class Call { public Account Account; public string From, To; public int Polls; }

		private readonly List<Account> _accounts = new List<Account>();
		private readonly Dictionary<string, Account> _sessions = new Dictionary<string, Account>();
		private readonly List<Call> _calls = new List<Call>();
		private readonly TextWriter _log;
		private readonly HttpListener _listener = new HttpListener();

		/// <summary>
		/// Each line of the accounts file: user, password, own numbers (comma-separated), split by
		/// white space; '#' starts a comment line.
		/// </summary>
		public VonageServer(string accountsFile, TextWriter log)
		{
			foreach (string line in File.ReadAllLines(accountsFile))
			{
				string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length == 3 && !fields[0].StartsWith("#"))
					_accounts.Add(new Account { User = fields[0], Password = fields[1], Numbers = fields[2].Split(',') });
			}
			_log = TextWriter.Synchronized(log);
		}

		public static void Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: mono VonageServer.exe PORT ACCOUNTS-FILE");
				Environment.Exit(2);
			}
			new VonageServer(args[1], Console.Out).Start(int.Parse(args[0]));
			Console.WriteLine("Vonage stand-in: proxy at http://127.0.0.1:{0}/", args[0]);
			Thread.Sleep(Timeout.Infinite);
		}

		public void Start(int port)
		{
			// Proxy-form requests carry the Vonage host names, which only a wildcard prefix matches.
			_listener.Prefixes.Add("http://+:" + port + "/");
			_listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			_listener.Close();
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = _listener.GetContext(); }
				catch (Exception) { return; }
				try { Handle(context.Request, context.Response); }
				catch (Exception ex) { _log.WriteLine("ERROR " + ex.Message); }
			}
		}

		private void Handle(HttpListenerRequest request, HttpListenerResponse response)
		{
			string body = new StreamReader(request.InputStream).ReadToEnd(), answer = null;
			if (!IPAddress.IsLoopback(request.RemoteEndPoint.Address))
				response.StatusCode = 403;
			else
			{
				Cookie cookie = request.Cookies["ApiDevelopmentKey"];
				Account session = null;
				lock (this)
				{
					if (cookie != null) _sessions.TryGetValue(cookie.Value, out session);
					switch (request.Url.AbsolutePath.ToLowerInvariant())
					{
						case "/qry2gtwy/gateway": answer = Gateway(request.QueryString); break;
						case "/ccapi/api/login": answer = Login(body, response); break;
						case "/ccapi/api/makecall": answer = MakeCall(session, request.QueryString); break;
						case "/ccapi/api/clicktocall/checkstatus": answer = CheckStatus(session, ParseForm(body)); break;
					}
				}
				if (answer == null) response.StatusCode = 404;
			}
			byte[] data = Encoding.UTF8.GetBytes(answer ?? "");
			response.ContentLength64 = data.Length;
			response.OutputStream.Write(data, 0, data.Length);
			response.Close();
		}

		private Account Find(string user, string password)
		{
			return _accounts.Find(a => a.User == user && a.Password == password);
		}

		/// <summary>Places the call, or gives the error answer "NNN:message".</summary>
		private string Place(Account account, string from, string to)
		{
			if (Array.IndexOf(account.Numbers, from) < 0)
				return "003:Not a number of this account: " + from;
			if (to == null || to.Length < 3 || to.TrimStart("0123456789".ToCharArray()).Length > 0)
				return "004:Invalid destination number: " + to;
			_log.WriteLine("CALL {0} from {1} to {2}", account.User, from, to);
			return null;
		}

		private string Gateway(NameValueCollection query)
		{
			Account account = Find(query["username"], query["password"]);
			if (account == null)
				return "001:Invalid username or password";
			if (query["cmd"] == "4")
				return string.Join(",", account.Numbers);
			if (query["cmd"] != "1")
				return "002:Unknown command";
			return Place(account, query["from"], query["to"]) ?? "000:Call placed";
		}

		/// <summary>The body is "user&amp;ApiLoginKey=password&amp;..."; a valid login gets a session cookie.</summary>
		private string Login(string body, HttpListenerResponse response)
		{
			NameValueCollection form = ParseForm(body);
			Account account = Find(form[null], form["ApiLoginKey"]);
			if (account == null)
				return "{\"Success\":false}";
			string key = Guid.NewGuid().ToString("N");
			_sessions[key] = account;
			response.AppendHeader("Set-Cookie", "ApiDevelopmentKey=" + key + "; path=/");
			return "{\"Success\":true}";
		}

		private string MakeCall(Account session, NameValueCollection query)
		{
			if (session == null)
				return Status(true, "NOT LOGGED IN");
			string error = Place(session, query["from"], query["to"]);
			if (error != null)
				return Status(true, "FAILED " + error.Substring(4));
			_calls.Add(new Call { Account = session, From = query["from"], To = query["to"] });
			return Status(false, "PROCEEDING");
		}

		/// <summary>A placed call rings at the first check and is answered at the next.</summary>
		private string CheckStatus(Account session, NameValueCollection form)
		{
			Call call = _calls.FindLast(c => c.Account == session && c.To == form["ClientPhone"] && c.From == form["PhoneToDial"]);
			if (session == null || call == null)
				return Status(true, "NO SUCH CALL");
			if (++call.Polls == 1)
				return Status(false, "CALL");
			_calls.Remove(call);
			return Status(true, "ANSWERED");
		}

		private static string Status(bool finished, string message)
		{
			return "{\"Finished\":" + (finished ? "true" : "false") + ",\"CallStatusMessage\":\"" + message + "\"}";
		}

		/// <summary>Form fields; a part without '=' is kept under the null name.</summary>
		private static NameValueCollection ParseForm(string body)
		{
			NameValueCollection form = new NameValueCollection();
			foreach (string part in body.Split('&'))
			{
				int eq = part.IndexOf('=');
				form.Add(eq < 0 ? null : part.Substring(0, eq), Uri.UnescapeDataString(part.Substring(eq + 1)));
			}
			return form;
		}
	}
}
