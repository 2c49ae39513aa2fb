/*
 * Acts as a SOAP RPC client for a remote node's ping and submit operations, built on the WSE
 * client protocol. The constructor sets the endpoint, and each call goes through Invoke and reads
 * the first result as the reply string. Submit carries a document's bytes outside the SOAP body:
 * it rebuilds the request's DIME attachments from each document's content before invoking. The
 * document's name and type go in the body instead. Attachments are added in the same order as the
 * documents array, which is how the receiving side can pair them up.
 */
namespace ExchangeNetwork {
    using System;
    using System.IO;
    using System.Xml.Serialization;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using Microsoft.Web.Services;
    using Microsoft.Web.Services.Dime;
    
    /// <summary>
    /// Client of another node's web service; a submitted document's content goes as a DIME attachment.
    /// </summary>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NetworkNodeBinding", Namespace="http://www.ExchangeNetwork.net/schema/v1.0/node.xsd")]
    public class NodeRequestor : Microsoft.Web.Services.WebServicesClientProtocol {
        
        public NodeRequestor(string url) {
            this.Url = url;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.ExchangeNetwork.net/schema/v1.0/node.xsd", ResponseNamespace=
            "http://www.ExchangeNetwork.net/schema/v1.0/node.xsd")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string NodePing(string hello) {
            // The operation name and argument order must match the remote method's RPC signature.
            object[] results = this.Invoke("NodePing", new object[] {
                        hello});
            // The single out value is the "return" element, cast to string.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.ExchangeNetwork.net/schema/v1.0/node.xsd", ResponseNamespace=
            "http://www.ExchangeNetwork.net/schema/v1.0/node.xsd")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string Submit(string securityToken, string transactionId, string dataflow, NodeDocument[] documents) {
            // Removes attachments left on this proxy's request context by an earlier call, so only
            // this call's documents are sent.
            this.RequestSoapContext.Attachments.Clear();
            // documents must not be null, or the foreach throws before anything is sent.
            foreach (NodeDocument doc in documents) {
                // Attachment i holds documents[i].content, wrapped in a MemoryStream over that
                // array. It has no id and the generic binary media type.
                this.RequestSoapContext.Attachments.Add(new DimeAttachment(null, "application/octet-stream", TypeFormatEnum.MediaType, new MemoryStream(doc.content)));
            }
            object[] results = this.Invoke("Submit", new object[] {
                        securityToken,
                        transactionId,
                        dataflow,
                        documents});
            return ((string)(results[0]));
        }
    }
    
    /// <remarks/>
    [SoapType("NodeDocument", "http://www.ExchangeNetwork.net/schema/v1.0/node.xsd")]
    public class NodeDocument {
        public string name;
        public string type;
        /// <summary>
        /// Excluded from SOAP serialization, so the bytes travel only as the DIME attachment built
        /// in Submit.
        /// </summary>
        [SoapIgnore()]
        public byte[] content;
    }
}
