using System;

namespace Node.Data
{
	/// <summary>
	/// A data flow's request processor, created by name from the node's configuration.
	/// Returns the path of the file that holds the result.
	/// </summary>
	public interface IDataFlowRequestProcessor
	{
		string ProcessRequest(string connectionString, string serializationPath, string methodName, int rowId, int maxRows, string[] parameters);
	}
}
