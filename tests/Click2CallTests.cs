using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Taldalio.Services.Vonage;
using Xunit;

namespace VDialer.Tests
{
	public class Click2CallTests : Hosted
	{
		[Fact]
		public void GatewayPlacesCallOrThrowsItsErrorCode()
		{
			Click2Call.VonageService = Click2Call.Service.Click2Call;
			// Empties the call log so calls left by earlier tests cannot satisfy the Contains
			// checks below.
			Host.TakeCalls();

			Click2Call.MakeCall("alice", "secret", "15550100002", "4420790000");
			Assert.Contains("CALL alice from 15550100002 to 4420790000", Host.TakeCalls());
			Click2Call.MakeCall("carol", "a&b+c=d", "15550100003", "4420790000");
			Assert.Contains("CALL carol from 15550100003 to 4420790000", Host.TakeCalls());

			Click2CallException ex = Assert.Throws<Click2CallException>(() => Click2Call.MakeCall("alice", "wrong", "15550100002", "4420790000"));
			Assert.Equal("001", ex.ErrorCode);
			Assert.Equal("Invalid username or password", ex.Message);
			// A rejected login places no call, so the log stays empty.
			Assert.Equal("", Host.TakeCalls());
		}

		[Fact]
		public void ContactCenterLogsInCallsAndPollsUntilAnswered()
		{
			Click2Call.VonageService = Click2Call.Service.ContactCenter;
			try
			{
				Host.TakeCalls();
				Click2Call.MakeCall("bob", "pw", "15550100009", "4420790000");
				Assert.Contains("CALL bob from 15550100009 to 4420790000", Host.TakeCalls());
				Click2Call.MakeCall("carol", "a&b+c=d", "15550100003", "4420790000");
				Assert.Contains("CALL carol from 15550100003 to 4420790000", Host.TakeCalls());

				Click2CallException ex = Assert.Throws<Click2CallException>(() => Click2Call.MakeCall("bob", "nope", "15550100009", "4420790000"));
				Assert.Equal("Invalid authentication credentials.", ex.Message);

				ex = Assert.Throws<Click2CallException>(() => Click2Call.MakeCall("bob", "pw", "15550100009", "12"));
				Assert.Equal("{\"Finished\":true,\"CallStatusMessage\":\"FAILED Invalid destination number: 12\"}", ex.Message);
				Assert.Equal("", Host.TakeCalls());
			}
			finally
			{
				Click2Call.VonageService = Click2Call.Service.Click2Call;
			}
		}

		[Fact]
		public void ContactCenterReadsEachWholeAnswerAndReleasesIt()
		{
			string answered = "{\"Finished\":true,\"CallStatusMessage\":\"ANSWERED\"}";
			IWebProxy vonage = WebRequest.DefaultWebProxy;
			Click2Call.VonageService = Click2Call.Service.ContactCenter;
			try
			{
				// Content-Length counts characters, which equals the byte count here because the
				// reply is ASCII; the call passes only if MakeCall waits for the body's delayed
				// tail.
				WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ContactCenter("HTTP/1.1 200 OK\r\nContent-Length: " + answered.Length + "\r\n\r\n" + answered));
				Click2Call.MakeCall("bob", "pw", "15550100009", "4420790000");

				// Answers of unknown length are not read, yet each call after them still gets a connection.
				WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", ContactCenter("HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n0\r\n\r\n"));
				for (int i = 0; i < 3; i++)
					Assert.Equal("Something weird happened!",
						Assert.Throws<Click2CallException>(() => Click2Call.MakeCall("bob", "pw", "15550100009", "4420790000")).Message);
			}
			finally
			{
				WebRequest.DefaultWebProxy = vonage;
				Click2Call.VonageService = Click2Call.Service.Click2Call;
			}
		}

		/// <summary>
		/// A Contact Center, reached as the proxy, that lets every login in and answers each makecall with
		/// the given reply; each reply comes in two parts a moment apart, as a network may deliver it.
		/// </summary>
		static int ContactCenter(string makecallReply)
		{
			// Port 0 lets the system pick a free port, which is returned to become the proxy port.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			new Thread(() =>
			{
				while (true)
				{
					// Each connection gets its own background thread, so a client holding one
					// connection open does not block the next; background threads do not keep the
					// test process alive.
					TcpClient client = listener.AcceptTcpClient();
					new Thread(() => Answer(client.GetStream(), makecallReply)) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		static void Answer(NetworkStream stream, string makecallReply)
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			try
			{
				// Serves every request sent on one kept-alive connection until the client closes
				// it and ReadLine returns null.
				for (string request; (request = reader.ReadLine()) != null; )
				{
					int length = 0;
					// Reads headers up to the blank line; Substring(15) skips "Content-Length:",
					// and int.Parse accepts the leading space.
					for (string header; !string.IsNullOrEmpty(header = reader.ReadLine()); )
						if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
							length = int.Parse(header.Substring(15));
					// The body is consumed through the same reader, because bytes the reader has
					// already buffered would be missed by reading the stream directly.
					for (int i = 0; i < length; i++)
						reader.Read();
					byte[] reply = Encoding.ASCII.GetBytes(request.Contains("/Login") ?
						"HTTP/1.1 200 OK\r\nSet-Cookie: ApiDevelopmentKey=k\r\nContent-Length: 2\r\n\r\n{}" : makecallReply);
					// All but the last ten bytes go first and the rest 100 ms later; for the login
					// reply the late part is "h: 2\r\n\r\n{}", so even the end of its headers
					// arrives late.
					stream.Write(reply, 0, reply.Length - 10);
					Thread.Sleep(100);
					stream.Write(reply, reply.Length - 10, 10);
				}
			}
			catch (IOException)
			{
				// the client closed the connection
			}
		}

		[Fact]
		public void GetNumbersGivesTheAccountsNumbersOrThrows()
		{
			// alice's numbers come back in the order the accounts file lists them.
			Assert.Equal(new[] { "15550100001", "15550100002" }, Click2Call.GetNumbers("alice", "secret"));
			Assert.Equal("001", Assert.Throws<Click2CallException>(() => Click2Call.GetNumbers("alice", "x")).ErrorCode);
		}
	}
}
