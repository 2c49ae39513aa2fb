/*
 * Stores and reads node user accounts, their assigned services and their request log in SQL
 * Server. Every database step is a named stored procedure run by SqlHelper on the connection
 * string that NodeBase reads from configuration. A NodeAccount instance serves both as a data
 * record, filled row by row from NODE_GetAccounts, and as the object whose methods make the calls.
 * Create and update share one private save routine that tells the two apart by whether an account
 * ID is supplied. Database failures are written to the event log through CaptureEvent and become
 * null, false, empty strings or empty collections instead of exceptions.
 */
namespace Fenrofen.Web.NodeEngine {
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections;
    using Microsoft.ApplicationBlocks.Data;
    
    /// <summary>
    /// Inherits configuration loading from NodeBase, so each construction runs the base constructor
    /// that reads and parses the application settings. That includes each row built in
    /// GetNodeAccounts.
    /// </summary>
    public class NodeAccount : NodeBase {
        private string m_accountID;
        private string m_userID;
        private string m_credential;
        private AuthenticationMethodType m_authMethod;
        private int m_excpirationPeriod;
        private DateTime m_createdOn;
        private DateTime m_lastModifiedOn;
        private bool m_active;
        public NodeAccount() {}
        
        /// <summary>
        /// Builds a record from one NODE_GetAccounts row. The numeric method ID is mapped onto the
        /// enum case by case, and any value outside 1 to 4 becomes None rather than an undefined
        /// enum value; for example, 7 gives None.
        /// </summary>
        private NodeAccount(string AccountID, string UserID, int MethodID, int ExcpirationPeriod, DateTime CreatedOn, DateTime LastModifiedOn, bool Active, string Credential){
            this.m_accountID = AccountID;
            this.m_userID = UserID;
            this.m_excpirationPeriod = ExcpirationPeriod;
            this.m_createdOn = CreatedOn;
            this.m_lastModifiedOn = LastModifiedOn;
            this.m_active = Active;
            this.m_credential = Credential;
            switch(MethodID){
                case (int)AuthenticationMethodType.SAML:
                    this.AuthenticationMethod = AuthenticationMethodType.SAML;
                    break;
                case (int)AuthenticationMethodType.Digest:
                    this.AuthenticationMethod = AuthenticationMethodType.Digest;
                    break;
                case (int)AuthenticationMethodType.Certificate:
                    this.AuthenticationMethod = AuthenticationMethodType.Certificate;
                    break;
                case (int)AuthenticationMethodType.Password:
                    this.AuthenticationMethod = AuthenticationMethodType.Password;
                    break;
                default:
                    this.AuthenticationMethod = AuthenticationMethodType.None;
                    break;
            }
        }


        /// <summary>
        /// These numbers are what an account row stores as its method ID and what SaveNodeAccount
        /// writes back, so renumbering them changes how existing rows are read.
        /// </summary>
        public enum AuthenticationMethodType {
            None = 0,
            SAML = 1,
            Digest = 2,
            Certificate = 3,
            Password = 4
        }

        public string AccountID {
            set { m_accountID = value; }
            get { return m_accountID; }
        }
        public string UserID {
            set { m_userID = value; }
            get { return m_userID; }
        }
        /// <summary>
        /// Appends the state in parentheses; for example, user "abc" with Active false gives "abc
        /// (Inactive)".
        /// </summary>
        public string UserIDWithStatus {
            get {
                string active = (this.m_active)?"Active)":"Inactive)";
                return m_userID + " (" + active; 
            }
        }
        public string Credential {
            set { m_credential = value; }
            get { return m_credential; }
        }
        public string AuthenticationMethodName {
            get { return this.m_authMethod.ToString(); }
        }
        public AuthenticationMethodType AuthenticationMethod {
            set { m_authMethod = value; }
            get { return m_authMethod; }
        }
        public int ExcpirationPeriod {
            set { m_excpirationPeriod = value; }
            get { return m_excpirationPeriod; }
        }
        public DateTime CreatedOn {
            set { m_createdOn = value; }
            get { return m_createdOn; }
        }
        public DateTime LastModifiedOn {
            set { m_lastModifiedOn = value; }
            get { return m_lastModifiedOn; }
        }
        public bool Active {
            set { m_active = value; }
            get { return m_active; }
        }
        
        /// <summary>
        /// Builds the choices for ExcpirationPeriod, keyed in minutes: Day is 24 × 60 = 1440, Week
        /// is 7 × 1440 = 10080, Month is 31 × 1440 = 44640 and Year is 12 × 44640 = 535680. A new
        /// list is built on each call, so callers may change it freely.
        /// </summary>
        public NodeListItemCollection GetExpPeriods() {
             
            NodeListItemCollection expP = new NodeListItemCollection();
            expP.Add(new NodeListItem(10, "10 min."));
            expP.Add(new NodeListItem(20, "20 min."));
            expP.Add(new NodeListItem(30, "30 min."));
            expP.Add(new NodeListItem(40, "40 min."));
            expP.Add(new NodeListItem(50, "50 min."));
            expP.Add(new NodeListItem(60, "60 min."));
            expP.Add(new NodeListItem(1440, "Day"));
            expP.Add(new NodeListItem(10080, "Week"));
            expP.Add(new NodeListItem(44640, "Month"));
            expP.Add(new NodeListItem(535680, "Year"));
            return expP;
        }
        
        /// <summary>
        /// Lists every AuthenticationMethodType in declaration order, with its numeric value as the
        /// key and its enum name as the text.
        /// </summary>
        public NodeListItemCollection GetAuthenticationMethodTypes() {
             
            NodeListItemCollection methodTypes = new NodeListItemCollection();
            methodTypes.Add(new NodeListItem((int)NodeAccount.AuthenticationMethodType.None, NodeAccount.AuthenticationMethodType.None.ToString()));
            methodTypes.Add(new NodeListItem((int)NodeAccount.AuthenticationMethodType.SAML, NodeAccount.AuthenticationMethodType.SAML.ToString()));
            methodTypes.Add(new NodeListItem((int)NodeAccount.AuthenticationMethodType.Digest, NodeAccount.AuthenticationMethodType.Digest.ToString()));
            methodTypes.Add(new NodeListItem((int)NodeAccount.AuthenticationMethodType.Certificate, NodeAccount.AuthenticationMethodType.Certificate.ToString()));
            methodTypes.Add(new NodeListItem((int)NodeAccount.AuthenticationMethodType.Password, NodeAccount.AuthenticationMethodType.Password.ToString()));
            return methodTypes;
        }

        public void AssignNodeService(string accountID, string[] serviceID) {
            UnAssignNodeServices(accountID, string.Empty);
            foreach (string service in serviceID ) {
                AssignNodeService(accountID, service);
            }
        }
        
        public DataSet GetLog(string accountName, DateTime createdAfter, DateTime createdBeore) {
            try {
                SqlParameter[] sqlParams = {
                    new SqlParameter("@Account", SqlDbType.VarChar, 255),
                    new SqlParameter("@CreatedOn", SqlDbType.SmallDateTime),
                    new SqlParameter("@CreatedBefore", SqlDbType.SmallDateTime)
                };
                // An empty name is sent as SQL NULL; any other value is passed unchanged.
                if (accountName == string.Empty){
                    sqlParams[0].Value = DBNull.Value;
                }else{
                    sqlParams[0].Value = accountName;
                }
                // SmallDateTime holds dates from 1900-01-01 to 2079-06-06 at minute precision. A
                // DateTime outside that range is rejected when the command runs, which lands in
                // the catch and returns null.
                sqlParams[1].Value = createdAfter;
                sqlParams[2].Value = createdBeore;
                
                return SqlHelper.ExecuteDataset(connectionString, CommandType.StoredProcedure, "NODE_GetLog", sqlParams);
                
            } catch (Exception e) {
                this.CaptureEvent(e.Message);
            }
            // Reached only after a failure has been logged, so callers must check for null.
            return null;
        }
        
        /// <summary>
        /// Links one service to one account through NODE_SetAccountService. Errors are logged and
        /// not reported to the caller.
        /// </summary>
        public void AssignNodeService(string accountID, string serviceID)
        {
            try {
                SqlParameter[] sqlParams = {
                    new SqlParameter("@AccountID", SqlDbType.VarChar, 36),
                    new SqlParameter("@ServiceID", SqlDbType.VarChar, 36)
                };
                sqlParams[0].Value = accountID;
                sqlParams[1].Value = serviceID;
                
                SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_SetAccountService", sqlParams);

            } catch (Exception e) {
                this.CaptureEvent(e.Message);
            }
        
        }

        /// <summary>
        /// Removes service links through NODE_DropServiceAccount. An empty serviceID is sent as SQL
        /// NULL, which is how AssignNodeService(string, string[]) calls it before re-adding
        /// services.
        /// </summary>
        public void UnAssignNodeServices(string accountID, string serviceID)
        {
            try {
                SqlParameter[] sqlParams = {
                    new SqlParameter("@AccountID", SqlDbType.VarChar, 36),
                    new SqlParameter("@ServiceID", SqlDbType.VarChar, 36)
                };
                sqlParams[0].Value = accountID;
                if (serviceID == string.Empty){
                    sqlParams[1].Value = DBNull.Value;
                }else{
                    sqlParams[1].Value = serviceID;
                }
                SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_DropServiceAccount", sqlParams);

            } catch (Exception e) {
                this.CaptureEvent(e.Message);
            }
        }

        /// <summary>
        /// Returns true once the drop procedure has run without an exception, and false after
        /// logging any failure. It does not report whether any row matched, since the affected-row
        /// count is ignored.
        /// </summary>
        public bool DeleteNodeAccount(string accountID) {
            try {
                SqlParameter[] sqlParams = {
                    new SqlParameter("@AccountID", SqlDbType.VarChar, 36)
                };
                sqlParams[0].Value = accountID;
                SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_DropAccount", sqlParams);
                
                return true;
            } catch (Exception e) {
                this.CaptureEvent(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Creates an account by saving with an empty account ID, which SaveNodeAccount sends as
        /// NULL. Returns the ID produced by the procedure, or an empty string on failure.
        /// </summary>
        public string CreateNodeAccount(string userID, string credential, AuthenticationMethodType authenticationMethod, 
                                            int tokenExpirationPerion, bool Active){
            return this.SaveNodeAccount(string.Empty, userID, credential, authenticationMethod, tokenExpirationPerion, Active);
        }
        
        /// <summary>
        /// Updates by passing the existing ID and an empty string as the user ID.
        /// </summary>
        public string UpdateNodeAccount(string AccountID, string credential, AuthenticationMethodType authenticationMethod, 
                                                int tokenExpirationPerion, bool Active){
            return this.SaveNodeAccount(AccountID, string.Empty, credential, authenticationMethod, tokenExpirationPerion, Active);
        }

        private string SaveNodeAccount(string AccountID, string userID, string credential, AuthenticationMethodType authenticationMethod, 
                                            int tokenExpirationPerion, bool Active){
            try {
                SqlParameter[] sqlParams = {
                    new SqlParameter("@Result", SqlDbType.VarChar, 36),
                    new SqlParameter("@AccountID", SqlDbType.VarChar, 36),
                    new SqlParameter("@UserID", SqlDbType.VarChar, 255),
                    new SqlParameter("@Credential", SqlDbType.VarChar, 255),
                    new SqlParameter("@MethodID", SqlDbType.VarChar, 36),
                    new SqlParameter("@ExcpirationPeriod", SqlDbType.Int),
                    new SqlParameter("@Active", SqlDbType.Bit)
                };
                sqlParams[0].Direction = ParameterDirection.Output;
                if (AccountID == string.Empty){
                    sqlParams[1].Value = DBNull.Value;
                }else{
                    sqlParams[1].Value = AccountID;
                }
                sqlParams[2].Value = userID;
                sqlParams[3].Value = credential;
                // The enum is sent as its numeric value; for example, Digest becomes 2.
                sqlParams[4].Value = (int)authenticationMethod;
                sqlParams[5].Value = tokenExpirationPerion;
                sqlParams[6].Value = Active;
                SqlHelper.ExecuteNonQuery(connectionString, CommandType.StoredProcedure, "NODE_SetAccount", sqlParams);
                
                if (sqlParams[0].Value != DBNull.Value){
                    return sqlParams[0].Value.ToString();
                }else {
                    return string.Empty;
                }
            } catch (Exception ex) {
                this.CaptureEvent(ex.Message);
                return string.Empty;
            }
            
        }

        /// <summary>
        /// Takes the first row of the filtered lookup. When nothing matches, the empty collection's
        /// indexer throws ArgumentOutOfRangeException, which is logged, and null is returned.
        /// </summary>
        public NodeAccount GetNodeAccount(string accountID) {
            try {
                return this.GetNodeAccounts(accountID)[0];
            } catch (Exception e) {
                this.CaptureEvent(e.Message);
            }
            return null;
        }
        
        public NodeAccountCollection GetNodeAccounts() {
            return GetNodeAccounts(string.Empty);
        }
        
        private NodeAccountCollection GetNodeAccounts(string accountID) {
            NodeAccountCollection list = new NodeAccountCollection();
            try {
                SqlParameter[] sqlParams = {
                    new SqlParameter("@AccountID", SqlDbType.VarChar, 36)
                };
                if (accountID == string.Empty){
                    sqlParams[0].Value = DBNull.Value;
                }else{
                    sqlParams[0].Value = accountID;
                }
                
                // Columns are read by position: 0 account ID, 1 user ID, 2 method ID, 3 expiration
                // period, 4 created, 5 last modified, 6 active flag, 7 credential. A NULL in any
                // of them makes the typed getter throw, and the catch then discards the rows
                // already read.
                using (SqlDataReader rdr = SqlHelper.ExecuteReader(connectionString, CommandType.StoredProcedure, "NODE_GetAccounts", sqlParams)) {
                    while (rdr.Read()){
                        list.Add(new NodeAccount(rdr.GetString(0), rdr.GetString(1), rdr.GetInt32(2), rdr.GetInt32(3), rdr.GetDateTime(4),
                                                 rdr.GetDateTime(5), rdr.GetBoolean(6), rdr.GetString(7)));
                    }
                }
                return list;
            } catch (Exception e) {
                this.CaptureEvent(e.Message);
                return new NodeAccountCollection();
            }
        }  
    }
    
    /// <summary>
    /// Typed list over CollectionBase. Add stores any NodeAccount, including null, and the indexer
    /// casts entries back to NodeAccount.
    /// </summary>
    public class NodeAccountCollection : System.Collections.CollectionBase
    {
        public NodeAccountCollection() {}

        public virtual void Add(NodeAccount account)
        {
            List.Add(account);
        }
        
        /// <summary>
        /// An index outside 0 to Count - 1 throws ArgumentOutOfRangeException, which GetNodeAccount
        /// relies on catching.
        /// </summary>
        public virtual NodeAccount this[int Index]
        {
            get
            {
                return((NodeAccount)List[Index]);
            }
        }



    }
}
