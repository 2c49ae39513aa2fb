/*
 * Tests the node's web service end to end over HTTP through NodeClient, checking both its answers
 * and the fault codes it raises. Many tests also read the database through NodeAccount,
 * NodeTransaction or NodeStatus to confirm what a call stored. xUnit makes a new instance for each
 * test, so each test gets its own uniquely named account and a token obtained through the service.
 * Helpers turn an expected SoapException into its fault code and build XML documents from text.
 * Another helper makes a transaction owned by a second account for the access checks. Node-wide
 * status changes are set back by the tests that make them.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using ExchangeNetwork;
using Microsoft.Web.Services.Dime;
using Xunit;
using Fenrofen.Web.NodeEngine;
using Fenrofen.Web.NodeEngine.cdxSecurity;

namespace NodeTests
{
	/// <summary>
	/// The node's methods over HTTP, through the web service as scripts/start-web hosts it.
	/// </summary>
	public class WebServiceTests
	{
		/// <summary>
		/// The client targets the node's own externalURL. The service must therefore be running
		/// there and use the same database that the checks below read.
		/// </summary>
		private NodeClient m_node = new NodeClient(new NodeAccount().externalURL);
		private string m_userID = TestNode.Unique("web");
		private string m_accountID;
		private string m_token;

		public WebServiceTests()
		{
			m_accountID = TestNode.NewAccount(m_userID, "secret", 10);
			// The token is obtained over HTTP, so the constructor itself fails when the service
			// cannot be reached.
			m_token = m_node.Authenticate(m_userID, "secret", "password");
		}

		private static string Fault(Action call)
		{
			// Assert.Throws fails the test if the call returns normally or throws any type other
			// than SoapException exactly.
			return TestNode.FaultCode(Assert.Throws<SoapException>(() => call()));
		}

		private static NodeDocument Document(string name, string text)
		{
			NodeDocument doc = new NodeDocument();
			doc.name = name;
			doc.type = "XML";
			// Content is the UTF-8 bytes of the text, so empty text gives an empty content array.
			doc.content = Encoding.UTF8.GetBytes(text);
			return doc;
		}

		/// <summary>
		/// A transaction that another account submitted.
		/// </summary>
		private string OthersTransaction()
		{
			string userID = TestNode.Unique("web");
			TestNode.NewAccount(userID, "secret", 10);
			// A second, freshly made account submits a one-document FRS transaction. Its ID lets
			// tests check that the main account cannot reach it.
			return m_node.Submit(m_node.Authenticate(userID, "secret", "password"), string.Empty, "FRS", new NodeDocument[] { Document("other.xml", "<other/>") });
		}

		[Fact]
		public void AuthenticateGivesATokenOrUnknownUser()
		{
			// The token is 36 characters long, the length of a hyphenated GUID string, and it
			// validates back to the account made in the constructor.
			Assert.Equal(36, m_token.Length);
			Assert.Equal(m_accountID, new NodeAccount().ValidateSecurityToken(m_token));
			// Credentials are compared exactly. A wrong password, a change of case and a trailing
			// space are each refused as E_UnknownUser.
			Assert.Equal("E_UnknownUser", Fault(() => m_node.Authenticate(m_userID, "guess", "password")));
			Assert.Equal("E_UnknownUser", Fault(() => m_node.Authenticate(m_userID, "Secret", "password")));
			Assert.Equal("E_UnknownUser", Fault(() => m_node.Authenticate(m_userID, "secret ", "password")));
		}

		[Fact]
		public void UnknownAndExpiredTokensAreRefused()
		{
			string userID = TestNode.Unique("web");
			// With zero minutes, Authenticate still hands out a token, but using it fails. A
			// random GUID is a token the node never issued; it gets the same E_UnknownUser.
			TestNode.NewAccount(userID, "secret", 0);
			string expired = m_node.Authenticate(userID, "secret", "password");
			Assert.Equal("E_UnknownUser", Fault(() => m_node.GetServices(expired, "Query")));
			Assert.Equal("E_UnknownUser", Fault(() => m_node.GetServices(Guid.NewGuid().ToString(), "Query")));
		}

		[Fact]
		public void NodePingAnswersTheNodeStatus()
		{
			// Node status is shared by every test, so this one finishes by setting it back to
			// Ready.
			new NodeStatus().SetNodeStatus(NodeStatus.StatusType.Busy, "tester", false);
			Assert.Equal("Busy", m_node.NodePing("hello"));
			new NodeStatus().SetNodeStatus(NodeStatus.StatusType.Ready, "tester", false);
			Assert.Equal("Ready", m_node.NodePing("hello"));
		}

		[Fact]
		public void GetServicesListsActiveServicesOfAType()
		{
			string name = TestNode.Unique("svc");
			// The service is registered under the DataFlows type, so it is listed for that type
			// and not for Query.
			TestNode.NewService(name, "DataFlows", "FRS");
			Assert.Contains(name, m_node.GetServices(m_token, "DataFlows"));
			Assert.DoesNotContain(name, m_node.GetServices(m_token, "Query"));
		}

		[Fact]
		public void SubmittedAttachmentsDownloadByteForByte()
		{
			// A fixed seed gives the same 70000 random bytes on every run, far larger than the XML
			// document.
			byte[] binary = new byte[70000];
			new Random(7).NextBytes(binary);
			NodeDocument second = Document("second.bin", "");
			second.content = binary;
			string id = m_node.Submit(m_token, string.Empty, "FRS", new NodeDocument[] { Document("first.xml", "<a>1</a>"), second });
			Assert.Equal(36, id.Length);
			Assert.Equal("Received", m_node.GetStatus(m_token, id));

			NodeDocument[] documents = null;
			// With a transaction ID and no dataflow, Download returns that transaction's
			// documents. Their bytes come back as response attachments, paired with the documents
			// array by index.
			m_node.Download(m_token, id, string.Empty, ref documents);
			Assert.Equal(2, documents.Length);
			Assert.Equal(2, m_node.ResponseSoapContext.Attachments.Count);
			for (int i = 0; i < documents.Length; i++)
			{
				// Documents are matched by name because the order of the two in the response is
				// not assumed.
				byte[] expected = documents[i].name == "first.xml" ? Encoding.UTF8.GetBytes("<a>1</a>") : binary;
				// Asking for one byte more than expected checks that each attachment ends exactly
				// where its document does. A longer stream would yield an array one byte too long.
				Assert.Equal(expected, new BinaryReader(m_node.ResponseSoapContext.Attachments[i].Stream).ReadBytes(expected.Length + 1));
			}

			documents = null;
			// With no transaction ID, the dataflow selects the documents. The new account has
			// submitted one FRS transaction, so the count is again two.
			m_node.Download(m_token, string.Empty, "FRS", ref documents);
			Assert.Equal(2, documents.Length);

			string others = OthersTransaction();
			// Another account's transaction is refused as E_TransactionId rather than downloaded.
			Assert.Equal("E_TransactionId", Fault(() => m_node.Download(m_token, others, string.Empty, ref documents)));
		}

		[Fact]
		public void SubmitWithoutAttachmentIsUnsupported()
		{
			// No documents at all gives E_FeatureUnsupported. A single document with empty content
			// fails differently, as E_InternalError.
			Assert.Equal("E_FeatureUnsupported", Fault(() => m_node.Submit(m_token, string.Empty, "FRS", new NodeDocument[0])));
			Assert.Equal("E_InternalError", Fault(() => m_node.Submit(m_token, string.Empty, "FRS", new NodeDocument[] { Document("empty.xml", "") })));
		}

		[Fact]
		public void NotifyIsStoredWithOrWithoutDocuments()
		{
			NodeTransaction tran = new NodeTransaction();
			// Notify is stored as a transaction with method name Notify, keeps its document's
			// bytes, and writes a log row for the user. The log is searched from today to
			// tomorrow.
			string id = m_node.Notify(m_token, "http://127.0.0.1/other", "FRS", new NodeDocument[] { Document("event.xml", "<event/>") });
			Assert.Equal("Notify", tran.GetNodeTransactions(string.Empty, id)[0].MethodName);
			Assert.Equal("<event/>", Encoding.UTF8.GetString(tran.GetDocuments(id, true)[0].dataStream));
			Assert.Contains(new NodeAccount().GetLog(m_userID, DateTime.Today, DateTime.Today.AddDays(1)).Tables[0].Select(), r => (string)r["Method"] == "Notify");

			// An empty documents array is still accepted and stored as a transaction whose
			// DocCount is 0.
			string plain = m_node.Notify(m_token, "http://127.0.0.1/other", "FRS", new NodeDocument[0]);
			Assert.Equal(0, tran.GetNodeTransactions(string.Empty, plain)[0].DocCount);
		}

		[Fact]
		public void QueryRunsAnAssignedFrsServiceOnly()
		{
			// TEST-FRS-1 in WA and TEST-FRS-3 in OR share place names. Asking for WA and Olympia
			// must therefore select TEST-FRS-1 and not the OR facility.
			TestNode.LoadFacilities();
			string service = TestNode.NewService("getFacilityByLocalityName", "Query", "FRS");
			// The service is named after the request that Query is called with. Assigning it to
			// this account is what lets the first Query through.
			new NodeAccount().AssignNodeService(m_accountID, service);

			XmlDocument xml = new XmlDocument();
			xml.LoadXml(m_node.Query(m_token, "getFacilityByLocalityName", "0", "10", new string[] { "WA", "Olympia" }));
			Assert.Equal("TEST-FRS-1", xml.SelectSingleNode("/FacilitySiteList/FacilitySiteAllDetails/StateFacilityIdentifier").InnerText);

			// getFacilityByZipCode was never assigned to this account, so the same call path
			// answers E_AccessDenied.
			Assert.Equal("E_AccessDenied", Fault(() => m_node.Query(m_token, "getFacilityByZipCode", "0", "10", new string[] { "WA", "98501" })));
		}

		[Fact]
		public void ExecuteReturnsTheDataSetXml()
		{
			XmlDocument xml = new XmlDocument();
			// Execute runs the request text as SQL and returns the DataSet as XML, in which the
			// column appears as a UserID element.
			xml.LoadXml(m_node.Execute(m_token, "SELECT UserID FROM NODE_Account WHERE AccountID = '" + m_accountID + "'", new string[0]));
			Assert.Equal(m_userID, xml.SelectSingleNode("//UserID").InnerText);
			Assert.Equal("E_InvalidParameter", Fault(() => m_node.Execute(m_token, "SELEKT nothing", new string[0])));
		}

		[Fact]
		public void ExecuteIsUnavailableWhenNotEnabled()
		{
			// The same service is reached under the execute-disabled path, where Execute is off.
			NodeClient disabled = new NodeClient(new NodeAccount().externalURL.Replace("/NetworkNode.asmx", "/execute-disabled/NetworkNode.asmx"));
			Assert.Equal("E_ServiceUnavailable", Fault(() => disabled.Execute(m_token, "SELECT 1", new string[0])));
		}

		[Fact]
		public void SolicitedResultIsStoredAndSubmittedToTheReturnUrl()
		{
			TestNode.LoadFacilities();
			string service = TestNode.NewService("getFacilityByCountyName", "Query", "FRS");
			NodeAccount accounts = new NodeAccount();
			accounts.AssignNodeService(m_accountID, service);
			string cdxAccount = TestNode.NewAccount(accounts.cdxAccount, accounts.cdxCredentials, 10);
			new NodeStatus().SetNodeStatus(NodeStatus.StatusType.Ready, "tester", true);

			Assert.Equal("E_AccessDenied", Fault(() => m_node.Solicit(m_token, accounts.externalURL, "getFacilityByZipCode", new string[] { "WA", "98501" })));
			// The return URL is this node's own externalURL, so the solicited result is submitted
			// back to this same node. A local account is made for the configured cdx user first.
			string id = m_node.Solicit(m_token, accounts.externalURL, "getFacilityByCountyName", new string[] { "WA", "Thurston" });
			// Polls every half second while the status reads Pending, for at most 60 × 500 ms = 30
			// seconds. Status is then restored before Processed is required.
			for (int i = 0; i < 60 && m_node.GetStatus(m_token, id) == "Pending"; i++)
				Thread.Sleep(500);
			new NodeStatus().SetNodeStatus(NodeStatus.StatusType.Ready, "tester", false);
			Assert.Equal("Processed", m_node.GetStatus(m_token, id));

			NodeTransaction tran = new NodeTransaction();
			NodeBase.NodeDocumentBinary result = tran.GetDocuments(id, true)[0];
			// The stored result is a zipped XML file.
			Assert.EndsWith(".xml.zip", result.NodeDocument.name);
			NodeBase.NodeDocumentBinary arrived = null;
			// The copy that came back through the return URL has the same document name but a
			// different document ID. It is searched for for up to another 30 seconds.
			for (int i = 0; i < 60 && arrived == null; i++)
			{
				foreach (NodeBase.NodeDocumentBinary doc in tran.GetDocuments())
					if (doc.NodeDocument.name == result.NodeDocument.name && doc.documentID != result.documentID)
						arrived = tran.GetDocuments(doc.documentID);
				Thread.Sleep(500);
			}
			Assert.NotNull(arrived);
			Assert.Equal(result.dataStream, arrived.dataStream);
			// Its bytes equal the stored result, and its transaction is recorded as a Submit.
			Assert.Equal("Submit", tran.GetNodeTransactions(arrived.documentID)[0].MethodName);
		}

		[Fact]
		public void GetStatusOfAnUnknownTransactionIsRefused()
		{
			// An unknown ID and another account's ID give the same E_TransactionId. A token that
			// is not valid fails first, as E_UnknownUser.
			Assert.Equal("E_TransactionId", Fault(() => m_node.GetStatus(m_token, Guid.NewGuid().ToString())));
			string others = OthersTransaction();
			Assert.Equal("E_TransactionId", Fault(() => m_node.GetStatus(m_token, others)));
			Assert.Equal("E_UnknownUser", Fault(() => m_node.GetStatus("not-a-token", Guid.NewGuid().ToString())));
		}

		[Fact]
		public void SignInServiceTokenIsMappedToTheAccountItNames()
		{
			NodeAccount accounts = new NodeAccount();
			TestNode.NewAccount(accounts.cdxAccount, accounts.cdxCredentials, 10);
			// A token from the sign-in service at nasUrl has a length other than 36, unlike the
			// tokens the node issues itself.
			string token = new cdxSecurity(accounts.nasUrl).Authenticate(accounts.cdxAccount, accounts.cdxCredentials, AuthMethod.password);
			Assert.NotEqual(36, token.Length);

			// With its node account inactive, the sign-in user maps to no account.
			string cdxID = null;
			// The cdx user's account ID is found by scanning every node account for its user ID.
			foreach (NodeAccount a in accounts.GetNodeAccounts())
				if (a.UserID == accounts.cdxAccount)
					cdxID = a.AccountID;
			accounts.UpdateNodeAccount(cdxID, accounts.cdxCredentials, NodeAccount.AuthenticationMethodType.Password, 10, false);
			// Record.Exception captures the fault instead of throwing. The account is therefore
			// made active again before the assertion runs, whatever the call did.
			Exception unmapped = Record.Exception(() => m_node.GetServices(token, "Query"));
			accounts.UpdateNodeAccount(cdxID, accounts.cdxCredentials, NodeAccount.AuthenticationMethodType.Password, 10, true);
			Assert.Equal("E_UnknownUser", TestNode.FaultCode(Assert.IsType<SoapException>(unmapped)));
			// Once the account is active again, the same outside token is accepted, and its
			// transaction is recorded under the cdx user's ID.
			string id = m_node.Submit(token, string.Empty, "FRS", new NodeDocument[] { Document("cdx.xml", "<cdx/>") });
			Assert.Equal(accounts.cdxAccount, new NodeTransaction().GetNodeTransactions(string.Empty, id)[0].UserID);
		}
	}
}
