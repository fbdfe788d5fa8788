/*
 * Places phone calls and lists account numbers through Vonage web services, choosing one of two
 * call paths from a static service setting. The Click2Call path and GetNumbers each download one
 * escaped query URL with WebClient and treat a colon-separated reply as an error code and message.
 * The ContactCenter path logs in for a session cookie, requests the call with that cookie, then
 * polls a status endpoint until the reply holds an end marker or about ten seconds pass. Errors
 * reported by the service surface as Click2CallException, and the service choice is shared by
 * every caller in the process.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

using Taldalio.Services.Vonage.Properties;

namespace Taldalio.Services.Vonage
{
	public static class Click2Call
	{
		/// <summary>
		/// Accepted status texts, split from one semicolon-separated resource; MakeCallCC compares
		/// the parsed status against these ignoring case.
		/// </summary>
		private static string[] _status_ok = Resources.VONAGE_CCURL_STATUS_OK.Split(';');

		public enum Service
		{
			Click2Call = 0,
			ContactCenter = 1
		}

		/// <summary>
		/// Static, so one setting applies to every caller in the process; defaults to Click2Call.
		/// </summary>
		private static Service _service = Service.Click2Call;
		public static Service VonageService
		{
			get { return _service; }
			set { _service = value; }
		}

		public static void MakeCall(string username, string password, string fromNumber, string toNumber)
		{
			// Any value outside the enum falls back to the Click2Call path.
			switch (_service)
			{
				case Service.Click2Call:
					MakeCallC2C(username, password, fromNumber, toNumber);
					break;
				case Service.ContactCenter:
					MakeCallCC(username, password, fromNumber, toNumber);
					break;
				default:
					MakeCallC2C(username, password, fromNumber, toNumber);
					break;
			}
		}

		public static string[] GetNumbers(string username, string password)
		{
			Uri uri = GetUri(Resources.VONAGE_URL_GETNUMBERS, Resources.VONAGE_URL_QRY_GETNUMBERS, username, password);
			string[] numbers;
			using (System.Net.WebClient wc = new WebClient())
			{
				// The reply is plain text: either a comma-separated number list, kept to at most
				// 999 pieces with empty entries dropped, or an error containing a colon.
				string result = wc.DownloadString(uri);

				if (string.IsNullOrEmpty(result))
				{
					// invalid result from webservice
					throw new Click2CallException();
				}

				// Any colon marks an error reply, split at the first colon, e.g. "12:Bad login"
				// gives code "12" and message "Bad login".
				if (result.IndexOf(":") > -1)
				{
					// error message returned from webservice
					throw new Click2CallException(GetErrorCode(result), GetMessage(result));
				}

				// convert the results into a properly formatted numbers, based on current settings
				numbers = TryFormat(result.Split(new char[] { ',' }, 999, StringSplitOptions.RemoveEmptyEntries));
			}
			return numbers;
		}
		
		/// <summary>
		/// Sets the resource method, content type and agent, attaches cookies and, when content is
		/// non-empty, writes it as a UTF-8 body before returning, so callers only need to call
		/// GetResponse.
		/// </summary>
		private static HttpWebRequest CreateRequest(string url, string content, params Cookie[] cookies)
		{
			HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
			byte[] data = (string.IsNullOrEmpty(content)) ? null : Encoding.UTF8.GetBytes(content);
			Stream stream = null;

			webRequest.ContentType = Resources.HTTP_CONTENT_TYPE;
			webRequest.Method = Resources.HTTP_METHOD;
			webRequest.UserAgent = Resources.HTTP_USER_AGENT;
			// The length must be set before the request stream is opened; it is zero when there is
			// no body.
			webRequest.ContentLength = (data == null) ? 0 : data.Length;
			// A container is needed even with no cookies, since HttpWebResponse.Cookies is only
			// filled when the request has one; Login depends on this to read its session cookie.
			webRequest.CookieContainer = new CookieContainer();
			
			// add all given cookies
			if (cookies != null && cookies.Length > 0)
			{
				foreach (Cookie cookie in cookies)
				{
					webRequest.CookieContainer.Add(cookie);
				}
			}

			if (data != null)
			{
				try
				{
					stream = webRequest.GetRequestStream();
					stream.Write(data, 0, data.Length);
				}
				finally
				{
					if (stream != null) stream.Close();
				}
			}

			return webRequest;
		}

		/// <summary>
		/// Posts escaped credentials to the login endpoint and returns the named session cookie; a
		/// missing or empty cookie is taken to mean the credentials were rejected.
		/// </summary>
		private static Cookie Login(string username, string password)
		{
			string login = string.Format(Resources.VONAGE_CCURL_LOGIN_BODY, Uri.EscapeDataString(username), Uri.EscapeDataString(password));
			HttpWebRequest webRequest = CreateRequest(Resources.VONAGE_CCURL_LOGIN, login);
			HttpWebResponse webResponse = null;
			Cookie cookie = null;
			try
			{
				// validate login by receiving valid cookie
				webResponse = (HttpWebResponse)webRequest.GetResponse();
				cookie = webResponse.Cookies[Resources.VONAGE_CCURL_LOGIN_COOKIE];

				if (cookie == null || string.IsNullOrEmpty(cookie.Value))
				{
					// no cookie recieved, make sure authentication user/pass is correct
					throw new Click2CallException(Resources.ERROR_INVALID_AUTH_MSG);
				}
			}
			finally
			{
				if (webResponse != null) webResponse.Close();
			}
			return cookie;
		}

		/// <summary>
		/// Sends one request and returns the body as UTF-8 text, or null when the response reports
		/// no positive content length.
		/// </summary>
		private static string CallService(string url, string content, params Cookie[] cookies)
		{
			HttpWebRequest webRequest = CreateRequest(url, content, cookies);
			HttpWebResponse webResponse = null;
			byte[] data = null;
			Stream stream = null;

			try
			{
				webResponse = (HttpWebResponse)webRequest.GetResponse();

				if (webResponse.ContentLength > 0)
				{
					// get the response
					data = new byte[webResponse.ContentLength];
					stream = webResponse.GetResponseStream();
					// the body may arrive in several parts, so read until all of it is in
					int read = 0, n;
					// Keeps reading until the buffer is full or the stream ends.
					while (read < data.Length && (n = stream.Read(data, read, data.Length - read)) > 0)
						read += n;
				}
			}
			finally
			{
				if (stream != null) stream.Close();
				if (webResponse != null) webResponse.Close();
			}

			if (data != null && data.Length > 0)
			{
				// return text
				return Encoding.UTF8.GetString(data);
			}

			// no results
			return null;
		}
		
		/// <summary>
		/// An empty reply counts as complete so polling stops; MakeCallCC then reports it as an
		/// unknown error.
		/// </summary>
		private static bool IsCallComplete(string result)
		{
			return (string.IsNullOrEmpty(result) || result.IndexOf(Resources.VONAGE_CCURL_STATUS_END, StringComparison.CurrentCultureIgnoreCase) > -1);
		}

		/// <summary>
		/// Returns the text between the status marker and the next double quote, e.g. a marker at
		/// index 10 with length 8 starts the quote search at 18 and yields the text from 18 up to
		/// that quote; otherwise returns the unexpected-error text.
		/// </summary>
		private static string ParseStatus(string result)
		{
			// find the message status
			int start = result.IndexOf(Resources.VONAGE_CCURL_STATUS_MSG, StringComparison.CurrentCultureIgnoreCase);
			int end = (start > -1) ? result.IndexOf(@"""", start + Resources.VONAGE_CCURL_STATUS_MSG.Length) : -1;
			if (start > -1 && end > start)
			{
				// return all of the data in between the quotes
				start = start + Resources.VONAGE_CCURL_STATUS_MSG.Length;
				return result.Substring(start, end - start);
			}
			return Resources.ERROR_UNEXPECTED;
		}

		/// <summary>
		/// The status body takes the numbers in to, from order while the call URL takes them as
		/// from, to.
		/// </summary>
		private static void MakeCallCC(string username, string password, string fromNumber, string toNumber)
		{
			Cookie cookie = Login(username, password);
			string checkstatus = string.Format(Resources.VONAGE_CCURL_STATUS_BODY, Uri.EscapeDataString(toNumber), Uri.EscapeDataString(fromNumber));
			string makecall = string.Format(Resources.VONAGE_CCURL_MAKECALL, Uri.EscapeDataString(fromNumber), Uri.EscapeDataString(toNumber));
			string result = CallService(makecall, null, cookie);
			DateTime startTime = DateTime.Now;

			// check status every 1/2 second until complete OR until max timeout
			while (!IsCallComplete(result))
			{
				TimeSpan ts = DateTime.Now - startTime;
				// Checked before each poll, so the loop can run past 10 seconds by the length of
				// the last request.
				if (ts.TotalSeconds > 10)
				{
					throw new Click2CallException(Resources.ERROR_TIMEOUT);
				}

				// check on the progress of the call
				result = CallService(Resources.VONAGE_CCURL_STATUS, checkstatus, cookie);

				// check in 1/2 second if not complete, otherwise we are done!
				if (!IsCallComplete(result))
				{
					// Only sleeps when another poll follows, so a completed reply exits without
					// delay.
					Thread.Sleep(500);
				}
			}

			string status = (string.IsNullOrEmpty(result)) ? null : ParseStatus(result);
			if (string.IsNullOrEmpty(status))
			{
				throw new Click2CallException(Resources.ERROR_UNKNOWN);
			}
			
			// Any status outside the accepted list throws with the whole last reply as the message
			// and a null error code.
			if (!status.EqualsAnyIgnoreCase(_status_ok))
			{
				// return full results if not successful
				throw new Click2CallException(result);
			}
		}

		/// <summary>
		/// Success requires the reply to begin with "000:"; any other reply is split into code and
		/// message, with an empty code when it has no colon.
		/// </summary>
		private static void MakeCallC2C(string username, string password, string fromNumber, string toNumber)
		{
			Uri uri = GetUri(Resources.VONAGE_URL_MAKECALL, Resources.VONAGE_URL_QRY_MAKECALL, username, password, fromNumber, toNumber);
			using (System.Net.WebClient wc = new WebClient())
			{
				string result = wc.DownloadString(uri);

				if (string.IsNullOrEmpty(result))
				{
					// invalid result from webservice
					throw new Click2CallException();
				}

				if (!result.StartsWith("000:"))
				{
					// error message returned from webservice
					throw new Click2CallException(GetErrorCode(result), GetMessage(result));
				}
			}
		}

		/// <summary>
		/// Looks up a format pattern named after the current region's two-letter code, returning
		/// the input unchanged when no pattern exists or when any number fails to parse or format.
		/// </summary>
		private static string[] TryFormat(string[] numbers)
		{
			// get country code from current settings
			string region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
			try
			{
				// lookup resource based on country code
				string fmt = Resources.ResourceManager.GetString("PHONE_NUMBER_FMT_" + region);
				string[] nums = new string[numbers.Length];

				if (string.IsNullOrEmpty(fmt))
				{
					// no custom resource for phone number format
					return numbers;
				}

				// convert each number
				for (int i = 0, j = numbers.Length; i < j; i++)
				{
					// Prefixing 1 keeps leading zeros through the numeric parse, e.g. "0123"
					// becomes 10123; Substring(1) then drops the first formatted character.
					double number = double.Parse("1" + numbers[i]);
					nums[i] = string.Format("{0:" + fmt + "}", number).Substring(1);
				}

				// return formatted numbers
				return nums;
			}
			catch (Exception)
			{
				// problem return original numbers
				return numbers;
			}
		}

		private static string GetErrorCode(string result)
		{
			int idx = result.IndexOf(":");
			if (idx > -1)
			{
				return result.Substring(0, idx);
			}
			return string.Empty;
		}

		private static string GetMessage(string result)
		{
			int idx = result.IndexOf(":");
			if (idx > -1)
			{
				return result.Substring(idx + 1);
			}
			return result;
		}

		private static Uri GetUri(string method, string query, params object[] parameters)
		{
			// build url with escaped query string parameters
			UriBuilder ub = new UriBuilder(method);
			// Each parameter is converted to a string and escaped, then placed into the query
			// format in argument order, so the format's placeholders must follow that order.
			ub.Query = string.Format(query, Array.ConvertAll(parameters, p => (object)Uri.EscapeDataString(Convert.ToString(p))));
			return ub.Uri;
		}

		#region Extensions

		/// <summary>
		/// Returns false for a null or empty list; comparison uses the current culture and ignores
		/// case.
		/// </summary>
		internal static bool EqualsAnyIgnoreCase(this string s, params string[] matches)
		{
			if (matches == null || matches.Length == 0)
			{
				return false;
			}
			foreach (string match in matches)
			{
				if (s.Equals(match, StringComparison.CurrentCultureIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		#endregion
	}
}
