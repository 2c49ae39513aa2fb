// Stand-in for the CDX Network Authentication Service (an outside sign-in service) that the node's
// cdxSecurity client calls: it signs in the users of its Web.config and vouches for the tokens it
// issued, which are not 36 characters long.
using System;
using System.Collections;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace NetworkSecurity
{
	[SoapType("AuthMethod", "http://exchangenetwork.net/schema/cdxSecurity.xsd")]
	public enum AuthMethod
	{
		password,
		digest,
		certificate,
		SAML
	}

	[WebService(Namespace="http://exchangenetwork.net/schema/cdxSecurity.xsd")]
	[WebServiceBinding(Name="NetworkSecurityBinding", Namespace="http://exchangenetwork.net/schema/cdxSecurity.wsdl")]
	[SoapRpcService(RoutingStyle=SoapServiceRoutingStyle.RequestElement)]
	public class NetworkSecurity : WebService
	{
		private const string NS = "http://exchangenetwork.net/schema/cdxSecurity.xsd";
		private static Hashtable m_tokens = Hashtable.Synchronized(new Hashtable());

		[WebMethod]
		[SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
		[return: SoapElement("authToken")]
		public string Authenticate(string userId, string credential, AuthMethod authenticationMethod)
		{
			return CentralAuth(userId, credential, authenticationMethod, string.Empty);
		}

		[WebMethod]
		[SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
		[return: SoapElement("authToken")]
		public string CentralAuth(string uid, string cred, AuthMethod authMethod, string clientHost)
		{
			// Users and passwords are the appSettings entries of this stub's Web.config, keyed by
			// user id, and the authentication method and client host are ignored; the real service
			// checks its own accounts.
			string known = ConfigurationSettings.AppSettings[uid == null ? string.Empty : uid];
			if (known == null || known != cred)
				throw new SoapException("Authentication failed.", SoapException.ClientFaultCode);
			string token = Guid.NewGuid().ToString("N");
			m_tokens[token] = uid;
			return token;
		}

		[WebMethod]
		[SoapRpcMethod("", RequestNamespace=NS, ResponseNamespace=NS)]
		[return: SoapElement("return")]
		public string Validate(string authToken, string resourceURI, string clientHost)
		{
			string uid = (string)m_tokens[authToken == null ? string.Empty : authToken];
			if (uid == null)
				throw new SoapException("Invalid token.", SoapException.ClientFaultCode);
			return uid;
		}
	}
}
