using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.Security;
using Microsoft.Web.Services;
using Microsoft.Web.Services.Dime;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Text;
using System.Threading;
using System.Configuration;
using System.Web.Configuration;
using System.Collections;
using Microsoft.ApplicationBlocks.Data;
using ExchangeNetwork;
using Node.Data;

namespace Fenrofen.Web.NodeEngine
{
    /// <summary>
    /// Serves as both the SOAP operation handler and, through the private constructor, a
    /// transaction row read back by the GetNodeTransactions overloads; the m_ fields hold that
    /// row's values, while the handler methods rely on base-class settings such as connectionString
    /// and tempPath.
    /// </summary>
    public class NodeTransaction : NodeBase
    {
        /// <summary>
        /// Statuses are persisted as their names through ToString, and ConvertToRequestStatus maps
        /// the names back, so renaming a member changes what is written to and recognised from the
        /// database; GetRequestStatus relies on the implicit values 0 to 4.
        /// </summary>
        public enum RequestStatus
        {
            Received,
            Pending,
            Processed,
            Completed,
            Failed
        }

        #region class data
        private string m_TransactionID;
        private string m_AccountID;
        private string m_MethodName;
        private string m_Parameters;
        private DateTime m_CreatedOn;
        private DateTime m_ProcessedOn;
        private string m_Status;
        private string m_UserID;
        private int m_DocCount;
        private string m_ReturnUrl;
        private string m_DataFlow;
        #endregion

        #region private
        /// <summary>
        /// Path of the result file produced by the latest ProcessTransaction(string) run on this
        /// instance; the finally block there passes its current value to the deletion thread at
        /// Start, so a later run overwriting it does not change the path an earlier thread
        /// received.
        /// </summary>
        private string m_filePath = string.Empty;
        #endregion

        #region constructors
        public NodeTransaction() {}
        /// <summary>
        /// Used only by the GetNodeTransactions overloads; its parameter order matches reader
        /// columns 0 to 10 there, so a change on either side must be mirrored in all three readers.
        /// </summary>
        private NodeTransaction(string TransactionID, string AccountID, string MethodName,
                        string Parameters, DateTime CreatedOn, DateTime ProcessedOn,
                        string Status, string UserID, int DocCount, string ReturnUrl, string DataFlow)
        {
            m_TransactionID = TransactionID;
            m_AccountID = AccountID;
            m_MethodName = MethodName;
            m_Parameters = Parameters;
            m_CreatedOn = CreatedOn;
            m_ProcessedOn = ProcessedOn;
            m_Status = Status;
            m_UserID = UserID;
            m_DocCount = DocCount;
            m_ReturnUrl = ReturnUrl;
            m_DataFlow = DataFlow;
        }
        #endregion

        #region public properties

        /// <summary>
        /// Builds a label such as "&lt;short date&gt;-Submit : Flow1 (2)" from the creation date in
        /// the current culture's short format, the method name, data flow and document count; a
        /// null method or data flow just leaves that part empty.
        /// </summary>
        public string MenuDisplay
        {
            get
            {
                return m_CreatedOn.ToShortDateString() + "-" +
                    m_MethodName +
                    " : " +
                    m_DataFlow +
                    " (" +
                    DocCount.ToString() +
                    ")";
            }
        }

        public string DataFlow
        {
            get { return m_DataFlow; }
            set { m_DataFlow = value; }
        }

        public string ReturnUrl
        {
            get { return m_ReturnUrl; }
            set { m_ReturnUrl = value; }
        }

        public int DocCount
        {
            get { return m_DocCount; }
            set { m_DocCount = value; }
        }

        public string UserID
        {
            get { return m_UserID; }
            set { m_UserID = value; }
        }

        public string Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }

        public DateTime ProcessedOn
        {
            get { return m_ProcessedOn; }
            set { m_ProcessedOn = value; }
        }

        public DateTime CreatedOn
        {
            get { return m_CreatedOn; }
            set { m_CreatedOn = value; }
        }

        /// <summary>
        /// Holds the parameters in the single-string form produced by ParametersToString;
        /// ProcessTransaction turns it back into an array with StringToParameters before re-running
        /// the method.
        /// </summary>
        public string Parameters
        {
            get { return m_Parameters; }
            set { m_Parameters = value; }
        }

        public string MethodName
        {
            get { return m_MethodName; }
            set { m_MethodName = value; }
        }

        public string TransactionID
        {
            get { return m_TransactionID; }
            set { m_TransactionID = value; }
        }

        public string AccountID
        {
            get { return m_AccountID; }
            set { m_AccountID = value; }
        }

        #endregion

        #region Node SOAP methods
        /// <summary>
        /// Always records a Received "Notify" transaction. When attachments are present, it stores
        /// each document from its DIME attachment; otherwise it only logs the inline notifications.
        /// It returns the transaction id.
        /// </summary>
        public string Notify(string securityToken, string nodeAddress, string dataflow, 
					NodeDocument[] documents, SoapContext reqContext)
        {
            string transactionId = string.Empty;
            string inData = "Recieved Notifications: \r\n";
            string accId = ValidateSecurityToken(securityToken);
            string[] parameters = null;           

            // Attachments are optional, but any that are sent must cover every document, because
            // documents are matched to attachments by index. For example, 3 documents with 0
            // attachments pass as inline notifications, and 3 documents with 2 attachments are
            // rejected. Attachments beyond the document count are ignored.
            if (reqContext.Attachments.Count > 0 && reqContext.Attachments.Count < documents.Length) {
                NodeFault.ThrowSoapException(
                    NodeFault.NodeErrorCode.E_FeatureUnsupported, 
                    "A DIME attachment was expected.");
            }

            // The transaction row is created before any document is stored, so a document failure
            // later in the loop leaves this Received transaction in place with only the documents
            // saved so far linked to it.
            transactionId = SaveTransaction(accId,
                                            "Notify",
                                            parameters,
                                            string.Empty,
                                            dataflow,
                                            NodeTransaction.RequestStatus.Received);

            // Ids are accepted only when exactly 36 characters long; SaveTransaction returns an
            // empty string when the stored procedure fails or yields NULL, and this check turns
            // that into an internal-error fault.
            if (transactionId.Length != 36) {
                NodeFault.ThrowSoapException(
                    NodeFault.NodeErrorCode.E_InternalError,
                    "Process Failed");
            }            			                     
			
            if (reqContext.Attachments.Count > 0)
            {
                // The loop runs over documents.Length rather than the attachment count, so
                // document a takes attachment a; zipAndSave is false, so the attachment bytes are
                // stored as received.
                for (int a=0; a<documents.Length; a++)
                {
                    NodeDocument doc = documents[a];

					//Save the attachment
					string docId = SaveDocument(reqContext.Attachments[a].Stream, 
														doc.name, 
                                                        dataflow, 
														doc.type, 
														reqContext.Attachments[a].TypeFormat.ToString(),
														transactionId,
														false);

                    if (docId.Length != 36) {
                        NodeFault.ThrowSoapException(
                            NodeFault.NodeErrorCode.E_InternalError,
                            "Process Failed");
                    }

                    inData += "Document: " + doc.name +
							"\r\nDataflow: " + dataflow +
							"\r\nType: " + doc.type +
                            "\r\nSize: " + ConvertToKB(reqContext.Attachments[a].Stream.Length, 0).ToString() + " Kb\r\r\n";
                }
            }
		    else
            {
                // Without attachments, nothing is stored as a document; each notification's name,
                // type and inline content go only into the request log text.
                foreach (NodeDocument doc in documents)
                {
                    inData += "Notif: " + doc.name +
							"\r\nDataflow: " + dataflow +
							"\r\nType: " + doc.type +
							"\r\nContent: " + doc.content +
							"\r\r\n";
                }
            }                   

            LogUserRequest(accId,
							"Notify",
							inData);
            // The returned id is what the sender later passes to GetStatus, which only answers the
            // same account.
            return transactionId;
        }

        /// <summary>
        /// Runs the request text directly as a SQL batch through ExecuteSql and returns the
        /// resulting DataSet as XML; the parameters array is only written to the log and is not
        /// bound to the query.
        /// </summary>
        public string Execute(string securityToken, string request, string[] parameters)
		{
            // enableExecuteMethod is a base-class switch; when it is off, the call is refused
            // before the security token is checked.
            if (!enableExecuteMethod) {
                NodeFault.ThrowSoapException(
                    NodeFault.NodeErrorCode.E_ServiceUnavailable,
                    "Service Unavailable");
            }

            string accId = ValidateSecurityToken(securityToken);

            LogUserRequest(accId, 
							"Execute",
							"Executed: [" + request + "]\r\nParams: " + ParametersToString(parameters));

			// ExecuteSql returns null whenever the batch threw, so any SQL error reaches the
			// client only as an Invalid Parameter fault, with the real message passed to
			// CaptureEvent.
			DataSet ds = ExecuteSql(request);
			if(ds == null) {
                NodeFault.ThrowSoapException(
                    NodeFault.NodeErrorCode.E_InvalidParameter,
                    "Invalid Parameter");
			} else {
				return ds.GetXml();
			}			
			return null;
		}

        /// <summary>
        /// Records the request as a Pending transaction holding the method name, parameters and
        /// ReturnUrl, and returns its id at once. The work itself is done by ProcessTransaction,
        /// either straight away on a background thread or later by the parameterless sweep over
        /// Pending rows.
        /// </summary>
        public string Solicit(string securityToken, 
							string returnURL, 
                            string request, 
                            string[] parameters)
        {
            string accId = ValidateSecurityToken(securityToken);
            LogUserRequest(accId, 
							"Solicit",
							"Recieved Solicit Request:" + request + "\r\nParams:" + ParametersToString(parameters));

            //check to see if user can request this method
			if (!IsUserMethodAllowed(accId, request)) {
                NodeFault.ThrowSoapException(
                    NodeFault.NodeErrorCode.E_AccessDenied,
                    "User not authorized for this method.");
            }

			// NodeStatus is consulted only for its ProcessRequestsImmediately flag.
			NodeStatus nodeStatus = new NodeStatus();            
            // The data flow is saved empty here; ExecuteMethod resolves the data flow from the
            // method name when the transaction is processed.
            TransactionID = SaveTransaction(accId, 
													request, 
													parameters, 
													returnURL,
													string.Empty, 
													NodeTransaction.RequestStatus.Pending);

			if(this.TransactionID.Length != 36) {
				NodeFault.ThrowSoapException(
					NodeFault.NodeErrorCode.E_InternalError, 
                    "Process Failed: Transaction could not be saved.");
			}

            // When the flag is false, the transaction stays Pending until ProcessTransaction()
            // picks it up. When it is true, processing runs on a low-priority background thread,
            // so the caller still receives only the id, not the result.
            if (nodeStatus.ProcessRequestsImmediately) {
				ProcessTransaction(TransactionID, true);
			}
			
            return TransactionID;
        }

        /// <summary>
        /// Answers synchronously through the same processor lookup as Solicit, but asks
        /// ExecuteMethod for the result file's text, which is returned directly; no transaction row
        /// is created.
        /// </summary>
        public object Query(string securityToken, 
							string request, 
							string rowId,
							string maxRows,
                            string[] parameters)
        {
            string accId = ValidateSecurityToken(securityToken);
            LogUserRequest(accId, 
							"Query",
							"Request:" + request + "\r\nParams: " + ParametersToString(parameters));
            
            //check to see if user can request this file
			if (!IsUserMethodAllowed(accId, request)) {
                NodeFault.ThrowSoapException(
                    NodeFault.NodeErrorCode.E_AccessDenied,
                    "User not authorized for this method.");
            }

            // Unparseable or missing paging values fall back to 0. For example, rowId "abc"
            // becomes 0, and a maxRows of 0 is later replaced by maxRowsReturn in ExecuteMethod,
            // as is any value above that limit.
            int iRowId = 0;
			int iMaxRows = 0;
			try {
				iRowId = int.Parse(rowId);
			} catch {
				iRowId = 0;
            }
			try {
				iMaxRows = int.Parse(maxRows);
			} catch {
				iMaxRows = 0;
			}

			string result = ExecuteMethod(request, iRowId, iMaxRows, parameters, true);
			// An empty result covers every failure inside ExecuteMethod: unknown data flow,
			// missing configuration, processor error or no file written. All of them are reported
			// to the client as Invalid Parameter.
			if(result == null || result == string.Empty) {
                NodeFault.ThrowSoapException(
                    NodeFault.NodeErrorCode.E_InvalidParameter,
                    "Invalid Parameter");
			} else {
                return result;
            }
            return string.Empty;
        }

        public string GetStatus(string securityToken, string transactionId)
        {
            // Starts as the Failed name and is replaced only by a stored status that passes the
            // checks below.
            string status = NodeTransaction.RequestStatus.Failed.ToString();

            //Validate session
            string accId = ValidateSecurityToken(securityToken);
            LogUserRequest(accId, 
							"GetStatus", 
							"Checked Transaction Status [ID: " + transactionId + "]");

            //Get the requested transaction based on the criteria
            NodeTransactionCollection ntc = GetNodeTransactions(string.Empty, transactionId);
            NodeTransaction nt = null;

            // A transaction is visible only to the account that created it: the lookup must return
            // exactly one row whose AccountID equals the caller's account id, so another account's
            // id gets the same answer as an unknown one.
            if (ntc == null || ntc.Count != 1 || ntc[0].AccountID != accId)
            {
                NodeFault.ThrowSoapException(
                    NodeFault.NodeErrorCode.E_TransactionId,
                    "Invalid TransactionId");
            } else
                nt = ntc[0];

            if (nt != null)
                status = nt.Status;

            // Returns the status text exactly as stored in the database; it is not parsed through
            // RequestStatus.
            return status;
        }

        /// <summary>
        /// Returns a transaction's documents with their bytes moved into DIME attachments. The
        /// documents array carries only names and types, and a table mapping names to document ids
        /// is added to the response context under "hrefs".
        /// </summary>
        public void Download(string securityToken,
                            string transactionId,
                            string dataflow,
                            ref NodeDocument[] documents,
                            SoapContext respContext)
		{
            string accId = ValidateSecurityToken(securityToken);
			
			//Should we lookup by trans Id or by Dataflow/User?
			NodeTransactionCollection tran;
			// A 36-character value is treated as a transaction id; anything else, including an
			// empty id, selects the caller's most recent transaction for the given data flow.
			if(transactionId.Length == 36) {
				tran = GetNodeTransactions(string.Empty, transactionId);
			} else {
                tran = GetNodeTransactions(accId, dataflow, true);
			}
			// Only the first row is checked and used; as in GetStatus, the row's account must
			// match the caller's.
			if(tran == null || tran.Count == 0 || tran[0].AccountID != accId) {
                NodeFault.ThrowSoapException(
                    NodeFault.NodeErrorCode.E_TransactionId,
                    "Invalid TransactionId");
			}

			NodeTransaction tr = tran[0];
			// withData must be true here, because the loop reads both content.Length and
			// dataStream.
			NodeDocumentBinary[] binDocs = GetDocuments(tr.TransactionID, true);
			ArrayList docs = new ArrayList();
			Hashtable docHrefs = new Hashtable();

			string outData = string.Empty;
            foreach (NodeDocumentBinary d in binDocs)
			{			
				//build an ArrayList of NodeDocuments (without content)
				//attach the content as a DimeAttachment
				outData += "Document: " + d.NodeDocument.name +
						"\r\nDataflow: " + d.dataFlow +
						"\r\nType: " + d.NodeDocument.type +
						"\r\nSize: " + d.NodeDocument.content.Length.ToString() +
						"\r\r\n";
				// Content is cleared only after its length has been added to the log text;
				// clearing it first would make content.Length fail. With content cleared, the
				// bytes travel only in the attachment built below.
				d.NodeDocument.content = null;

				DimeAttachment att = new DimeAttachment();
				att.TypeFormat = TypeFormatEnum.MediaType;			
				att.Type = "application/octet-stream";
				// The attachment id is the document id, which is also the value recorded against
				// the document's name in docHrefs.
				att.Id = d.documentID;
				att.Stream = new MemoryStream(d.dataStream);
				respContext.Attachments.Add(att);
				docs.Add(d.NodeDocument);
				// Hashtable.Add throws on a repeated key, so two documents with the same name in
				// one transaction make Download fail at this point.
				docHrefs.Add(d.NodeDocument.name, d.documentID);
			}
			
			LogUserRequest(accId,
							"Download",
							outData);

			documents = (NodeDocument[])docs.ToArray(typeof(NodeDocument));
			respContext.Add("hrefs", docHrefs);
        }

        /// <summary>
        /// Stores each pushed document from its DIME attachment under a newly created Received
        /// "Submit" transaction and returns the new transaction id.
        /// </summary>
        public string Submit(string securityToken, 
                                string transactionId, 
                                string dataflow,
                                NodeDocument[] documents, 
                                SoapContext reqContext)
        {
            string newTransactionId = string.Empty;
            string inData = string.Empty;

            string accId = ValidateSecurityToken(securityToken);            
            
            // Unlike Notify, attachments are mandatory here: there must be at least one, and no
            // fewer than the documents. For example, 2 documents with 2 or more attachments pass,
            // but with 0 or 1 they are rejected.
            if (reqContext.Attachments.Count == 0 || reqContext.Attachments.Count < documents.Length) {
                NodeFault.ThrowSoapException(
                    NodeFault.NodeErrorCode.E_FeatureUnsupported, 
                    "A DIME attachment was expected.");
            }
            
			//Save this new Transaction with a received status
            string[] parameters = null;
            newTransactionId = SaveTransaction(accId, 
										"Submit", 
										parameters, 
										string.Empty,
										dataflow, 
										NodeTransaction.RequestStatus.Received);
			
            if (newTransactionId.Length != 36) {
                NodeFault.ThrowSoapException(
                    NodeFault.NodeErrorCode.E_TransactionId,
                    "Process Failed");
            }

	        // Document a is paired with attachment a, and SaveDocument links each stored document
	        // to the new transaction.
	        for (int a=0; a<documents.Length; a++)
			{
				NodeDocument doc = documents[a];

				//Save the attachment
				string docId = SaveDocument(reqContext.Attachments[a].Stream, 
									doc.name, 
                                    dataflow, 
									doc.type, 
									reqContext.Attachments[a].TypeFormat.ToString(),
									newTransactionId, false);

                if (docId.Length != 36) {
                    NodeFault.ThrowSoapException(
                        NodeFault.NodeErrorCode.E_InternalError,
                        "Process Failed");
                }
				inData += "Document: " + doc.name +
						"\r\nDataflow: " + dataflow +
						"\r\nType: " + doc.type +
						"\r\nSize: " + ConvertToKB(reqContext.Attachments[a].Stream.Length,0).ToString() + " Kb";
			}

			LogUserRequest(accId, 
							"Submit", 
							inData);

			return newTransactionId;
        }
		#endregion

		#region Node Database methods
		/// <summary>
		/// Writes the processing outcome of a transaction through NODE_SetTransactionUpdate; it
		/// returns false, after CaptureEvent, only when a SqlException occurs.
		/// </summary>
		public bool UpdateTransaction(string transactionID, string parameters, DateTime processedOn, RequestStatus status, 
									bool sent, DateTime sentOn)
		{
			try
			{
				SqlParameter[] parms = new SqlParameter [6];
				parms[0] = new SqlParameter("@TransactionID", SqlDbType.VarChar, 36);
				parms[0].Value = transactionID;			
				// An empty parameters string is sent as NULL.
				if(parameters == string.Empty)
					parms[1] = new SqlParameter("@Parameters", DBNull.Value);
				else
				{
					parms[1] = new SqlParameter("@Parameters", SqlDbType.VarChar, 4000);
					parms[1].Value = parameters;
				}

				// Dates before 2002 are sent as NULL. This means DateTime.MinValue (year 1), which
				// SaveFile passes for sentOn, clears the column; SQL Server's datetime type cannot
				// hold year 1.
				if(processedOn.Year < 2002)
					parms[2] = new SqlParameter("@ProcessedOn", DBNull.Value);
				else
				{
					parms[2] = new SqlParameter("@ProcessedOn", SqlDbType.DateTime);
					parms[2].Value = processedOn;
				}

				parms[3] = new SqlParameter("@Status", SqlDbType.VarChar, 50);
				parms[3].Value = status.ToString();

                parms[4] = new SqlParameter("@Sent", SqlDbType.Bit);
                parms[4].Value = sent;

				if (sentOn.Year < 2002)
					parms[5] = new SqlParameter("@SentOn", DBNull.Value);
				else
				{
					parms[5] = new SqlParameter("@SentOn", SqlDbType.DateTime);
					parms[5].Value = sentOn;
				}
				SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_SetTransactionUpdate", parms);
				return true;
			}
			catch (SqlException ex)
			{
				base.CaptureEvent(ex.Message);
			}
			return false;
		}

		public string SaveTransaction(string accountID, string methodName, string[] parameters, string returnUrl, 
													string dataFlow, RequestStatus status)
		{
			string result = string.Empty;
			
			try
			{
				// The array is flattened into one string by ParametersToString and sent as a
				// single VarChar(4000) value.
				string parms = ParametersToString(parameters);

				SqlParameter[] parameter = new SqlParameter [7];
				parameter[0] = new SqlParameter("@TransactionID", SqlDbType.VarChar, 36);
				parameter[0].Direction = ParameterDirection.Output;
				parameter[1] = new SqlParameter("@AccountID", SqlDbType.VarChar, 36);
				parameter[1].Value = accountID;

				if(methodName == string.Empty)
					parameter[2] = new SqlParameter("@MethodName", DBNull.Value);
				else
				{
					parameter[2] = new SqlParameter("@MethodName", SqlDbType.VarChar, 255);
					parameter[2].Value = methodName;
				}

				if(parms == string.Empty)
					parameter[3] = new SqlParameter("@Parameters", DBNull.Value);
				else
				{
					parameter[3] = new SqlParameter("@Parameters", SqlDbType.VarChar, 4000);
					parameter[3].Value = parms;
				}

				if(returnUrl == string.Empty)
					parameter[4] = new SqlParameter("@ReturnUrl", DBNull.Value);
				else
				{
					parameter[4] = new SqlParameter("@ReturnUrl", SqlDbType.VarChar, 500);
					parameter[4].Value = returnUrl;
				}

				parameter[5] = new SqlParameter("@Status", SqlDbType.VarChar, 50);
				parameter[5].Value = status.ToString();

				if(dataFlow == string.Empty)
					parameter[6] = new SqlParameter("@DataFlow", DBNull.Value);
				else
				{
					parameter[6] = new SqlParameter("@DataFlow", SqlDbType.VarChar, 255);
					parameter[6].Value = dataFlow;
				}
				SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_SetTransaction", parameter);
			
				// The output value is readable only after ExecuteNonQuery has run.
				if ( parameter[0].Value != DBNull.Value )
					result = (string)parameter[0].Value;
			}
			catch (SqlException ex)
			{
				base.CaptureEvent(ex.Message);
			}

			return result;
		}

		#region lazy processing functions (not for webservice consumption)
		/// <summary>
		/// Runs one stored transaction end to end. It re-executes the transaction's method with
		/// ReturnXML false, so ExecuteMethod returns a file path, then hands that file to SaveFile
		/// to store and set the status, and finally schedules the file's deletion.
		/// </summary>
		public void ProcessTransaction(string transactionID)
		{
			try 
			{
				NodeTransaction tran = GetNodeTransactions(string.Empty, transactionID)[0];
				if(tran != null)
				{
					// The paging values 0 and 0 reach the processor unchanged, because
					// ExecuteMethod clamps maxRows only when XML is requested.
					m_filePath = ExecuteMethod(tran.MethodName, 0, 0, tran.StringToParameters(tran.Parameters), false);
					SaveFile(m_filePath, ref tran);
				}
			}
			catch (Exception ex)
			{
				// Any exception, including one from looking up the transaction, is only recorded
				// here; the status is then left as SaveFile last set it, or unchanged if SaveFile
				// never ran.
				CaptureEvent(ex.Message);
			}
			finally
			{
				// Deletion runs on a lowest-priority background thread started from the finally
				// block, so the file is removed whether or not saving succeeded.
				Thread finalize = new Thread(new ParameterizedThreadStart(DeleteFileDelegate));                
                finalize.IsBackground = true;
                finalize.Priority = ThreadPriority.Lowest;
                finalize.Start(m_filePath);

			}
		}

		/// <summary>
		/// Sweeps every Pending transaction and processes each one synchronously in turn; the inner
		/// catch keeps one failure from stopping the rest, and each call still starts its own
		/// deletion thread.
		/// </summary>
		public void ProcessTransaction()
		{
			try
			{
				NodeTransactionCollection ntc = GetNodeTransactions(RequestStatus.Pending.ToString(), string.Empty);
				foreach (NodeTransaction nt in ntc)
				{
					try 
					{
						ProcessTransaction(nt.TransactionID);
					}
					catch{}
				}                               				
			}
			catch(Exception ex)
			{
				CaptureEvent(ex.Message);
			}
		}

        /// <summary>
        /// With asynch true, the method returns right after starting a background thread, which
        /// does not keep the process alive at shutdown; with false, processing runs on the calling
        /// thread.
        /// </summary>
        public void ProcessTransaction(string transactionID, bool asynch)
        {
            if (asynch)
            {
                Thread t = new Thread(
                    new ParameterizedThreadStart(StartAsynchTransaction));
                t.IsBackground = true;
                t.Priority = ThreadPriority.Lowest;
                t.Start(transactionID);
            }
            else
                ProcessTransaction(transactionID);
        }

        /// <summary>
        /// Thread entry point; ParameterizedThreadStart delivers the id as an object, so it is cast
        /// back to a string.
        /// </summary>
        private void StartAsynchTransaction(object transactionID)
		{
			ProcessTransaction((string)transactionID);
		}
        #endregion

		/// <summary>
		/// Resolves the method's data flow and instantiates the processor type configured for it,
		/// then lets that processor run with connectionString and tempPath. It returns the
		/// processor's file path, or, with ReturnXML, that file's text after deleting the file.
		/// </summary>
		public string ExecuteMethod(string methodName, int rowId, int maxRows, string[] parameters, bool ReturnXML)
		{
			string path = string.Empty;
			try 
			{
				// The limit applies only to XML requests. With maxRowsReturn 1000, a maxRows of 0
				// or 5000 becomes 1000; with ReturnXML false, any value, including 0, passes
				// through.
				if(maxRows < 1 || maxRows > maxRowsReturn) {
					if(ReturnXML) {
						maxRows = maxRowsReturn;
					}
				}	
				
				NodeService ns = new NodeService();
				ns.GetNodeServiceData(string.Empty, methodName);
				// The app setting key is the data flow name, trimmed and upper-cased. Its value
				// holds the assembly name and then the type name, separated by paramSplitter, as
				// CreateInstanceAndUnwrap expects. A missing setting makes Split throw, and the
				// catch below records that.
				string dataFlowKey = ns.DataFlow.ToUpper().Trim();			
				string[] data = ConfigurationSettings.AppSettings[dataFlowKey].Split(paramSplitter);
				IDataFlowRequestProcessor p = (IDataFlowRequestProcessor)AppDomain.CurrentDomain.CreateInstanceAndUnwrap(data[0].Trim(), data[1].Trim());
				if(p != null)
				{
					path = p.ProcessRequest(connectionString,tempPath,methodName,rowId,maxRows,parameters);
				} 
				else
				{
					NodeFault.ThrowSoapException(
						NodeFault.NodeErrorCode.E_UnknownMethod,
						"Unknown Method");
				}
			}
			catch (Exception ex)
			{
				// Every failure in the lookup or the processing lands here and leaves path empty.
				CaptureEvent(ex);
			}

			if(ReturnXML)
			{
				if(File.Exists(path))
				{
					// The file is read as UTF-8 and deleted before returning, so the result text
					// can be fetched only once.
					StreamReader sr = new StreamReader(path, new UTF8Encoding(true));
					string result = sr.ReadToEnd();
					sr.Close();
					File.Delete(path);						
					return result;
				}
				return string.Empty;
			}
			return path;
		}

		/// <summary>
		/// Any exception, not only a SqlException, is recorded and turned into a null result.
		/// </summary>
		public DataSet ExecuteSql(string sql)
		{
			DataSet ds = null;
			try
			{
				ds = SqlHelper.ExecuteDataset(connectionString, CommandType.Text, sql);
			}
			catch(Exception ex)
			{
				CaptureEvent(ex);
			}
			return ds;
		}
        #endregion

		#region Node NAS Requestor Helper Routines
		/// <summary>
		/// Authenticates this node's configured account (cdxAccount, cdxCredentials) by password
		/// against the service at nasUrl; a SoapException yields an empty string, which
		/// SubmitTransactionResults turns into an exception.
		/// </summary>
		public string GetNASToken()
        {
            try {
                cdxSecurity.cdxSecurity nas = new cdxSecurity.cdxSecurity(nasUrl);

                //Authenticate with NAS to generate a valid security token
                return nas.Authenticate(cdxAccount, cdxCredentials, cdxSecurity.AuthMethod.password);
            } catch (SoapException ex) {
                CaptureEvent(ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Pushes a processed transaction's first stored document to the node at its ReturnUrl,
        /// calling that node's Submit with the same transaction id. Success and failure are both
        /// logged under the transaction's UserID.
        /// </summary>
        public void SubmitTransactionResults(string transactionId)
        {
            //Submit the transaction results to the specified ReturnUrl
            string outData = string.Empty;
            string userID = string.Empty;
            string url = string.Empty;

            try 
			{
				NodeTransactionCollection ntc = GetNodeTransactions(string.Empty, transactionId);
				NodeTransaction nt = ntc[0];
				userID = nt.UserID;
				url = nt.ReturnUrl;

				NodeRequestor nr = new NodeRequestor(nt.ReturnUrl);
                // The ping runs before a token is requested, so if it throws, the failure is
                // logged and the authentication service is not contacted.
                nr.NodePing("hello");

                //For now, this should always be one document
                NodeDocumentBinary binDoc = GetDocuments(transactionId, true)[0];

                string securityToken = GetNASToken();

                if (securityToken == string.Empty)
                    throw new Exception("No security token from " + nasUrl);

                // The stored document is copied field by field into the separate
                // ExchangeNetwork.NodeDocument type that the requester's Submit takes.
                ExchangeNetwork.NodeDocument doc = new ExchangeNetwork.NodeDocument();
                doc.name = binDoc.NodeDocument.name;
                doc.type = binDoc.NodeDocument.type;
                doc.content = binDoc.NodeDocument.content;

                ExchangeNetwork.NodeDocument[] docs = new ExchangeNetwork.NodeDocument[1];
                docs[0] = doc;

                nr.Submit(securityToken, transactionId, nt.DataFlow, docs);

                outData += "Executed Submit method on " + nt.ReturnUrl +
                    "\r\nDocument: " + binDoc.NodeDocument.name +
                    "\r\nDataflow: " + binDoc.dataFlow +
                    "\r\nType: " + binDoc.NodeDocument.type +
                    "\r\nSize: " + binDoc.NodeDocument.content.Length.ToString() +
                    "\r\r\n";
            } 
            catch (SoapException ex)
            {
                CaptureEvent(ex.Message);
                outData += "Failed on Submit method at " + url + "\r\n" + ex.Message;
            }
			catch(Exception ex)
			{
				CaptureEvent(ex.Message);
				outData += "Failed on Submit method at " + url + "\r\n" + ex.Message;
			}

			// userID stays empty if the transaction lookup itself failed.
			LogUserRequest(userID, 
							"Submit", 
							outData);
		}		
		#endregion

		#region Node File Helper Routines		
        /// <summary>
        /// Turns the processor's output file into the transaction's result. A non-empty file is
        /// stored zipped and linked, and the status becomes Processed, or Failed if storing failed.
        /// A missing file sets Failed. An existing but empty file changes nothing, so the status
        /// stays as it was.
        /// </summary>
        private void SaveFile(string path, ref NodeTransaction tran)
		{			
            if (File.Exists(path))
			{
                //Get the file's contents
                using (FileStream fs = GetFileStream(path))
                {
                    if (fs.Length > 0)
                    {
                        //Get file meta data
                        string fileType = Path.GetExtension(path);
                        // The file's extension drives both document metadata values, through
                        // GetFileType and GetFileContent.
                        string fileName = Path.GetFileName(path);
                        string docType = GetFileType(fileType);
                        string content = GetFileContent(fileType);

                        // With zipAndSave true, SaveDocument writes a .zip copy into tempPath and
                        // stores the compressed bytes.
                        string docId = SaveDocument(fs, fileName, tran.DataFlow, content, docType, tran.TransactionID, true);

                        //Update Transaction results
                        if (docId.Length == 36)
                        {
                            UpdateTransaction(tran.TransactionID, tran.Parameters, DateTime.Now, RequestStatus.Processed, false, DateTime.MinValue);
							// Results are forwarded only when the transaction carries a non-empty
							// ReturnUrl, and only after the Processed status has been written.
							if(tran.ReturnUrl.Length > 0) {
								SubmitTransactionResults(tran.TransactionID);
							}
                        }
                        else
                        {
                            UpdateTransaction(tran.TransactionID, tran.Parameters, DateTime.Now, RequestStatus.Failed, false, DateTime.MinValue);
                        }
                    }
                }
            }
            else
            {
                //No result: the request failed
                UpdateTransaction(tran.TransactionID, tran.Parameters, DateTime.Now, RequestStatus.Failed, false, DateTime.MinValue);
            }
        }

		/// <summary>
		/// File.Delete does nothing for a missing file, so removing the path with .zip appended
		/// causes no error when no such file exists. An empty path, as left when ExecuteMethod
		/// failed, throws ArgumentException, which is recorded.
		/// </summary>
		private void DeleteFileDelegate(object filePath)
		{
			try 
			{
				GC.Collect();
				File.Delete((string)filePath);
				File.Delete((string)filePath + ".zip");								
			} 
			catch (Exception ex)
			{
				this.CaptureEvent(ex);
			}
		}
		#endregion

        #region NodeDocument database methods

		/// <summary>
		/// Reads one document row: column 0 is the id, 1 the bytes (filling both dataStream and
		/// NodeDocument.content), 2 the name, 3 the data flow, 4 NodeDocument.type, 5 contentType
		/// and 6 the creation date. On a SqlException, the empty object created at the start is
		/// returned.
		/// </summary>
		public NodeDocumentBinary GetDocuments(string documentID)
		{
			NodeDocumentBinary doc = new NodeDocumentBinary();
			try
			{
				SqlParameter[] parms = new SqlParameter[1];
				parms[0] = new SqlParameter("@DocumentID", SqlDbType.VarChar, 36);
				parms[0].Value = documentID;

				using (SqlDataReader reader = SqlHelper.ExecuteReader(connectionString, CommandType.StoredProcedure, "NODE_GetDocument", parms))
				{
					reader.Read();
					doc.documentID = reader.GetString(0);
					doc.dataStream = (byte[]) reader.GetValue(1);
					doc.NodeDocument.name = reader.GetString(2);
					doc.NodeDocument.content = (byte[]) reader.GetValue(1);
					doc.dataFlow = reader.GetString(3);
					doc.NodeDocument.type = reader.GetString(4);
					doc.contentType = reader.GetString(5);
					doc.createdOn = reader.GetDateTime(6);
				}
			}
			catch (SqlException ex) 
			{
				CaptureEvent(ex.Message);
			}
			return doc;
		}

        /// <summary>
        /// Lists every document without its bytes, by sending a NULL transaction filter.
        /// </summary>
        public NodeDocumentBinary[] GetDocuments()
        {
            return GetDocuments(string.Empty, false);
        }

		/// <summary>
		/// With withData false, column 1 is skipped, so dataStream and content stay unset. An empty
		/// transactionID is sent as NULL. A SqlException during reading keeps the rows already
		/// read.
		/// </summary>
		public NodeDocumentBinary[] GetDocuments(string transactionID, bool withData)
		{
			ArrayList result = new ArrayList();
			try
			{
				SqlParameter[] parms = new SqlParameter[2];
				if(transactionID == string.Empty)
					parms[0] = new SqlParameter("@TransactionID", DBNull.Value);
				else
				{
					parms[0] = new SqlParameter("@TransactionID", SqlDbType.VarChar, 36);
					parms[0].Value = transactionID;
				}
				parms[1] = new SqlParameter("@withData", SqlDbType.Bit);
				parms[1].Value = withData;

				using (SqlDataReader reader = SqlHelper.ExecuteReader(connectionString, CommandType.StoredProcedure, "NODE_GetDocuments", parms))
				{
					while(reader.Read()) 
					{
						NodeDocumentBinary doc = new NodeDocumentBinary();
						doc.documentID = reader.GetString(0);
						if(withData)
							doc.dataStream = (byte[]) reader.GetValue(1);
						doc.NodeDocument.name = reader.GetString(2);
						if(withData)
							doc.NodeDocument.content = (byte[]) reader.GetValue(1);
						doc.dataFlow = reader.GetString(3);
						doc.NodeDocument.type = reader.GetString(4);
						doc.contentType = reader.GetString(5);
						doc.createdOn = reader.GetDateTime(6);
						result.Add(doc);
					}
				}
			}
			catch (SqlException ex) 
			{
				CaptureEvent(ex.Message);
			}
			return (NodeDocumentBinary[]) result.ToArray(typeof(NodeDocumentBinary));
		}

        /// <summary>
        /// Stores a stream as a document through NODE_SetDocument and returns the new document id.
        /// It returns an empty string for an empty stream, a SqlException or a NULL output, and
        /// links the document to transactionID when both ids are 36 characters.
        /// </summary>
        public string SaveDocument(Stream fileStream, string fileName, string dataFlow, string dataFormatType, string fileContent, string transactionID, bool zipAndSave)
        {
            string result = string.Empty;

            if (fileStream.Length == 0)
                return result;
            try
            {
                byte[] buffer = null;
				string fn = fileName;
				string ft = dataFormatType;
				string ct = fileContent;
				// The whole stream is read into one array sized by its Length, cast to int.
				int fl = (int)fileStream.Length;

				byte[] data = new byte[fl];
				fileStream.Read(data, 0, fl);
				if(zipAndSave)
				{
					// The compressed copy takes the original name with .zip appended and is
					// written to tempPath as a single entry under the original name, at deflate
					// level 5 on the 0 to 9 scale.
					fn = fileName + ".zip";
					ZipOutputStream zos = new ZipOutputStream(File.Create(tempPath + fn));
					zos.SetLevel(5);

					ZipEntry entry = new ZipEntry(fileName);
					zos.PutNextEntry(entry);
					zos.Write(data, 0, data.Length);
					zos.Finish();
					zos.Close();

					if(File.Exists(tempPath + fn))
					{
						FileStream zfs = GetFileStream(tempPath + fn);
						int zfl = (int)zfs.Length;
						buffer = new byte[zfl];
						zfs.Read(buffer, 0, buffer.Length);
						zfs.Close();
						// After zipping, both metadata values are replaced by those looked up for
						// the .zip extension, so the stored metadata describes the compressed
						// bytes.
						ft = GetFileContent(".zip");
						ct = GetFileType(".zip");
					}
					else
					{
						// If the zip file is not found, the uncompressed bytes are stored instead.
						buffer = data;
					}
				}
				else
				{ 
					buffer = data;				
				}

				SqlParameter[] parameter = new SqlParameter[7];
                parameter[0] = new SqlParameter("@DocumentID", SqlDbType.VarChar, 36);
                parameter[0].Direction = ParameterDirection.Output;
                // The Image parameter is sized to the exact byte count, which is also sent as
                // @DataSize.
                parameter[1] = new SqlParameter("@Document", SqlDbType.Image, buffer.Length);
				parameter[1].Value = buffer;
                parameter[2] = new SqlParameter("@Name", SqlDbType.VarChar, 255);
				parameter[2].Value = fn;
                parameter[3] = new SqlParameter("@DataFlow", SqlDbType.VarChar, 255);
                parameter[3].Value = dataFlow;
				parameter[4] = new SqlParameter("@DataFormatType", SqlDbType.VarChar, 255);
				parameter[4].Value = ft;
				parameter[5] = new SqlParameter("@Content", SqlDbType.VarChar, 255);
				parameter[5].Value = ct;
				parameter[6] = new SqlParameter("@DataSize", SqlDbType.Int);
				parameter[6].Value = buffer.Length;
				SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_SetDocument", parameter);

				if(parameter[0].Value != DBNull.Value)
				{
					result = (string)parameter[0].Value;
					// A transaction id that is not 36 characters skips linking and leaves the
					// document unattached to any transaction.
					if(transactionID.Length == 36 && result.Length == 36)
					{
						//link to the transaction
						SaveTransactionDocument(result, transactionID);
					}
				}
            }
            catch (SqlException ex)
            {
                CaptureEvent(ex.Message);
            }

            return result;
        }

		/// <summary>
		/// Returns true once NODE_DropTransaction runs without a SqlException; the result does not
		/// say whether a row existed.
		/// </summary>
		public bool DeleteTransaction(string transactionID)
		{
			try
			{
				SqlParameter[] parms = new SqlParameter[1];
				parms[0] = new SqlParameter("@TransactionID", SqlDbType.VarChar, 36);
				parms[0].Value = transactionID;

				SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_DropTransaction", parms);
				return true;
			}
			catch (SqlException ex) 
			{
				CaptureEvent(ex.Message);
			}
			return false;
		}

		public bool DeleteDocument(string documentID)
		{
			try
			{
				SqlParameter[] parms = new SqlParameter[1];
				parms[0] = new SqlParameter("@DocumentID", SqlDbType.VarChar, 36);
				parms[0].Value = documentID;

				SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_DropDocument", parms);
				return true;
			}
			catch (SqlException ex) 
			{
				CaptureEvent(ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Both ids must be 36 characters; otherwise false is returned without touching the
		/// database.
		/// </summary>
		public bool DeleteTransactionDocument(string documentID, string transactionID)
		{
			if(documentID.Length != 36 || transactionID.Length != 36)
				return false;

			try
			{
				SqlParameter[] parms = new SqlParameter[2];
				parms[0] = new SqlParameter("@TransactionID", SqlDbType.VarChar, 36);
				parms[0].Value = transactionID;
				parms[1] = new SqlParameter("@DocumentID", SqlDbType.VarChar, 36);
				parms[1].Value = documentID;

				SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_DropTransactionDocument", parms);
				return true;
			}
			catch (SqlException ex) 
			{
				CaptureEvent(ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Called by SaveDocument to link a newly stored document to its transaction; both ids must
		/// be 36 characters, or false is returned without a database call.
		/// </summary>
		public bool SaveTransactionDocument(string documentID, string transactionID)
		{
			if(documentID.Length != 36 || transactionID.Length != 36)
				return false;

			try
			{
				SqlParameter[] parms = new SqlParameter[2];
				parms[0] = new SqlParameter("@TransactionID", SqlDbType.VarChar, 36);
				parms[0].Value = transactionID;
				parms[1] = new SqlParameter("@DocumentID", SqlDbType.VarChar, 36);
				parms[1].Value = documentID;

				SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_SetTransactionDocument", parms);
				return true;
			}
			catch (SqlException ex) 
			{
				CaptureEvent(ex.Message);
			}
			return false;
		}
    #endregion

    #region Request Status Helper Routines
        /// <summary>
        /// Maps the numeric enum value back to a status; anything outside 0 to 4, such as 7 or -1,
        /// becomes Failed.
        /// </summary>
        public RequestStatus GetRequestStatus(int val)
        {
            switch (val)
            {
                case (int)RequestStatus.Received: return RequestStatus.Received;
                case (int)RequestStatus.Pending: return RequestStatus.Pending;
                case (int)RequestStatus.Processed: return RequestStatus.Processed;
                case (int)RequestStatus.Completed: return RequestStatus.Completed;
                default: return RequestStatus.Failed;
            }
        }

        /// <summary>
        /// Lists the statuses as value-name pairs in the order Received, Processed, Pending,
        /// Failed, Completed, which differs from the enum's declaration order.
        /// </summary>
        public NodeListItemCollection GetRequestStatuses()
        {
            NodeListItemCollection results = new NodeListItemCollection();
            results.Add(new NodeListItem((int)RequestStatus.Received, RequestStatus.Received.ToString()));
            results.Add(new NodeListItem((int)RequestStatus.Processed, RequestStatus.Processed.ToString()));
            results.Add(new NodeListItem((int)RequestStatus.Pending, RequestStatus.Pending.ToString()));
            results.Add(new NodeListItem((int)RequestStatus.Failed, RequestStatus.Failed.ToString()));
            results.Add(new NodeListItem((int)RequestStatus.Completed, RequestStatus.Completed.ToString()));
            return results;
        }

        /// <summary>
        /// The match is case-sensitive, and unknown text becomes Received, so "pending" or an empty
        /// string yields Received, whereas GetRequestStatus maps unknown values to Failed.
        /// </summary>
        public RequestStatus ConvertToRequestStatus(string status)
        {
            switch (status)
            {
                case "Received": return RequestStatus.Received;
                case "Pending" : return RequestStatus.Pending;
                case "Processed" : return RequestStatus.Processed;
                case "Completed" : return RequestStatus.Completed;
                case "Failed" : return RequestStatus.Failed;
                default: return RequestStatus.Received;
            }
        }
        #endregion

        #region helper functions

        /// <summary>
        /// Returns the transactions linked to one document. All three overloads build rows from
        /// columns 0 to 10 in constructor order, and any exception, such as GetString on a NULL
        /// column, is recorded and ends reading with the rows gathered so far.
        /// </summary>
        public NodeTransactionCollection GetNodeTransactions(string documentID)
        {
            NodeTransactionCollection nodeTran = new NodeTransactionCollection();
            try
            {
                SqlParameter[] parms = new SqlParameter[1];
                parms[0] = new SqlParameter("@DocumentID", SqlDbType.VarChar, 36);
                parms[0].Value = documentID;

                using (SqlDataReader reader = SqlHelper.ExecuteReader(connectionString, CommandType.StoredProcedure, "NODE_GetTransactionsByDocument", parms))
                {
                    while (reader.Read())
                    {
                        nodeTran.Add(new NodeTransaction(
                            reader.GetString(0),
                            reader.GetString(1),
                            reader.GetString(2),
                            reader.GetString(3),
                            reader.GetDateTime(4),
                            reader.GetDateTime(5),
							reader.GetString(6),
							reader.GetString(7),
							reader.GetInt32(8),
							reader.GetString(9),
                            reader.GetString(10)));
                    }
                }
            }
            catch(Exception ex)
            {
                CaptureEvent(ex.Message);
            }
            return nodeTran;
        }

        /// <summary>
        /// status is the first argument: GetNodeTransactions(string.Empty, id) looks up by id only,
        /// while ProcessTransaction() passes the Pending name with an empty id. Each empty filter
        /// is sent as NULL.
        /// </summary>
        public NodeTransactionCollection GetNodeTransactions(string status, string transactionID)
        {
            NodeTransactionCollection nodeTran = new NodeTransactionCollection();
            try
            {
                SqlParameter[] parms = new SqlParameter[2];
                if (status == string.Empty)
                {
                    parms[0] = new SqlParameter("@Status", DBNull.Value);
                }
                else
                {
                    parms[0] = new SqlParameter("@Status", SqlDbType.VarChar, 50);
                    parms[0].Value = status;
                }

                if (transactionID == string.Empty)
                {
                    parms[1] = new SqlParameter("@TransactionID", DBNull.Value);
                }
                else
                {
                    parms[1] = new SqlParameter("@TransactionID", SqlDbType.VarChar, 36);
                    parms[1].Value = transactionID;
                }

                using (SqlDataReader reader = SqlHelper.ExecuteReader(connectionString, CommandType.StoredProcedure, "NODE_GetTransactions", parms))
                {
                    while (reader.Read())
                    {
                        nodeTran.Add(new NodeTransaction(
                            reader.GetString(0),
                            reader.GetString(1),
                            reader.GetString(2),
                            reader.GetString(3),
                            reader.GetDateTime(4),
                            reader.GetDateTime(5),
							reader.GetString(6),
							reader.GetString(7),
							reader.GetInt32(8),
							reader.GetString(9),
                            reader.GetString(10)));
                    }
                }
            }
            catch (Exception ex)
            {
                CaptureEvent(ex.Message);
            }
            return nodeTran;
        }

		/// <summary>
		/// Both filters are always sent as values, never as NULL; Download passes onlyMostRecent
		/// true and uses only the first row returned.
		/// </summary>
		public NodeTransactionCollection GetNodeTransactions(string accountID, string dataflow, bool onlyMostRecent)
		{
            NodeTransactionCollection nodeTran = new NodeTransactionCollection();
            try
            {
                SqlParameter[] parms = new SqlParameter[3];
                parms[0] = new SqlParameter("@accountID", SqlDbType.VarChar, 36);
                parms[0].Value = accountID;

                parms[1] = new SqlParameter("@dataflow", SqlDbType.VarChar, 255);
                parms[1].Value = dataflow;

                parms[2] = new SqlParameter("@onlyMostRecent", SqlDbType.Bit);
                parms[2].Value = onlyMostRecent;

                using (SqlDataReader reader = SqlHelper.ExecuteReader(connectionString, CommandType.StoredProcedure, "NODE_GetTransactionsByAccount", parms))
                {
                    while (reader.Read())
                    {
                        nodeTran.Add(new NodeTransaction(
                            reader.GetString(0),
                            reader.GetString(1),
                            reader.GetString(2),
                            reader.GetString(3),
                            reader.GetDateTime(4),
                            reader.GetDateTime(5),
							reader.GetString(6),
							reader.GetString(7),
							reader.GetInt32(8),
							reader.GetString(9),
                            reader.GetString(10)));
                    }
                }
            }
            catch (Exception ex)
            {
                CaptureEvent(ex.Message);
            }
            return nodeTran;
		}
        #endregion
    }
}
