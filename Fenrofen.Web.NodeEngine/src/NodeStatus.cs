/*
 * Loads, lists and saves the node's operating status through stored procedures. The public
 * constructor reads the current status from the database at once and maps the stored ID to a
 * StatusType and a fixed description. The private constructor builds lookup entries for
 * GetNodeStatusList without touching the database. SetNodeStatus writes a new status but leaves
 * the object's own fields unchanged, so a fresh NodeStatus is needed to see the new value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.ApplicationBlocks.Data;

namespace Fenrofen.Web.NodeEngine
{
	
	/// <summary>
	/// Node Status Object
	/// </summary>
	public class NodeStatus:NodeBase
	{
		/// <summary>
		/// The numeric values are the status IDs stored in the database and sent to
		/// NODE_SetNodeStatus.
		/// </summary>
		public enum StatusType {Unavailable=0, Busy=1, Ready=2};

		//descriptions for different node statuses
		const string DESCREADY		="The service is up and ready.";
		const string DESCUNAVAIL	="The service is currently unavailable.";
		const string DESCBUSY		="The service is heavily loaded, please call back later.";
	
		private StatusType m_status;
		private string m_descr;
		private int m_statusID;
		private string m_changedBy;
		private DateTime m_changedOn;
		/// <summary>
		/// Stays false unless a load returns a stored status row.
		/// </summary>
		private bool m_ProcessRequestsImmediately= false;

		/// <summary>
		/// Private constructor called by getAllNodeStatus
		/// </summary>
		/// <param name="status"></param>
		/// <param name="description"></param>
		private NodeStatus(StatusType status, string description)
		{
			// Leaves the change fields and ProcessRequestsImmediately at their defaults, since
			// these entries describe a status rather than the node's state.
			m_status=status;
			m_descr=description;
			m_statusID=(int)status;
		}
        /// <summary>
        /// Default constructor
        /// </summary>
        public NodeStatus()
        {
            // Every construction queries the database; if the query fails, the object still exists
            // with status Unavailable.
            this.GetNodeStatus();
        }

        public bool ProcessRequestsImmediately
        {
            get{ return this.m_ProcessRequestsImmediately;}
            set { this.m_ProcessRequestsImmediately = value; }
        }

		public DateTime LastChangedOn
		{
			get{return m_changedOn;}
		}

		public string StatusName
		{
			get {return this.m_status.ToString();}
		}
			
		public string LastChangedBy
		{
			get{return m_changedBy;}
		}
		/// <summary>
		/// get the status id
		/// </summary>
		public int StatusID
		{
			get {return m_statusID;}
		}
		/// <summary>
		/// Get/Set the status of the node
		/// </summary>
		public StatusType Status
		{
			get {return m_status;}
			// Setting this does not update StatusID, which keeps the value from the last load.
			set {m_status=value;}
		}
					
		/// <summary>
		/// get the description of the status
		/// </summary>
		public string Description
		{
			get {return m_descr;}
		}

		/// <summary>
		/// retun the current status
		/// </summary>
        public static string GetNodeStatus(bool checkForReady)
		{
			try
			{
				// Returns the enum name, such as "Ready", and falls back to "Unavailable" if
				// building the object throws.
				return new NodeStatus().Status.ToString();
			}
			catch
			{
				return StatusType.Unavailable.ToString();
			}
			
		}

        /// <summary>
        /// Get the node status from the database and populate object
        /// </summary>
        public void GetNodeStatus()
        {
            try
            {
                int nodeStatus = 0;

                // All four parameters are outputs filled by NODE_GetNodeStatus.
                SqlParameter[] pars = new SqlParameter[4];

                //setup params for getting status ID
                pars[0] = new SqlParameter("@NodeStatusID", SqlDbType.Int);
                pars[0].Direction = ParameterDirection.Output;

                pars[1] = new SqlParameter("@StatusChangedBy", SqlDbType.NChar, 255);
                pars[1].Direction = ParameterDirection.Output;

                pars[2] = new SqlParameter("@StatusChangedOn", SqlDbType.DateTime);
                pars[2].Direction = ParameterDirection.Output;

                pars[3] = new SqlParameter("@ProcessRequestsImmediately", SqlDbType.Bit);
                pars[3].Direction = ParameterDirection.Output;

                SqlHelper.ExecuteNonQuery(this.connectionString, CommandType.StoredProcedure, "NODE_GetNodeStatus", pars);

                // A null status ID means no status has been stored yet.
                if (pars[0].Value != System.DBNull.Value)
                {
                    // The three casts after this assume the other outputs are set. A DBNull in any
                    // of them throws, and the catch marks the node Unavailable.
                    nodeStatus = (int)pars[0].Value;
                    this.m_changedBy = (string)pars[1].Value;
                    this.m_changedOn = (DateTime)pars[2].Value;
                    this.m_ProcessRequestsImmediately = (bool)pars[3].Value;


                    // Example: a stored ID of 2 gives Ready with DESCREADY, while an ID outside 0
                    // to 2, such as 7, is treated as Unavailable.
                    switch (nodeStatus)
                    {
                        case (int)StatusType.Unavailable:
                            this.m_status = StatusType.Unavailable;
                            this.m_descr = DESCUNAVAIL;
                            break;
                        case (int)StatusType.Busy:
                            this.m_status = StatusType.Busy;
                            this.m_descr = DESCBUSY;
                            break;
                        case (int)StatusType.Ready:
                            this.m_status = StatusType.Ready;
                            this.m_descr = DESCREADY;
                            break;
                        default:
                            this.m_status = StatusType.Unavailable;
                            this.m_descr = DESCUNAVAIL;
                            break;
                    }

                }
                else
                {
                    this.m_status = StatusType.Unavailable;
                    this.m_descr = DESCUNAVAIL;
                    //set the defaultn staff for when status is uninitiated
                    this.m_changedBy = "";
                    // With no stored status, the change time is the moment of this read.
                    this.m_changedOn = DateTime.Now;
                }

            }
            catch (Exception err)
            {
                CaptureEvent(err.Message);
                // Only the status is reset here; the description and change fields keep whatever
                // was assigned before the failure.
                this.m_status = StatusType.Unavailable;
            }
            // Runs on every path, including after a caught error, so StatusID matches the status
            // just chosen.
            this.m_statusID = (int)this.m_status;

        }

		/// <summary>
		/// function to get all available statuses
		/// </summary>
		/// <returns>Arraylist of status objects</returns>
		public NodeStatusCollection GetNodeStatusList()
		{
			// Fixed list in ID order 0, 1, 2, built without a database call.
			NodeStatusCollection s=new NodeStatusCollection();
			try
			{
				s.Add(new NodeStatus(StatusType.Unavailable,DESCUNAVAIL));
				s.Add(new NodeStatus(StatusType.Busy,DESCBUSY));
				s.Add(new NodeStatus(StatusType.Ready, DESCREADY));	
				return s;
			}
			catch(Exception err)
			{
				CaptureEvent(err.Message);
				return s;
			}
				
		}

		/// <summary>
		/// function to set the status of the Nodeservice
		/// </summary>
		/// <param name="type">Status of the node</param>
		/// <param name="changeBy">User attempting to change the node service</param>
		/// <returns></returns>
        public bool SetNodeStatus(StatusType type, string changeBy, bool processRequestsImmediately)
		{
			// Returns true once the procedure runs without error; this object's Status,
			// description and change fields are not refreshed.
			try
			{
				SqlParameter[] pars=new SqlParameter[3];
				pars[0]=new SqlParameter("@NodeStatusID",SqlDbType.Int);
				// Stored as the enum's number, for example 1 for Busy.
				pars[0].Value=(int)type;

				pars[1]=new SqlParameter("@ChangedBy",SqlDbType.NChar,255);
				pars[1].Value=changeBy;

                pars[2] = new SqlParameter("@ProcessRequestsImmediately", SqlDbType.Bit);
                pars[2].Value = processRequestsImmediately;

				SqlHelper.ExecuteNonQuery(this.connectionString,CommandType.StoredProcedure,"NODE_SetNodeStatus",pars);
				return true;
			}
			catch(Exception err)
			{
				CaptureEvent(err.Message);
				return false;
			}
		}
	}
}
