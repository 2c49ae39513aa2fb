// Stand-in for SQL Server: a TDS listener on 127.0.0.1 that hands each batch and stored-procedure call to MariaDB through MySqlConnector.
// Usage: SqlServer [port] [mariadbHost[:port]]; otherwise SQLSERVER_PORT and MARIADB_HOST; defaults 1433 and 127.0.0.1:3306.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStub
{
	static class Program
	{
		static void Main(string[] args)
		{
			int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433");
			string maria = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("MARIADB_HOST") ?? "127.0.0.1";
			string[] hostPort = maria.Split(':');
			uint mariaPort = hostPort.Length > 1 ? uint.Parse(hostPort[1]) : 3306;

			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start(512);
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", MariaDB at " + hostPort[0] + ":" + mariaPort);
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				var session = new TdsSession(client, hostPort[0], mariaPort);
				new Thread(session.Run) { IsBackground = true }.Start();
			}
		}
	}
}
