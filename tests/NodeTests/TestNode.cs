using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Web.Services.Protocols;
using Microsoft.ApplicationBlocks.Data;
using Fenrofen.Web.NodeEngine;
using Xunit;

namespace NodeTests
{
	/// <summary>
	/// What the database tests share: unique names, the fault code of a SoapException, accounts,
	/// services, and the FRS rows the data-flow tests query.
	/// </summary>
	public static class TestNode
	{
		public static string Unique(string prefix)
		{
			return prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 12);
		}

		public static string FaultCode(SoapException ex)
		{
			return ex.Detail.SelectSingleNode("faultdetail/errorcode").InnerText;
		}

		public static string NewAccount(string userID, string credential, int expirationMinutes)
		{
			return new NodeAccount().CreateNodeAccount(userID, credential, NodeAccount.AuthenticationMethodType.Password, expirationMinutes, true);
		}

		public static string NewService(string name, string type, string dataFlow)
		{
			NodeService service = new NodeService();
			service.ServiceName = name;
			service.ServiceTypeName = type;
			service.DataFlow = dataFlow;
			service.DataSourceDescription = "FRS_GetFacilityData";
			service.ServiceDescription = "test service";
			service.Active = true;
			return service.SaveNodeService();
		}

		/// <summary>
		/// The calls leave no connection to the database open: each session the SQL Server stand-in
		/// holds is a MariaDB connection, and it ends when its client closes it.
		/// </summary>
		public static void LeaveNoSessionOpen(Action calls)
		{
			int before = Sessions();
			calls();
			for (int i = 0; i < 20 && Sessions() > before; i++)
				Thread.Sleep(100);
			Assert.InRange(Sessions(), 0, before);
		}

		private static int Sessions()
		{
			string conn = new NodeAccount().connectionString;
			return Convert.ToInt32(SqlHelper.ExecuteDataset(conn, CommandType.Text, "SELECT COUNT(*) FROM information_schema.PROCESSLIST").Tables[0].Rows[0][0]);
		}

		/// <summary>
		/// Three facilities: TEST-FRS-1 in WA with a row of every kind, TEST-FRS-2 in WA with none,
		/// TEST-FRS-3 in OR with the same place names as TEST-FRS-1.
		/// </summary>
		public static void LoadFacilities()
		{
			string conn = new NodeAccount().connectionString;
			SqlHelper.ExecuteNonQuery(conn, CommandType.Text, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "frs-facilities.sql")));
		}
	}
}
