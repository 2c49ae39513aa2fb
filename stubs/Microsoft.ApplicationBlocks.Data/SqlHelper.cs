// Stand-in for the Data Access Application Block's SqlHelper (not served by any registry):
// the three calls the node makes, over the real System.Data.SqlClient.
using System;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.ApplicationBlocks.Data
{
	/// <summary>
	/// Unlike the block's SqlHelper, which also has overloads taking a SqlConnection or
	/// SqlTransaction and methods such as ExecuteScalar and ExecuteXmlReader, this stub offers only
	/// the connection-string forms of these three methods.
	/// </summary>
	public sealed class SqlHelper
	{
		private SqlHelper() {}

		public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
		{
			using (SqlConnection cn = new SqlConnection(connectionString))
			{
				cn.Open();
				SqlCommand cmd = PrepareCommand(cn, commandType, commandText, commandParameters);
				int result = cmd.ExecuteNonQuery();
				cmd.Parameters.Clear();
				return result;
			}
		}

		/// <summary>
		/// The connection closes with the reader.
		/// </summary>
		public static SqlDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
		{
			SqlConnection cn = new SqlConnection(connectionString);
			try
			{
				cn.Open();
				SqlCommand cmd = PrepareCommand(cn, commandType, commandText, commandParameters);
				SqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
				cmd.Parameters.Clear();
				return rdr;
			}
			catch
			{
				cn.Close();
				throw;
			}
		}

		public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params SqlParameter[] commandParameters)
		{
			using (SqlConnection cn = new SqlConnection(connectionString))
			{
				cn.Open();
				SqlCommand cmd = PrepareCommand(cn, commandType, commandText, commandParameters);
				DataSet ds = new DataSet();
				new SqlDataAdapter(cmd).Fill(ds);
				cmd.Parameters.Clear();
				return ds;
			}
		}

		private static SqlCommand PrepareCommand(SqlConnection cn, CommandType commandType, string commandText, SqlParameter[] commandParameters)
		{
			SqlCommand cmd = new SqlCommand(commandText, cn);
			cmd.CommandType = commandType;
			if (commandParameters != null)
			{
				foreach (SqlParameter p in commandParameters)
				{
					// An unset input goes to the server as NULL.
					if (p.Direction != ParameterDirection.Output && p.Value == null)
						p.Value = DBNull.Value;
					cmd.Parameters.Add(p);
				}
			}
			return cmd;
		}
	}
}
