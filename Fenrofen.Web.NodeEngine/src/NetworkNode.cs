/*
 * Exposes the node's SOAP RPC web methods, each a pass-through that creates a new engine object
 * per call and returns its result unchanged. Operations are routed by the request element's name,
 * because every SOAPAction is the empty string. Submit and Notify also hand the engine the
 * incoming WSE request context, which holds the attachments a client such as NodeRequestor sends
 * alongside the documents. Download hands over the outgoing response context and returns documents
 * through a ref parameter. Nothing is kept in fields between calls, so each request is handled on
 * its own.
 */
namespace Fenrofen.Web.NodeEngine {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using Microsoft.Web.Services;
    
    /// <summary>
    /// The node's web service: each method hands its arguments to the engine.
    /// </summary>
    [WebService(Name="NetworkNode", Namespace="http://www.ExchangeNetwork.net/schema/v1.0/node.xsd")]
    [SoapRpcService(RoutingStyle=SoapServiceRoutingStyle.RequestElement)]
    public class NetworkNode : System.Web.Services.WebService {
        /// <summary>
        /// Must equal the namespace in the client binding and in NodeDocument's SoapType, or
        /// requests and replies will not match the RPC elements.
        /// </summary>
        private const string NS = "http://www.ExchangeNetwork.net/schema/v1.0/node.xsd";
        
        [WebMethod]
        [SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
        [return: SoapElement("return")]
        public string NodePing(string hello) {
            // The hello argument is not read; the reply is whatever GetNodeStatus(true) reports.
            return NodeStatus.GetNodeStatus(true);
        }
        
        [WebMethod]
        [SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
        [return: SoapElement("return")]
        public string Authenticate(string userId, string credential, string authenticationMethod) {
            // A fresh NodeAccount is made per request, so no authentication state is held by this
            // service between calls.
            return new NodeAccount().AuthenticateAccount(userId, credential, authenticationMethod);
        }
        
        [WebMethod]
        [SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
        [return: SoapElement("return")]
        public string[] GetServices(string securityToken, string serviceType) {
            return new NodeService().GetServices(securityToken, serviceType);
        }
        
        [WebMethod]
        [SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
        [return: SoapElement("return")]
        public string Submit(string securityToken, string transactionId, string dataflow, NodeBase.NodeDocument[] documents) {
            // The request context is passed so the engine can reach the attachments of this same
            // request; it is only valid during the call.
            return new NodeTransaction().Submit(securityToken, transactionId, dataflow, documents, HttpSoapContext.RequestContext);
        }
        
        [WebMethod]
        [SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
        [return: SoapElement("return")]
        public string Notify(string securityToken, string nodeAddress, string dataflow, NodeBase.NodeDocument[] documents) {
            return new NodeTransaction().Notify(securityToken, nodeAddress, dataflow, documents, HttpSoapContext.RequestContext);
        }
        
        [WebMethod]
        [SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
        [return: SoapElement("return")]
        public string Solicit(string securityToken, string returnURL, string request, string[] parameters) {
            return new NodeTransaction().Solicit(securityToken, returnURL, request, parameters);
        }
        
        [WebMethod]
        [SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
        [return: SoapElement("return")]
        public string Query(string securityToken, string request, string rowId, string maxRows, string[] parameters) {
            // The engine's result is cast to string, so a result of any other type would raise
            // InvalidCastException here.
            return (string)new NodeTransaction().Query(securityToken, request, rowId, maxRows, parameters);
        }
        
        [WebMethod]
        [SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
        [return: SoapElement("return")]
        public string Execute(string securityToken, string request, string[] parameters) {
            return new NodeTransaction().Execute(securityToken, request, parameters);
        }
        
        [WebMethod]
        [SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
        [return: SoapElement("return")]
        public string GetStatus(string securityToken, string transactionId) {
            return new NodeTransaction().GetStatus(securityToken, transactionId);
        }
        
        [WebMethod]
        [SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
        public void Download(string securityToken, string transactionId, string dataflow, ref NodeBase.NodeDocument[] documents) {
            // Passed by ref so the array the engine sets becomes the documents in the SOAP
            // response. The response context is where outgoing attachments belong.
            new NodeTransaction().Download(securityToken, transactionId, dataflow, ref documents, HttpSoapContext.ResponseContext);
        }
    }
}
