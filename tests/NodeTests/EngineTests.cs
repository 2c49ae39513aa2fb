/*
 * Exercises the node engine's classes directly against its database, without the admin screens. It
 * covers accounts, services, node status, transactions and their documents, the request log, the
 * FRS request processor and the SOAP and download helpers. Each test makes its own records through
 * TestNode, mostly under Unique names. It then reads them back through a new engine object to show
 * they were stored. TestNode.LeaveNoSessionOpen wraps read calls that must leave no database
 * session behind. The Frs helper runs the FRS processor and loads the XML file it writes, and
 * Unzip returns the first entry of a zip archive.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using Fenrofen.Web.NodeEngine;
using Node.Data;

namespace NodeTests
{
	/// <summary>
	/// The engine's jobs against the node's database, through the SQL Server stand-in.
	/// </summary>
	public class EngineTests
	{
		/// <summary>
		/// Covers an account's whole life: create, update, service assignment, permission check and
		/// delete.
		/// </summary>
		[Fact]
		public void AccountIsCreatedUpdatedGivenServicesAndDeleted()
		{
			NodeAccount accounts = new NodeAccount();
			string userID = TestNode.Unique("account");
			string id = TestNode.NewAccount(userID, "secret", 10);
			// 36 characters is the length of a Guid in its default hyphenated string form.
			Assert.Equal(36, id.Length);

			// UpdateNodeAccount returns the account's ID when it succeeds.
			Assert.Equal(id, accounts.UpdateNodeAccount(id, "changed", NodeAccount.AuthenticationMethodType.SAML, 60, false));
			NodeAccount account = accounts.GetNodeAccount(id);
			Assert.Equal(userID, account.UserID);
			Assert.Equal("changed", account.Credential);
			Assert.Equal(NodeAccount.AuthenticationMethodType.SAML, account.AuthenticationMethod);
			Assert.Equal(60, account.ExcpirationPeriod);
			// An inactive account shows its user ID followed by " (Inactive)".
			Assert.Equal(userID + " (Inactive)", account.UserIDWithStatus);

			string first = TestNode.NewService(TestNode.Unique("svc"), "Query", "FRS");
			string second = TestNode.NewService(TestNode.Unique("svc"), "Query", "FRS");
			accounts.AssignNodeService(id, new string[] { first, second });
			Assert.Equal(2, new NodeService().GetNodeServicesByAccount(id).Count);
			// Assigning again replaces the set and does not add to it: after assigning only the
			// second service, exactly that one remains.
			accounts.AssignNodeService(id, new string[] { second });
			NodeServiceCollection assigned = new NodeService().GetNodeServicesByAccount(id);
			Assert.Equal(second, ((NodeService)Assert.Single(assigned)).ServiceID);
			TestNode.LeaveNoSessionOpen(() =>
			{
				accounts.GetNodeAccounts();
				new NodeService().GetNodeServicesByAccount(id);
				// A method with no matching service is not allowed for the account.
				Assert.False(accounts.IsUserMethodAllowed(id, "getFacilityByPlanet"));
			});

			Assert.True(accounts.DeleteNodeAccount(id));
			// GetNodeAccount returns null for a deleted ID.
			Assert.Null(accounts.GetNodeAccount(id));
		}

		[Fact]
		public void AccountWithoutUserIdOrWithATakenOneIsNotSaved()
		{
			// An empty user ID is refused with an empty ID, and so is a user ID already taken.
			Assert.Equal(string.Empty, TestNode.NewAccount("", "secret", 10));
			string userID = TestNode.Unique("account");
			TestNode.NewAccount(userID, "secret", 10);
			Assert.Equal(string.Empty, TestNode.NewAccount(userID, "other", 10));
		}

		[Fact]
		public void CredentialGivesATokenThatValidatesToItsAccount()
		{
			NodeAccount node = new NodeAccount();
			string userID = TestNode.Unique("user");
			string id = TestNode.NewAccount(userID, "secret", 10);

			// Authenticating with the right credential gives a 36-character token, which validates
			// back to the account's ID.
			string token = node.AuthenticateAccount(userID, "secret", "password");
			Assert.Equal(36, token.Length);
			Assert.Equal(id, node.ValidateSecurityToken(token));
		}

		[Fact]
		public void ServiceIsSavedListedWhileActiveAndDeleted()
		{
			NodeService services = new NodeService();
			string name = TestNode.Unique("svc");
			string id = TestNode.NewService(name, "Execute", "FRS");
			Assert.Contains(name, services.GetServices("Execute"));

			NodeService service = new NodeService();
			service.GetNodeServiceData(id, string.Empty);
			// ServiceNameWithType has the form "name (Type)".
			Assert.Equal(name + " (Execute)", service.ServiceNameWithType);
			service.Active = false;
			Assert.Equal(id, service.SaveNodeService());
			// Saving the service inactive removes it from GetServices for its type.
			Assert.DoesNotContain(name, services.GetServices("Execute"));
			TestNode.LeaveNoSessionOpen(() => { services.GetNodeServices(); services.GetServices("Execute"); });

			Assert.True(services.DeleteService(id));
			foreach (NodeService s in services.GetNodeServices())
				Assert.NotEqual(id, s.ServiceID);
		}

		[Fact]
		public void ServiceInterfaceImportSavesEachOperation()
		{
			// Eight hex characters of a new Guid make the operation names unique, so the later
			// count finds only this test's two operations.
			string op = "Op" + Guid.NewGuid().ToString("N").Substring(0, 8);
			string wsdl = Path.Combine(Path.GetTempPath(), op + ".wsdl");
			// A minimal WSDL with one portType holding the two operations <op>A and <op>B.
			File.WriteAllText(wsdl, "<definitions xmlns='http://schemas.xmlsoap.org/wsdl/' xmlns:tns='urn:t' targetNamespace='urn:t'>"
				+ "<message name='In'/><message name='Out'/><portType name='P'>"
				+ "<operation name='" + op + "A'><input message='tns:In'/><output message='tns:Out'/></operation>"
				+ "<operation name='" + op + "B'><input message='tns:In'/><output message='tns:Out'/></operation>"
				+ "</portType></definitions>");
			NodeService service = new NodeService();
			service.ServiceID = TestNode.NewService(TestNode.Unique("svc"), "Interfaces", "FRS");
			// The WSDL is given as a file URI, which the import reads like any other URL.
			service.DataSourceDescription = new Uri(wsdl).AbsoluteUri;
			service.ServiceTypeName = "Interfaces";
			service.Active = true;
			Assert.True(service.SaveNodeServiceInterface());

			int found = 0;
			foreach (NodeService s in new NodeService().GetNodeServices())
				if (s.ServiceName.StartsWith(op))
					found++;
			// Each operation of the WSDL is saved as its own service.
			Assert.Equal(2, found);
			// A WSDL that cannot be read makes the import return false.
			Assert.False(new NodeService { DataSourceDescription = "file:///nowhere.wsdl" }.SaveNodeServiceInterface());
		}

		[Fact]
		public void NodeStatusIsSetAndReadBack()
		{
			NodeStatus status = new NodeStatus();
			// The node has three statuses to choose from.
			Assert.Equal(3, status.GetNodeStatusList().Count);
			Assert.True(status.SetNodeStatus(NodeStatus.StatusType.Busy, "tester", true));
			NodeStatus read = new NodeStatus();
			Assert.Equal(NodeStatus.StatusType.Busy, read.Status);
			Assert.Equal((int)NodeStatus.StatusType.Busy, read.StatusID);
			Assert.Equal("tester", read.LastChangedBy.Trim());
			Assert.True(read.ProcessRequestsImmediately);
			// The description comes with the chosen status and is not written by the caller.
			Assert.Equal("The service is heavily loaded, please call back later.", read.Description);

			// Restores Ready, because the status is node-wide; GetNodeStatus(true) then returns
			// its name.
			status.SetNodeStatus(NodeStatus.StatusType.Ready, "tester", false);
			Assert.Equal("Ready", NodeStatus.GetNodeStatus(true));
		}

		[Fact]
		public void TransactionDocumentsAreSavedZippedLinkedAndDeleted()
		{
			NodeTransaction tran = new NodeTransaction();
			string accountID = TestNode.NewAccount(TestNode.Unique("user"), "secret", 10);
			string id = tran.SaveTransaction(accountID, "Submit", null, string.Empty, "FRS", NodeTransaction.RequestStatus.Received);
			Assert.Equal(36, id.Length);

			byte[] bytes = Encoding.UTF8.GetBytes("<doc>plain</doc>");
			// The same bytes are saved twice, once stored as they are and once zipped, both linked
			// to the transaction.
			string plain = tran.SaveDocument(new MemoryStream(bytes), "plain.xml", "FRS", "XML", "text/xml", id, false);
			string zipped = tran.SaveDocument(new MemoryStream(bytes), "packed.xml", "FRS", "XML", "text/xml", id, true);
			Assert.Equal(bytes, tran.GetDocuments(plain).dataStream);

			NodeBase.NodeDocumentBinary zip = tran.GetDocuments(zipped);
			// A zipped document gets ".zip" appended to its name, type ZIP and the zip content
			// type, and unzipping it gives back the original bytes.
			Assert.Equal("packed.xml.zip", zip.NodeDocument.name);
			Assert.Equal("ZIP", zip.NodeDocument.type);
			Assert.Equal("application/x-zip-compressed", zip.contentType);
			Assert.Equal(bytes, Unzip(zip.dataStream));

			// DocCount counts both linked documents.
			Assert.Equal(2, tran.GetNodeTransactions(string.Empty, id)[0].DocCount);
			// Unlinking removes only the link: the document survives, has no transactions, and the
			// transaction keeps one document.
			Assert.True(tran.DeleteTransactionDocument(plain, id));
			Assert.Empty(tran.GetNodeTransactions(plain));
			Assert.Single(tran.GetDocuments(id, true));
			Assert.True(tran.SaveTransactionDocument(plain, id));
			Assert.Equal(id, tran.GetNodeTransactions(plain)[0].TransactionID);
			// The link is refused with false for the document ID "short".
			Assert.False(tran.SaveTransactionDocument("short", id));
			TestNode.LeaveNoSessionOpen(() =>
			{
				tran.GetDocuments(plain);
				tran.GetDocuments(id, true);
				tran.GetNodeTransactions(plain);
				tran.GetNodeTransactions(string.Empty, id);
				tran.GetNodeTransactions(accountID, "FRS", true);
			});

			// Marks the transaction Completed with the current time as its processed time.
			Assert.True(tran.UpdateTransaction(id, string.Empty, DateTime.Now, NodeTransaction.RequestStatus.Completed, false, DateTime.MinValue));
			NodeTransaction read = tran.GetNodeTransactions(accountID, "FRS", true)[0];
			Assert.Equal(id, read.TransactionID);
			Assert.Equal("Completed", read.Status);
			// A year after 2000 shows the processed time was stored and not left at a default.
			Assert.True(read.ProcessedOn.Year > 2000);

			// The transaction is deleted first, then the formerly linked document is deleted on
			// its own.
			Assert.True(tran.DeleteTransaction(id));
			Assert.Empty(tran.GetNodeTransactions(string.Empty, id));
			Assert.True(tran.DeleteDocument(plain));
			Assert.DoesNotContain(tran.GetDocuments(), d => d.documentID == plain);
		}

		[Fact]
		public void LogEntriesAreFoundByAccountAndDates()
		{
			NodeAccount node = new NodeAccount();
			string userID = TestNode.Unique("user");
			string accountID = TestNode.NewAccount(userID, "secret", 10);
			node.LogUserRequest(accountID, "Query", "looked for " + userID);

			// The window runs from the start of today to the start of tomorrow, so it holds the
			// entry just logged.
			DataTable today = node.GetLog(userID, DateTime.Today, DateTime.Today.AddDays(1)).Tables[0];
			Assert.Equal(1, today.Rows.Count);
			Assert.Equal(userID, today.Rows[0]["UserID"]);
			Assert.Equal("Query", today.Rows[0]["Method"]);
			Assert.Equal(0, node.GetLog(userID, DateTime.Today.AddDays(1), DateTime.Today.AddDays(2)).Tables[0].Rows.Count);
			// An empty user ID returns entries for every account, so the test looks for its own
			// detail and does not count rows.
			Assert.Contains(node.GetLog("", DateTime.Today, DateTime.Today.AddDays(1)).Tables[0].Select(), r => (string)r["Detail"] == "looked for " + userID);
		}

		/// <summary>
		/// The mixed-case method names show that the FRS processor matches its method names without
		/// regard to case.
		/// </summary>
		[Theory]
		[InlineData("getFacilityByName", "acme plating")]
		[InlineData("GetFacilityByLocalityName", "Olympia")]
		[InlineData("getfacilitybycountyname", "Thurston")]
		[InlineData("getFacilityByZipCode", "98501")]
		[InlineData("getFacilityByChangeDate", "2004-03-01")]
		public void EachFrsSearchFindsTheStatesFacility(string method, string value)
		{
			TestNode.LoadFacilities();
			string found = string.Empty;
			// Each identifier is followed by a space, so "TEST-FRS-1 " cannot match a longer
			// identifier that starts the same way.
			foreach (XmlNode id in Frs(method, 0, 0, "WA", value).SelectNodes("/FacilitySiteList/FacilitySiteAllDetails/StateFacilityIdentifier"))
				found += id.InnerText + " ";
			Assert.Contains("TEST-FRS-1 ", found);
			// TEST-FRS-3 must not be returned by any of these searches.
			Assert.DoesNotContain("TEST-FRS-3", found);
		}

		/// <summary>
		/// One facility loaded with every kind of detail; each section of the result is checked
		/// field by field.
		/// </summary>
		[Fact]
		public void FrsFacilityCarriesEveryKindOfDetail()
		{
			TestNode.LoadFacilities();
			XmlNode site = Frs("getFacilityByName", 0, 0, "WA", "Acme").SelectSingleNode("/FacilitySiteList/FacilitySiteAllDetails");
			Assert.Equal("Acme Plating Works", site.SelectSingleNode("FacilitySite/FacilitySiteName").InnerText);
			Assert.Equal("N", site.SelectSingleNode("FacilitySite/FederalFacilityIndicator").InnerText);
			Assert.Equal("Y", site.SelectSingleNode("FacilitySite/TribalLandIndicator").InnerText);
			Assert.Equal("Olympia", site.SelectSingleNode("LocationAddress/LocalityName").InnerText);
			Assert.Equal("Acme Plating", site.SelectSingleNode("AlternativeNameInfo/AlternativeName").InnerText);
			Assert.Equal("S", site.SelectSingleNode("EnvironmentalInterestDetails/FederalStateInterestIndicator").InnerText);
			Assert.Equal("1999-05-01", site.SelectSingleNode("EnvironmentalInterestDetails/EnvironmentalInterestStartDate").InnerText);
			Assert.Equal("Pat Example", site.SelectSingleNode("IndividualDetails/Individual/IndividualFullName").InnerText);
			Assert.Equal("2001-02-03", site.SelectSingleNode("IndividualDetails/Affiliation/AffiliationStartDate").InnerText);
			Assert.Equal("2005-06-07", site.SelectSingleNode("IndividualDetails/Affiliation/AffiliationEndDate").InnerText);
			Assert.Equal("PO Box 7", site.SelectSingleNode("MailingAddress/MailingAddressText").InnerText);
			Assert.Equal("332800", site.SelectSingleNode("NAICSCodeDetails/NAICSCode").InnerText);
			Assert.Equal("PRIMARY", site.SelectSingleNode("NAICSCodeDetails/NAICSPrimaryIndicator").InnerText);
			Assert.Equal("Acme Holdings Inc", site.SelectSingleNode("OrganizationDetails/Organization/OrganizationFormalName").InnerText);
			Assert.Equal("1998-07-01", site.SelectSingleNode("OrganizationDetails/Affiliation/AffiliationStartDate").InnerText);
			Assert.Equal("2006-08-09", site.SelectSingleNode("OrganizationDetails/Affiliation/AffiliationEndDate").InnerText);
			Assert.Equal("3400", site.SelectSingleNode("SICCodeDetails/SICCode").InnerText);
			Assert.Equal("SECONDARY", site.SelectSingleNode("SICCodeDetails/SICPrimaryIndicator").InnerText);
			Assert.Equal("47.037872", site.SelectSingleNode("GeographicCoordinates/LatitudeMeasure").InnerText);
			Assert.Equal("-122.900696", site.SelectSingleNode("GeographicCoordinates/LongitudeMeasure").InnerText);
			XmlNode geo = site.SelectSingleNode("GeographicCoordinates");
			Assert.Equal("GPS - UNSPECIFIED", geo.SelectSingleNode("HorizontalCollectionMethodText").InnerText);
			Assert.Equal("NAD83", geo.SelectSingleNode("HorizontalReferenceDatumName").InnerText);
			Assert.Equal("FACILITY CENTROID", geo.SelectSingleNode("ReferencePointText").InnerText);
			Assert.Equal("2002-06-30", geo.SelectSingleNode("DataCollectionDate").InnerText);
			Assert.Equal("LINE", geo.SelectSingleNode("GeometricTypeName").InnerText);
			Assert.Equal("ALTIMETRY", geo.SelectSingleNode("VerticalCollectionMethodText").InnerText);
			// The vertical measure is written with three decimal places.
			Assert.Equal("12.500", geo.SelectSingleNode("VerticalMeasure").InnerText);
			Assert.Equal("NGVD29", geo.SelectSingleNode("VerticalReferenceDatumName").InnerText);
			Assert.Equal("STACK", geo.SelectSingleNode("SubEntityTypeName").InnerText);
			Assert.Equal("2004-03-15", site.SelectSingleNode("LastReportedDate").InnerText);
		}

		[Fact]
		public void FrsPagesByRowIdAndMaxRows()
		{
			TestNode.LoadFacilities();
			// Row 0 with maxRows 0 returns both Thurston facilities.
			Assert.Equal(2, Frs("getFacilityByCountyName", 0, 0, "WA", "Thurston").SelectNodes("//FacilitySiteAllDetails").Count);
			// Row 1 with maxRows 1 returns a one-facility page holding the second facility.
			XmlNodeList page = Frs("getFacilityByCountyName", 1, 1, "WA", "Thurston").SelectNodes("//FacilitySiteAllDetails/StateFacilityIdentifier");
			Assert.Equal(1, page.Count);
			Assert.Equal("TEST-FRS-2", page[0].InnerText);
			// The paged result carries no GeographicCoordinates element.
			Assert.Null(Frs("getFacilityByCountyName", 1, 1, "WA", "Thurston").SelectSingleNode("//GeographicCoordinates"));
		}

		[Fact]
		public void PendingFrsRequestIsProcessedIntoAZippedResult()
		{
			TestNode.LoadFacilities();
			string method = "getFacilityByZipCode";
			// Registering the method as a service makes the pending request one the processor can
			// handle.
			TestNode.NewService(method, "Query", "FRS");
			NodeTransaction tran = new NodeTransaction();
			string accountID = TestNode.NewAccount(TestNode.Unique("user"), "secret", 10);
			string id = tran.SaveTransaction(accountID, method, new string[] { "WA", "98501" }, string.Empty, "FRS", NodeTransaction.RequestStatus.Pending);
			// A method with no service and no FRS search ends up Failed.
			string unknown = tran.SaveTransaction(accountID, "getFacilityByPlanet", new string[] { "WA", "Mars" }, string.Empty, "FRS", NodeTransaction.RequestStatus.Pending);

			// One call handles every pending transaction, both the one that works and the one that
			// fails.
			tran.ProcessTransaction();

			Assert.Equal("Failed", tran.GetNodeTransactions(string.Empty, unknown)[0].Status);

			NodeTransaction done = tran.GetNodeTransactions(string.Empty, id)[0];
			Assert.Equal("Processed", done.Status);
			NodeBase.NodeDocumentBinary result = tran.GetDocuments(id, true)[0];
			Assert.EndsWith(".xml.zip", result.NodeDocument.name);
			XmlDocument xml = new XmlDocument();
			// The result file starts with a UTF-8 byte order mark, which GetString keeps as the
			// character U+FEFF and LoadXml would reject; TrimStart removes it.
			xml.LoadXml(Encoding.UTF8.GetString(Unzip(result.dataStream)).TrimStart('\uFEFF'));
			Assert.Equal("TEST-FRS-1", xml.SelectSingleNode("/FacilitySiteList/FacilitySiteAllDetails/StateFacilityIdentifier").InnerText);
		}

		[Fact]
		public void SoapRequestsAndDownloadsKeepTheirTextAndGiveNothingOnFailure()
		{
			// Binding to port 0 makes the system pick a free port. The listener is stopped right
			// away, so the HttpListener can take that port.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
			free.Stop();
			HttpListener echo = new HttpListener();
			echo.Prefixes.Add(url);
			echo.Start();
			// The server thread answers exactly one request by echoing its body, then ends.
			Thread server = new Thread(() =>
			{
				HttpListenerContext c = echo.GetContext();
				byte[] body = new BinaryReader(c.Request.InputStream).ReadBytes((int)c.Request.ContentLength64);
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			});
			server.Start();
			NodeService node = new NodeService();
			try
			{
				// Non-ASCII text in the request comes back unchanged.
				Assert.Equal("<Grüße>Zürich</Grüße>", node.SendSoapRequest(url, "Echo", "<Grüße>Zürich</Grüße>"));
			}
			finally
			{
				echo.Stop();
			}
			// With the listener stopped the request fails, and SendSoapRequest returns an empty
			// string instead of throwing.
			Assert.Equal(string.Empty, node.SendSoapRequest(url, "Echo", "<nobody/>"));

			string file = Path.Combine(Path.GetTempPath(), TestNode.Unique("download") + ".txt");
			File.WriteAllText(file, "Café, Straße");
			// A file URI is downloaded as UTF-8 text, and a missing file gives an empty string.
			Assert.Equal("Café, Straße", node.DownLoadData(new Uri(file).AbsoluteUri));
			File.Delete(file);
			Assert.Equal(string.Empty, node.DownLoadData(new Uri(file).AbsoluteUri));
		}

		/// <summary>
		/// Runs the FRS processor with the node's connection string and the temp folder as output
		/// folder. The processor returns the path of the XML file it writes; the file is loaded and
		/// then deleted.
		/// </summary>
		private static XmlDocument Frs(string method, int rowId, int maxRows, string state, string value)
		{
			IDataFlowRequestProcessor frs = new FRS();
			string path = frs.ProcessRequest(new NodeAccount().connectionString, Path.GetTempPath(), method, rowId, maxRows, new string[] { state, value });
			XmlDocument xml = new XmlDocument();
			xml.Load(path);
			File.Delete(path);
			return xml;
		}

		/// <summary>
		/// Reads only the first entry of the archive, which is all the node's zipped documents are
		/// checked for.
		/// </summary>
		private static byte[] Unzip(byte[] zip)
		{
			ZipInputStream zis = new ZipInputStream(new MemoryStream(zip));
			zis.GetNextEntry();
			MemoryStream ms = new MemoryStream();
			zis.CopyTo(ms);
			return ms.ToArray();
		}
	}
}
