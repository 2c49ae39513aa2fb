/*
 * An RPC-style SOAP client for the node's web service, built on NodeRequestor. Each method passes
 * its arguments, in declared order, to Invoke under its own method name. The call is serialized in
 * the node schema namespace, and the first element of Invoke's result array is cast to the
 * method's result. Notify also turns each document's bytes into a DIME attachment on the request
 * context before its call.
 */
using System.IO;
using System.Web.Services.Protocols;
using Microsoft.Web.Services.Dime;
using System.Xml.Serialization;
using ExchangeNetwork;

namespace NodeTests
{
	/// <summary>
	/// The node's own requestor with the other node methods, for calling the web service over HTTP.
	/// </summary>
	public class NodeClient : NodeRequestor
	{
		/// <summary>
		/// Every method below uses this namespace for both the request and the response elements.
		/// </summary>
		private const string NS = "http://www.ExchangeNetwork.net/schema/v1.0/node.xsd";

		public NodeClient(string url) : base(url) {}

		/// <summary>
		/// The empty first argument gives an empty SOAPAction. The string passed to Invoke must
		/// match this C# method's name, because the proxy looks up the call's SOAP metadata by that
		/// name.
		/// </summary>
		[SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
		[return: SoapElement("return")]
		public string Authenticate(string userId, string credential, string authenticationMethod)
		{
			// Invoke returns the return value followed by any out or ref values, so element 0 is
			// the token string.
			return (string)Invoke("Authenticate", new object[] { userId, credential, authenticationMethod })[0];
		}

		[SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
		[return: SoapElement("return")]
		public string[] GetServices(string securityToken, string serviceType)
		{
			return (string[])Invoke("GetServices", new object[] { securityToken, serviceType })[0];
		}

		[SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
		[return: SoapElement("return")]
		public string Notify(string securityToken, string nodeAddress, string dataflow, NodeDocument[] documents)
		{
			// Clearing first means only this call's documents are attached, one per document in
			// array order. A null array throws in the loop before any request goes out; an empty
			// one sends no attachments.
			RequestSoapContext.Attachments.Clear();
			foreach (NodeDocument doc in documents)
				RequestSoapContext.Attachments.Add(new DimeAttachment(null, "application/octet-stream", TypeFormatEnum.MediaType, new MemoryStream(doc.content)));
			return (string)Invoke("Notify", new object[] { securityToken, nodeAddress, dataflow, documents })[0];
		}

		[SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
		[return: SoapElement("return")]
		public string Solicit(string securityToken, string returnURL, string request, string[] parameters)
		{
			return (string)Invoke("Solicit", new object[] { securityToken, returnURL, request, parameters })[0];
		}

		[SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
		[return: SoapElement("return")]
		public string Query(string securityToken, string request, string rowId, string maxRows, string[] parameters)
		{
			// The row position and the row count are sent as strings.
			return (string)Invoke("Query", new object[] { securityToken, request, rowId, maxRows, parameters })[0];
		}

		[SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
		[return: SoapElement("return")]
		public string Execute(string securityToken, string request, string[] parameters)
		{
			return (string)Invoke("Execute", new object[] { securityToken, request, parameters })[0];
		}

		[SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
		[return: SoapElement("return")]
		public string GetStatus(string securityToken, string transactionId)
		{
			return (string)Invoke("GetStatus", new object[] { securityToken, transactionId })[0];
		}

		[SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
		public void Download(string securityToken, string transactionId, string dataflow, ref NodeDocument[] documents)
		{
			documents = (NodeDocument[])Invoke("Download", new object[] { securityToken, transactionId, dataflow, documents })[0];
		}
	}
}
