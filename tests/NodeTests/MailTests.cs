/*
 * Checks that NodeAccount.SendEmail talks SMTP to the local machine by running a tiny fake server
 * on port 25 in a second thread. The server answers each command with a fixed reply and records
 * every line it receives. The test then searches that record for the recipient command, the
 * subject header and the body.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using Fenrofen.Web.NodeEngine;

namespace NodeTests
{
	public class MailTests
	{
		/// <summary>
		/// SendEmail hands the message to the SMTP server on localhost; a listener on port 25 plays it.
		/// </summary>
		[Fact]
		public void SendEmailDeliversToTheLocalSmtpServer()
		{
			TcpListener listener = TcpListener.Create(25);
			listener.Start();
			StringBuilder received = new StringBuilder();
			// Converse blocks in AcceptTcpClient, so it runs on its own thread while this one
			// sends. The StringBuilder is shared by the two threads and is only read after Join.
			Thread server = new Thread(() => Converse(listener, received));
			server.Start();
			try
			{
				Assert.True(new NodeAccount().SendEmail("node@127.0.0.1", "admin@127.0.0.1", "Node report", "All transactions processed."));
				// Join waits at most ten seconds for QUIT or for the client to close the
				// connection.
				server.Join(10000);
			}
			finally
			{
				listener.Stop();
			}
			string text = received.ToString();
			Assert.Contains("RCPT TO: <admin@127.0.0.1>", text);
			Assert.Contains("Subject: Node report", text);
			Assert.Contains("All transactions processed.", text);
		}

		private static void Converse(TcpListener listener, StringBuilder received)
		{
			using (TcpClient client = listener.AcceptTcpClient())
			{
				NetworkStream stream = client.GetStream();
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				StreamWriter writer = new StreamWriter(stream, Encoding.ASCII);
				// SMTP lines end in CRLF. AutoFlush sends each reply at once to the client, which
				// is waiting for it.
				writer.NewLine = "\r\n";
				writer.AutoFlush = true;
				writer.WriteLine("220 localhost");
				bool data = false;
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					received.AppendLine(line);
					// Inside DATA, every line is message text and gets no reply. Only a lone dot
					// ends it, and the single 250 then answers the whole message.
					if (data)
					{
						if (line == ".")
						{
							data = false;
							writer.WriteLine("250 queued");
						}
					}
					else if (line.StartsWith("DATA"))
					{
						data = true;
						writer.WriteLine("354 go on");
					}
					else if (line.StartsWith("QUIT"))
					{
						writer.WriteLine("221 bye");
						break;
					}
					else if (line.StartsWith("EHLO"))
						writer.WriteLine("250 localhost");
					else
						writer.WriteLine("250 ok");
				}
			}
		}
	}
}
