/*
 * Provides the shared base for node engine classes: configuration read from application settings
 * at construction, and stored-procedure calls for security tokens, authentication, method
 * permissions and request logging. It also holds small helpers for file types, parameter strings,
 * size conversion, email and event logging. Login runs from the public AuthenticateAccount through
 * the private overload, which checks credentials with NODE_GetAuthentication and then issues a
 * token through GetNewSecurityToken. ValidateSecurityToken later turns a token back into an
 * account ID, checking 36-character tokens locally and sending any other token to the remote
 * cdxSecurity service. The E_UnknownUser name string serves as a failure sentinel, while a length
 * of 36 marks a real ID or token.
 */
namespace Fenrofen.Web.NodeEngine {
	using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections;
    using Microsoft.ApplicationBlocks.Data;
    using System.Configuration;
    using System.IO;
    using System.Web.Mail;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using Fenrofen.Web.NodeEngine.cdxSecurity;
    
	public abstract class NodeBase {
        private string m_conn;
        private string m_tempPath;
        private string m_cdxAccount;
        private string m_cdxCredentials;
        private bool m_useHTTPProxy;
        private string m_cdxHostIP;
        private string m_nasURL; 
        private string m_externalURL;
        private int m_maxRowsReturn;
        private bool m_enableExecute;

       
        /// <summary>
        /// Reads every setting once per instance. Boolean.Parse and int.Parse throw if
        /// EnableExecuteMethod, UseHTTPProxy or MaxRowsReturn is missing or malformed, so no
        /// derived object can be built without them. The string settings stay null when absent.
        /// </summary>
        internal NodeBase() { 
            this.m_enableExecute = Boolean.Parse(ConfigurationSettings.AppSettings["EnableExecuteMethod"]);
            this.m_conn = ConfigurationSettings.AppSettings["ConnectionString"];
            this.m_tempPath = ConfigurationSettings.AppSettings["TempFolderPath"];
            
            this.m_useHTTPProxy = Boolean.Parse(ConfigurationSettings.AppSettings["UseHTTPProxy"]);
            this.m_cdxHostIP = ConfigurationSettings.AppSettings["CDXHostIP"];
            this.m_nasURL = ConfigurationSettings.AppSettings["NASUrl"];
            this.m_externalURL = ConfigurationSettings.AppSettings["ExternalURL"];
            this.m_maxRowsReturn = int.Parse(ConfigurationSettings.AppSettings["MaxRowsReturn"]);

            this.m_cdxAccount = ConfigurationSettings.AppSettings["CDXAccount"];
            this.m_cdxCredentials = ConfigurationSettings.AppSettings["CDXCredentials"];
        }
        
        /// <summary>
        /// SoapType gives the enum this XML type name in the node schema namespace for SOAP-encoded
        /// messages.
        /// </summary>
        [SoapType("ServiceType", "http://www.ExchangeNetwork.net/schema/v1.0/node.xsd")]
        public enum ServiceType  {
            ServiceTypes = 0,
            Interfaces = 1,
            Query = 2,
            Execute = 3,
            DataFlows = 4
        }
        
        [SoapType("NodeDocument", "http://www.ExchangeNetwork.net/schema/v1.0/node.xsd")]
        public class NodeDocument {
            public string name;
            public string type;
            /// <summary>
            /// Excludes the raw bytes from SOAP-encoded serialization, so in that form only the
            /// name and type are carried.
            /// </summary>
            [SoapIgnore()]
            public Byte[] content;
        }
    
        public class NodeDocumentBinary {
            public NodeDocument NodeDocument;
            public string contentType;
           
            public string dataFlow;
            public DateTime createdOn;
            public string documentID;
            public Byte[] dataStream;

            /// <summary>
            /// Creates the nested NodeDocument up front so its fields can be set without a null
            /// check.
            /// </summary>
            public NodeDocumentBinary() {
                this.NodeDocument = new NodeDocument();
            }
        }
        
        public bool enableExecuteMethod {
            get { return m_enableExecute; }
        }
        public int maxRowsReturn {
            get { return m_maxRowsReturn; }
        }
        public string externalURL {
            get { return m_externalURL; }
        }
        
        public string nasUrl {
            get { return m_nasURL; }
        }

        public string cdxHostIP {
            get { return m_cdxHostIP; }
        }
        
        public bool useHTTPProxy {
            get { return m_useHTTPProxy; }
        }
        
        public string cdxAccount {
            get { return m_cdxAccount; }
        }
        
        public string cdxCredentials {
            get { return m_cdxCredentials; }
        }
        public string tempPath {
            get { return m_tempPath; }
        }
        
        /// <summary>
        /// Separator shared by ParametersToString and StringToParameters.
        /// </summary>
        public char paramSplitter {
            get { return ','; }
        }

        public string connectionString {
            get { return m_conn; }
        }
        
        /// <summary>
        /// Widens the byte count to decimal and uses the decimal overload.
        /// </summary>
        static public decimal ConvertToKB(long bytes, int percission) {
            return NodeBase.ConvertToKB((decimal)bytes, percission);
        }
        /// <summary>
        /// Divides by 1024 and rounds to the given number of decimals. Any result under 1, zero
        /// included, is raised to 1. For example, 512 bytes at precision 2 gives 0.50 and is
        /// returned as 1.00, while 3072 bytes gives 3.
        /// </summary>
        static public decimal ConvertToKB(decimal bytes, int percission) {
            decimal mgp = decimal.Parse("1024");
            try {
                decimal kbVal = decimal.Round((bytes/mgp), percission);
                if (kbVal < 1) {
                    return decimal.Round(decimal.Parse("1.00"), percission);
                }else{
                    return kbVal;
                }
            } catch {
                return decimal.Round(decimal.Parse("0.00"), percission);
            }
        }
        
        /// <summary>
        /// Reads the account's services with NODE_GetAccountServices and returns true on the first
        /// row whose second column equals methodName. The comparison ignores case and surrounding
        /// spaces, so " Query " matches "query". No rows, or any error such as a null methodName,
        /// gives false.
        /// </summary>
        public bool IsUserMethodAllowed(string accountID, string methodName) {
            try {
                SqlParameter[] sqlParams = {
                    new SqlParameter("@AccountID", SqlDbType.VarChar, 36)
                };
                sqlParams[0].Value = accountID;
            
                using (SqlDataReader rdr = SqlHelper.ExecuteReader(connectionString, CommandType.StoredProcedure, "NODE_GetAccountServices", sqlParams)) {
                    while( rdr.Read()) {
                        if (rdr.GetString(1).ToLower().Trim() == methodName.ToLower().Trim()){
                            return true;
                        }
                    }
                }
                return false;
                
            } catch(Exception ex) {
                this.CaptureEvent(ex.Message);
                return false;
            }
        }
        
        /// <summary>
        /// Joins values with the comma separator and no trailing comma, so {"a","b","c"} gives
        /// "a,b,c". A null or empty array gives an empty string, and a null element contributes
        /// nothing but keeps its separator.
        /// </summary>
        public string ParametersToString(string[] parameters) {
            string paramString = string.Empty;
            if (parameters == null) { return paramString;}
            for(int x = 0; x < parameters.Length; x++) {
                if (x == parameters.Length-1) {
                    paramString += parameters[x];
                }else{
                    paramString += parameters[x] + paramSplitter;
                }
            }
            return paramString;
        }
        
        /// <summary>
        /// Inverse of ParametersToString, except that a value which itself held a comma comes back
        /// split into several entries. An empty string yields one empty entry, and a null argument
        /// throws.
        /// </summary>
        public string[] StringToParameters(string parameters) {
            return parameters.Split(paramSplitter);
        }

        /// <summary>
        /// Opens an existing file read-only; the caller owns the stream and must dispose it. A
        /// missing file makes the FileStream constructor throw.
        /// </summary>
        public FileStream GetFileStream(string path) {
            return new FileStream(path, FileMode.Open, FileAccess.Read);
        }
        
        /// <summary>
        /// Matches the extension with its leading dot, ignoring case. Anything unlisted, including
        /// an empty string, maps to application/octet-stream; a null extension throws.
        /// </summary>
        public string GetFileType(string ext) {
            switch (ext.ToUpper()) {
                case ".XML":
                    return "text/xml";
                case ".ZIP":
                    return "application/x-zip-compressed";
                case ".TXT":
                    return "text/plain";
            }
            return "application/octet-stream"; 
        }
        
        /// <summary>
        /// Uses the same matching as GetFileType, but an empty extension gives OTHER while any
        /// unlisted one gives BIN.
        /// </summary>
        public string GetFileContent(string ext) {
            switch (ext.ToUpper()) {
                case ".XML":
                    return "XML";
                case "":
                    return "OTHER";
                case ".ZIP":
                    return "ZIP";
                case ".TXT":
                    return "TXT";
            }
            return "BIN";
        }
        
        /// <summary>
        /// Sends a plain-text message through the SMTP server on the local machine.
        /// SmtpMail.SmtpServer is static, so this setting applies to every send in the process.
        /// Returns false after logging if sending fails.
        /// </summary>
        public bool SendEmail(string from, string to, string subject, string body) {
            try {
                MailMessage msg = new MailMessage();
                msg.To = to;
                msg.From = from;
                msg.BodyFormat = MailFormat.Text;
                msg.Subject = subject;
                msg.Body = body;
                SmtpMail.SmtpServer = "localhost";
                SmtpMail.Send(msg);
                return true;
            } catch (Exception ex) {
                this.CaptureEvent(ex.Message);
                return false;
            }
        }
        
        public void CaptureEvent(SqlException ex) {
            this.CaptureEvent(ex.Message);
        }
        
        public void CaptureEvent(Exception ex) {
            this.CaptureEvent(ex.Message);
        }
        
        /// <summary>
        /// Writes to the Windows event log under the source NODE. Any failure is swallowed, so
        /// logging never raises an error into the caller.
        /// </summary>
        public void CaptureEvent(string message) {
            try {
                System.Diagnostics.EventLog.WriteEntry("NODE", message);
            } catch {
            }
        }
        
         /// <summary>
         /// Asks NODE_SetNewToken for a new token for the given account ID and returns it. If the
         /// procedure returns NULL or a SqlException occurs, the E_UnknownUser name is returned
         /// instead. Callers tell the two apart by length, since a token is 36 characters. Other
         /// exception types are not caught here.
         /// </summary>
         public string GetNewSecurityToken(string userID) {
            string authToken = string.Empty;

            try {
                SqlParameter[] sqlParams = {
                    new SqlParameter("@TokenID", SqlDbType.VarChar, 36),
                    new SqlParameter("@AccountID", SqlDbType.VarChar, 36)
                };
                sqlParams[0].Direction = ParameterDirection.Output;
                sqlParams[1].Value = userID;
                
                SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_SetNewToken", sqlParams);
                if (sqlParams[0].Value != DBNull.Value){
                    return sqlParams[0].Value.ToString();
                }
            
            } catch(SqlException ex) {
                this.CaptureEvent(ex.Message);
            }

            return NodeFault.NodeErrorCode.E_UnknownUser.ToString();
        }
        
        /// <summary>
        /// When UseHTTPProxy is set, returns the configured CDXHostIP. Otherwise it returns the
        /// address of the current ASP.NET request, which needs a current HttpContext.
        /// </summary>
        public string GetClientHostIP() {
            if (this.m_useHTTPProxy) {
                return this.cdxHostIP;
            }else{
                return System.Web.HttpContext.Current.Request.UserHostAddress;
            }
        }

        /// <summary>
        /// Returns the account ID for a token, or ends in a fault. A 36-character token is checked
        /// locally with NODE_GetTokenValidation. A token of any other length goes to the remote
        /// Validate operation at the configured NAS URL, and the user ID it returns is mapped to a
        /// local account through NODE_GetAuthenticationCDX. A null token throws on Length and is
        /// caught, leaving the unknown-user sentinel.
        /// </summary>
        public string ValidateSecurityToken(string securityToken) {
            string userID = NodeFault.NodeErrorCode.E_UnknownUser.ToString();
            try {
                if (securityToken.Length != 36) {
                    Fenrofen.Web.NodeEngine.cdxSecurity.cdxSecurity serviceSec = new Fenrofen.Web.NodeEngine.cdxSecurity.cdxSecurity(this.nasUrl);
                    // The remote call receives the client host address as its second argument and
                    // an empty string as its third.
                    userID = serviceSec.Validate(securityToken, GetClientHostIP(), "");
                    
                    SqlParameter[] sqlParams = {
                        new SqlParameter("@AccountID", SqlDbType.VarChar, 36),
                        new SqlParameter("@UserID", SqlDbType.VarChar, 255)
                    };
                    sqlParams[0].Direction = ParameterDirection.Output;
                    sqlParams[1].Value = userID;
                
                    SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_GetAuthenticationCDX", sqlParams);
                    if (sqlParams[0].Value != DBNull.Value){
                        userID = (string)sqlParams[0].Value;
                    }else{
                        userID = NodeFault.NodeErrorCode.E_UnknownUser.ToString();
                    }
                }else{                
                    SqlParameter[] sqlParams = {
                        new SqlParameter("@Result", SqlDbType.VarChar, 36),
                        new SqlParameter("@TokenID", SqlDbType.VarChar, 36)
                    };
                    sqlParams[0].Direction = ParameterDirection.Output;
                    sqlParams[1].Value = securityToken;
                
                    SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_GetTokenValidation", sqlParams);
                    if (sqlParams[0].Value != DBNull.Value){
                        userID = (string)sqlParams[0].Value;
                    }
                }
            } catch(SqlException ex) {
                this.CaptureEvent(ex.Message);
                
            } catch(Exception ex) {
                this.CaptureEvent(ex.Message);
            }
            
            // A token that found no account, or a failure before any ID was set, leaves the
            // sentinel and is handed to NodeFault.ThrowSoapException as E_UnknownUser.
            if (userID == NodeFault.NodeErrorCode.E_UnknownUser.ToString()) { NodeFault.ThrowSoapException(NodeFault.NodeErrorCode.E_UnknownUser, "Invalid User"); }
            return userID;
        }

        /// <summary>
        /// Writes one log row through NODE_SetLogEntry. Only SqlException is caught and logged;
        /// other exceptions reach the caller.
        /// </summary>
        public void LogUserRequest(string accountID, string methodName, string details) {
            try {
                SqlParameter[] sqlParams = {
                    new SqlParameter("@Account", SqlDbType.VarChar, 36),
                    new SqlParameter("@Method", SqlDbType.VarChar, 255),
                    new SqlParameter("@Detail", SqlDbType.VarChar, 2000)
                };
                sqlParams[0].Value = accountID;
                sqlParams[1].Value = methodName;
                sqlParams[2].Value = details;

                SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_SetLogEntry", sqlParams);
            
            } catch(SqlException ex) {
                this.CaptureEvent(ex.Message);
            }
        }
        
        /// <summary>
        /// Checks the credential with NODE_GetAuthentication, which returns the account ID as an
        /// output. Any ID not 36 characters long, including the empty default left by a NULL or a
        /// SqlException, is passed on as E_UnknownUser. A token is then issued, and a result not 36
        /// long is passed on as E_TokenExpired. A successful login is logged before the token is
        /// returned.
        /// </summary>
        private string AuthenticateAccount(string userID, string credential) {
            string result = NodeFault.NodeErrorCode.E_UnknownUser.ToString();
            string accountID = string.Empty;

            try {
                SqlParameter[] sqlParams = {
                    new SqlParameter("@AccountID", SqlDbType.VarChar, 36),
                    new SqlParameter("@UserID", SqlDbType.VarChar, 255),
                    new SqlParameter("@Credential", SqlDbType.VarChar, 255)
                };
                sqlParams[0].Direction = ParameterDirection.Output;
                sqlParams[1].Value = userID;
                sqlParams[2].Value = credential;
            
                SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_GetAuthentication", sqlParams);
                
                if (sqlParams[0].Value != DBNull.Value){
                    accountID = sqlParams[0].Value.ToString();
                }
            
            } catch(SqlException ex) {
                this.CaptureEvent(ex.Message);
            }

            if (accountID.Length != 36) 
                NodeFault.ThrowSoapException(NodeFault.NodeErrorCode.E_UnknownUser, "Invalid User");

            result = this.GetNewSecurityToken(accountID);

            if (result.Length != 36) 
                NodeFault.ThrowSoapException(NodeFault.NodeErrorCode.E_TokenExpired, "Token Expired");

            LogUserRequest(accountID, "Authenticate", "Authentication Successful");
            return result;
        }
        
        /// <summary>
        /// Public entry point. A SoapException raised below is rethrown unchanged. Any other
        /// exception is logged and replaced by the E_InternalError name, which fails the
        /// 36-character check and so is reported as E_UnknownUser. A null authenticationMethod
        /// throws on ToLower and takes that same path.
        /// </summary>
        public string AuthenticateAccount(string userID, string credential, string authenticationMethod) {
            string accountID = string.Empty;
            string result = string.Empty;
            try {
                switch (authenticationMethod.ToLower()) {
                    case "password":
                    case "saml":
                    case "digest":
                    case "certificate":
                        break;
                }
                result = this.AuthenticateAccount(userID, credential);
            } catch (System.Web.Services.Protocols.SoapException) {
                throw;
            } catch (Exception e) {
                this.CaptureEvent(e.Message);
                result = NodeFault.NodeErrorCode.E_InternalError.ToString();
            }
            if (result.Length != 36) 
                NodeFault.ThrowSoapException(NodeFault.NodeErrorCode.E_UnknownUser, "Invalid User");
            
            return result;
        }
        
	}

    /// <summary>
    /// Typed list of key and text pairs, as built by GetExpPeriods and
    /// GetAuthenticationMethodTypes. The indexer casts entries back and throws
    /// ArgumentOutOfRangeException outside 0 to Count - 1.
    /// </summary>
    public class NodeListItemCollection : System.Collections.CollectionBase
    {
        public NodeListItemCollection() {}

        public virtual void Add(NodeListItem item)
        {
            List.Add(item);
        }

        public virtual NodeListItem this[int Index]
        {
            get
            {
                return((NodeListItem)List[Index]);
            }
        }
    }


    /// <summary>
    /// Key and text pair that cannot change after construction. The parameterless constructor
    /// leaves the key at 0 and the text null.
    /// </summary>
    public class NodeListItem
    {
        private int m_key;
        private string m_value;

        public NodeListItem() {}

        public NodeListItem(int k, string v) {
            this.m_key = k;
            this.m_value = v;
        }

        public int KeyField {
            get {return m_key;}
        }
        public string ValueField {
            get { return m_value;}
        }
    }
}
