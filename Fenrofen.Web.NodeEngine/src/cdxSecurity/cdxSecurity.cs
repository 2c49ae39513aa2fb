/*
 * Calls a remote security web service over SOAP. Each operation packs its arguments into an object
 * array, invokes the named RPC method through the WSE client protocol base class, and casts the
 * first returned element to a string. The constructor sets the endpoint URL, so one instance
 * targets one service. Every operation has a blocking form and a Begin/End pair for asynchronous
 * use, and End must receive the IAsyncResult returned by the matching Begin. ValidateSecurityToken
 * in NodeBase creates an instance per call and uses only Validate.
 */
namespace Fenrofen.Web.NodeEngine.cdxSecurity {
    using System.Diagnostics;
    using System;
    using System.Xml.Serialization;
    using Microsoft.Web.Services;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="NetworkSecurityBinding", Namespace="http://exchangenetwork.net/schema/cdxSecurity.wsdl")]
    public class cdxSecurity : Microsoft.Web.Services.WebServicesClientProtocol {
        
        /// <summary>
        /// The endpoint comes from the caller; NodeBase passes its NASUrl setting.
        /// </summary>
        public cdxSecurity(string url) {
            this.Url = url;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://exchangenetwork.net/schema/cdxSecurity.xsd", ResponseNamespace=
            "http://exchangenetwork.net/schema/cdxSecurity.xsd")]
        [return: System.Xml.Serialization.SoapElementAttribute("authToken")]
        public string Authenticate(string userId, string credential, AuthMethod authenticationMethod) {
            // The array must follow the method's parameter order, since Invoke maps the values to
            // the named method's parameters by position.
            object[] results = this.Invoke("Authenticate", new object[] {
                        userId,
                        credential,
                        authenticationMethod});
            // A SOAP fault from the service surfaces as a SoapException from Invoke, so this cast
            // is reached only when a response arrives.
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginAuthenticate(string userId, string credential, AuthMethod authenticationMethod, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Authenticate", new object[] {
                        userId,
                        credential,
                        authenticationMethod}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndAuthenticate(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://exchangenetwork.net/schema/cdxSecurity.xsd", ResponseNamespace=
            "http://exchangenetwork.net/schema/cdxSecurity.xsd")]
        [return: System.Xml.Serialization.SoapElementAttribute("authToken")]
        public string CentralAuth(string uid, string cred, AuthMethod authMethod, string clientHost) {
            // Same packing as Authenticate, with the client host added as a fourth argument.
            object[] results = this.Invoke("CentralAuth", new object[] {
                        uid,
                        cred,
                        authMethod,
                        clientHost});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginCentralAuth(string uid, string cred, AuthMethod authMethod, string clientHost, System.AsyncCallback callback, object asyncState) {
            // Returns at once; the callback, if given, runs when the response arrives, and
            // EndCentralAuth then yields the token.
            return this.BeginInvoke("CentralAuth", new object[] {
                        uid,
                        cred,
                        authMethod,
                        clientHost}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndCentralAuth(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://exchangenetwork.net/schema/cdxSecurity.xsd", ResponseNamespace=
            "http://exchangenetwork.net/schema/cdxSecurity.xsd")]
        [return: System.Xml.Serialization.SoapElementAttribute("return")]
        public string Validate(string authToken, string resourceURI, string clientHost) {
            // Returns the string the service sends in its "return" element, which NodeBase treats
            // as the user ID.
            object[] results = this.Invoke("Validate", new object[] {
                        authToken,
                        resourceURI,
                        clientHost});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginValidate(string authToken, string resourceURI, string clientHost, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Validate", new object[] {
                        authToken,
                        resourceURI,
                        clientHost}, callback, asyncState);
        }
        
        /// <remarks/>
        public string EndValidate(System.IAsyncResult asyncResult) {
            // Blocks until the call finishes if it has not already, and rethrows any fault raised
            // by it.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
