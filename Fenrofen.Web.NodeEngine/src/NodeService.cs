using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services.Description;
using System.Net;
using System.IO;
using System.Xml;
using System.Collections;
using Microsoft.ApplicationBlocks.Data;

namespace Fenrofen.Web.NodeEngine
{
    /// <summary>
    /// NodeService Object, represents a published web service
    /// </summary>
    public class NodeService : NodeBase
    {
        private string m_serviceID;
        private string m_serviceName;
        private string m_dataSourceDescription;
        private string m_descr;
        private string m_dataFlow;
        private string m_type;
        private DateTime m_createdOn;
        private bool m_active;

        private string m_SecurityToken = string.Empty;

        StringReader m_streamReader;
        XmlTextReader m_xmlReader;


        /// <summary>
        /// Blank Constructor
        /// </summary>
        public NodeService()
        {
            this.m_serviceName = "";
            this.m_serviceID = "";
        }

        /// <summary>
        /// The argument order follows the reader columns 0..7 in GetNodeServices and
        /// GetNodeServicesByAccount.
        /// </summary>
        private NodeService(string ServiceID, string ServiceName, string DataSourceDescription, string ServiceDescription, string ServiceType, DateTime CreatedOn, bool Active,string DataFlow)
        {
            this.m_serviceName = ServiceName;
            this.m_dataSourceDescription = DataSourceDescription;
            this.m_serviceID = ServiceID;
            this.m_descr = ServiceDescription;
            this.m_createdOn = CreatedOn;
            this.m_active = Active;
            this.m_dataFlow = DataFlow;
            this.m_type = ServiceType;
        }

        public string DataFlow
        {
            // A null flow reads as "TEST", but SaveNodeService sends the raw field, so a null is
            // stored rather than "TEST".
            get { if (this.m_dataFlow == null) return "TEST"; else return this.m_dataFlow; }
            set { this.m_dataFlow = value; }
        }

        public string SecurityToken
        {
            get { return m_SecurityToken; }
            set { m_SecurityToken = value; }
        }

        public string ServiceID
        {
            get { return m_serviceID; }
            set { m_serviceID = value; }
        }

        public string ServiceName
        {
            get { return m_serviceName; }
            set { m_serviceName = value; }
        }

        /// <summary>
        /// Get the service table name
        /// </summary>
        public string DataSourceDescription
        {
            get { return m_dataSourceDescription; }
            set { m_dataSourceDescription = value; }
        }

        public string ServiceNameWithType
        {
            // With name "Query" and type "SQL" this gives "Query (SQL)". A null type gives "Query
            // ()".
            get { return m_serviceName + " (" + m_type + ")"; }
        }

        /// <summary>
        /// Get the service Description
        /// </summary>
        public string ServiceDescription
        {
            get { return m_descr; }
            set { m_descr = value; }
        }

        public string ServiceTypeName
        {
            get { return m_type; }
            set { m_type = value; }
        }


        public DateTime CreatedOn
        {
            get { return m_createdOn; }
            set { m_createdOn = value; }
        }

        public bool Active
        {
            get { return m_active; }
            set { m_active = value; }
        }

        /// <summary>
        /// Function to get a published service from a security token
        /// </summary>
        /// <param name="securityToken"></param>
        /// <returns></returns>
        public string[] GetServices(string securityToken, string serviceType)
        {
            // The token is checked before the request is logged and the services are read. A null
            // serviceType throws at the ToString call.
            string accId = ValidateSecurityToken(securityToken);
            LogUserRequest(accId, "GetServices", "Param: " + serviceType.ToString());//log audit request

            return this.GetServices(serviceType.ToString());
        }

        #region methods
        /// <summary>
        /// function to remove a service from the database
        /// </summary>
        /// <param name="serviceID"></param>
        /// <returns></returns>
        public bool DeleteService(string serviceID)
        {
            // Failure is logged and reported as false. A missing ID still returns true if the
            // procedure does not raise an error.
            try
            {
                SqlParameter[] pars = new SqlParameter[1];
                pars[0] = new SqlParameter("@ServiceID", SqlDbType.NChar, 36);
                pars[0].Value = serviceID;
                SqlHelper.ExecuteNonQuery(this.connectionString, CommandType.StoredProcedure, "NODE_DropService", pars);
                return true;
            }
            catch (Exception err)
            {
                base.CaptureEvent(err.Message);
                return false;
            }
        }

        /// <summary>
        /// Save the interface for LWSR services
        /// </summary>
        /// <returns></returns>
        public bool SaveNodeServiceInterface()
        {
            // Reads the description from the DataSourceDescription URL and saves one new service
            // row per operation whose input message name is empty. Each save reuses this object's
            // type and flow; only the name changes.
            try
            {
                //get wsdl file
                WebClient myWebClient = new WebClient();
                using (Stream myStream = myWebClient.OpenRead(this.DataSourceDescription))
                {
                    System.Web.Services.Description.ServiceDescription serviceDescription = System.Web.Services.Description.ServiceDescription.Read(myStream);

                    // No ID, so every operation is saved as a service of its own.
                    this.m_serviceID = string.Empty;
                    foreach (PortType portType in serviceDescription.PortTypes)
                    {
                        foreach (Operation oper in portType.Operations)
                        {
                            string inName = oper.Messages.Input.Name;
                            // Operations with a named input message are skipped.
                            if (inName == null || inName.Length == 0)
                            {
                                this.m_serviceName = oper.Name;
                                // The returned ID is discarded; a failed save stops the import.
                                if (this.SaveNodeService().Length != 36)
                                    return false;
                            }
                        }
                    }

                    myStream.Close();
                }
                return true;
            }

            catch (Exception err)
            {
                base.CaptureEvent(err.Message);
                return false;
            }
        }

        /// <summary>
        /// Function to save a node serivce
        /// </summary>
        /// <returns></returns>
        public string SaveNodeService()
        {

            try
            {

                SqlParameter[] pars = new SqlParameter[8];
                //setup params
                pars[0] = new SqlParameter("@Result", SqlDbType.NChar, 36);
                pars[0].Direction = ParameterDirection.Output;

                // Only a 36-character ID, the length of a GUID string, is sent. Any other length,
                // including "", goes as NULL. A null ID throws here and is logged, and the method
                // returns "".
                if (this.m_serviceID.Length == 36)
                {
                    pars[1] = new SqlParameter("@ServiceID", SqlDbType.NChar, 36);
                    pars[1].Value = this.m_serviceID;
                }
                else
                {
                    pars[1] = new SqlParameter("@ServiceID", System.DBNull.Value);
                }

                pars[2] = new SqlParameter("@ServiceName", SqlDbType.NChar, 255);
                pars[2].Value = this.m_serviceName;

                pars[3] = new SqlParameter("@DataSourceDescription", SqlDbType.NChar, 255);
                pars[3].Value = this.m_dataSourceDescription;

                pars[4] = new SqlParameter("@ServiceDescription", SqlDbType.NChar, 2000);
                pars[4].Value = this.m_descr;

                pars[5] = new SqlParameter("@ServiceType", SqlDbType.NChar, 50);
                pars[5].Value = this.m_type;

                pars[6] = new SqlParameter("@Active", SqlDbType.Bit);
                pars[6].Value = this.m_active;

                pars[7] = new SqlParameter("@DataFlow", SqlDbType.NChar, 50);
                pars[7].Value = this.m_dataFlow;


                //Execute The Store Procedure
                SqlHelper.ExecuteNonQuery(this.connectionString, CommandType.StoredProcedure, "NODE_SetService", pars);

                // Returns the service ID reported by the procedure. Any failure, or a NULL result,
                // returns "".
                if (pars[0].Value != System.DBNull.Value)
                    return pars[0].Value.ToString();


            }
            catch (Exception err)
            {
                base.CaptureEvent(err.Message);
            }

            return string.Empty;

        }


        /// <summary>
        /// Get the node service
        /// </summary>
        /// <param name="serviceID"></param>
        /// <param name="serviceName"></param>
        public void GetNodeServiceData(string serviceID, string serviceName)
        {
            try
            {
                //get the node services
                NodeService s = GetNodeServices(serviceID, serviceName, false)[0];

                //assign the object properties
                this.m_active = s.Active;
                this.m_createdOn = s.CreatedOn;
                this.m_descr = s.ServiceDescription;
                // The token read here is always "" because rows loaded from the database never set
                // it.
                this.m_SecurityToken = s.SecurityToken;
                this.m_serviceID = s.ServiceID;
                this.m_serviceName = s.ServiceName;
                this.m_dataSourceDescription = s.DataSourceDescription;
                this.m_type = s.ServiceTypeName;
                this.m_dataFlow = s.DataFlow;


            }
            catch (Exception err)
            {
                base.CaptureEvent(err.Message);
            }
        }

        /// <summary>
        /// Function to get published node services
        /// </summary>
        /// <returns>Arraylist, blank arraylist is returned if an error is encountered</returns>
        public NodeServiceCollection GetNodeServices()
        {
            return GetNodeServices(string.Empty, string.Empty, false);
        }


        /// <summary>
        /// Function to get published node services
        /// </summary>
        /// <returns>Arraylist, blank arraylist is returned if an error is encountered</returns>
        public NodeServiceCollection GetNodeServices(bool addEpty)
        {
            return GetNodeServices(string.Empty, string.Empty, addEpty);
        }

        /// <summary>
        /// Function to get published node services
        /// </summary>
        /// <returns>Arraylist, blank arraylist is returned if an error is encountered</returns>
        private NodeServiceCollection GetNodeServices(string serviceID, string serviceName, bool addEpty)
        {

            NodeServiceCollection l = new NodeServiceCollection();
            //add empty a blank service is retured
            if (addEpty)
                l.Add(new NodeService());


            try
            {
                SqlParameter[] pars = new SqlParameter[2];

                //set params
                if (serviceID == string.Empty)
                    pars[0] = new SqlParameter("@ServiceID", System.DBNull.Value);
                else
                {
                    pars[0] = new SqlParameter("@ServiceID", SqlDbType.NChar, 36);
                    pars[0].Value = serviceID;
                }
                if (serviceName == string.Empty)
                    pars[1] = new SqlParameter("@ServiceName", System.DBNull.Value);
                else
                {
                    pars[1] = new SqlParameter("@ServiceName", SqlDbType.NChar, 255);
                    pars[1].Value = serviceName;
                }
                //attempt to get a dataset        
                using (SqlDataReader r = SqlHelper.ExecuteReader(connectionString, CommandType.StoredProcedure, "NODE_GetServices", pars))
                {
                    while (r.Read())
                    {
                        // Columns: ID, name, data source, description, type, created on, active, flow.
                        // A NULL column throws, and a blank list is returned.
                        l.Add(new NodeService(r.GetString(0), r.GetString(1), r.GetString(2), r.GetString(3), r.GetString(4), r.GetDateTime(5), r.GetBoolean(6),r.GetString(7)));

                    }
                }
                return l;

            }
            catch (Exception err)
            {
                base.CaptureEvent(err.Message);
                return new NodeServiceCollection();
            }

        }
        /// <summary>
        /// Function to get published node services based on an account ID
        /// </summary>
        /// <returns>Arraylist, blank arraylist is returned if an error is encountered</returns>
        public NodeServiceCollection GetNodeServicesByAccount(string accountID)
        {

            NodeServiceCollection l = new NodeServiceCollection();

            try
            {
                SqlParameter[] pars = new SqlParameter[1];

                //setup account ID
                pars[0] = new SqlParameter("@AccountID", SqlDbType.NChar, 36);
                pars[0].Value = accountID;

                //attempt to get a dataset        
                using (SqlDataReader r = SqlHelper.ExecuteReader(connectionString, CommandType.StoredProcedure, "NODE_GetAccountServices", pars))
                {
                    while (r.Read())
                        l.Add(new NodeService(r.GetString(0), r.GetString(1), r.GetString(2), r.GetString(3), r.GetString(4), r.GetDateTime(5), r.GetBoolean(6),r.GetString(7)));
                }

                return l;

            }
            catch (Exception err)
            {
                base.CaptureEvent(err.Message);
                return new NodeServiceCollection();
            }

        }

        /// <summary>
        /// Function to call a SOAP service 
        /// </summary>
        /// <param name="Url">URL of the web service</param>
        /// <param name="WebServiceName">Web service method being called</param>
        /// <param name="PostData">Post data contained within a SOAP message</param>
        /// <returns></returns>
        public DataSet ReceiveSoapRequest(String Url, string WebServiceName, string PostData)
        {
            DataSet results = new DataSet();
            try
            {
                // SendSoapRequest returns an empty string on failure, so this parse fails and the
                // method returns null.
                m_streamReader = new StringReader(this.SendSoapRequest(Url, WebServiceName, PostData));
                m_xmlReader = new XmlTextReader(m_streamReader);
                results.ReadXml(m_xmlReader);
                return results;
            }
            catch (Exception err)
            {
                base.CaptureEvent(err.Message);
            }
            // Returns null on any failure, never an empty DataSet.
            return null;
        }
        /// <summary>
        /// Function to send a soap request to a destination web service
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="WebServiceName"></param>
        /// <param name="PostData"></param>
        /// <returns></returns>
        public string SendSoapRequest(string Url, string WebServiceName, string PostData)
        {
            WebClient webClient = new WebClient();
            try
            {
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");

                //We need to convert our post data into byte array.

                Byte[] baPostData = System.Text.Encoding.UTF8.GetBytes(PostData);

                Byte[] baResult = webClient.UploadData(Url + WebServiceName, "POST", baPostData);


                return (System.Text.Encoding.UTF8.GetString(baResult));
            }
            catch (Exception err)
            {
                CaptureEvent(err.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Function to call a URL and return the contents
        /// </summary>
        /// <param name="Url"></param>
        /// <returns></returns>
        public string DownLoadData(string Url)
        {
            WebClient webClient = new WebClient();
            try
            {
                // The header is added but is irrelevant to a GET download.
                webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");


                Byte[] baResult = webClient.DownloadData(Url);


                return (System.Text.Encoding.UTF8.GetString(baResult));
            }
            catch (Exception err)
            {
                CaptureEvent(err.Message);
                return string.Empty;
            }
        }



        #endregion

        /// <summary>
        /// Function to get service Types
        /// </summary>
        /// <param name="ServiceType"></param>
        /// <returns>Array Item consisting of published services which match the service type</returns>


        public string[] GetServices(string ServiceType)
        {
            ArrayList r = new ArrayList();
            try
            {
                SqlParameter[] pars = new SqlParameter[1];
                pars[0] = new SqlParameter("@Type", SqlDbType.NChar, 50);
                pars[0].Value = ServiceType;

                using (SqlDataReader dr = SqlHelper.ExecuteReader(this.connectionString, CommandType.StoredProcedure, "NODE_GetServicesActiveTypes", pars))
                {
                    while (dr.Read())
                    {
                        r.Add(dr.GetString(0));
                    }
                }
            }
            catch (SqlException se)
            {
                base.CaptureEvent(se.Message);
            }

            return (string[])(r.ToArray(typeof(string)));
        }

        /// <summary>
        /// A field holder that nothing in this class uses.
        /// </summary>
        public struct ServiceParameter
        {
            public string ParameterID;
            public string ParameterName;
            public SqlDbType DbType;
            public int Length;
        }
    }


}
