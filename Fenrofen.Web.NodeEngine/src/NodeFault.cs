/*
 * Turns numeric error numbers or NodeErrorCode values into a fault that carries a code, the code's
 * name and a fixed English description, and raises such faults as SOAP client exceptions. The int
 * constructor first maps a database or engine error number to a NodeErrorCode. Both constructors
 * then look up the description by the code's name through GetFaultDescription. ThrowSoapException
 * builds a fault from a code, writes its name and description into a SOAP detail element, and
 * throws.
 */
using System;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using Microsoft.Web.Services;

namespace Fenrofen.Web.NodeEngine
{
	[Serializable]
	public class NodeFault : NodeBase
	{
		/// <summary>
		/// Stays at its default of E_RequestSuccessFull when the parameterless constructor is used.
		/// </summary>
		private NodeErrorCode m_ErrorCode;
		private string m_Description;
		/// <summary>
		/// Only the int constructor sets this, so faults built from a NodeErrorCode report 0.
		/// </summary>
		private int m_ErrorNumber;

		public int ErrorNumber
		{
			get{return m_ErrorNumber;}
		}

		public string ErrorCodeName
		{
			get{return m_ErrorCode.ToString();}
		}

		public NodeErrorCode ErrorCode
		{
			get{return m_ErrorCode;}
		}

		public string Description
		{
			get{return m_Description;}
		}

		/// <summary>
		/// Leaves Description null and ErrorNumber 0, with the code at its default of
		/// E_RequestSuccessFull.
		/// </summary>
		public NodeFault()
		{
		}

		/// <summary>
		/// Positive numbers in the cases are database error numbers and negative ones are engine
		/// numbers. Any number not listed, such as 50000, falls to E_InternalError. Example: 2812
		/// gives E_Query, whose description is "The supplied database logic failed."
		/// </summary>
		public NodeFault(int errNumber)
		{
			m_ErrorNumber=errNumber;

			//convert sql error number to our error code
			switch(errNumber)
			{
				case 201://must supply value for parameter
				case 8145://table has x columns but values in...
				case 8144://too many arguments(suggest manual parameters_
					this.m_ErrorCode=NodeErrorCode.E_InvalidParameter;
					break;

				case 229://Select permission denied
					this.m_ErrorCode=NodeErrorCode.E_AccessRight;
					break;

				case -2:
				case 2812://unknown query hint
					this.m_ErrorCode=NodeErrorCode.E_Query;
					break;

				case -4:
					this.m_ErrorCode=NodeErrorCode.E_TransactionId;
					break;

				case -5:
					this.m_ErrorCode=NodeErrorCode.E_UnknownMethod;
					break;

				case -6:
					this.m_ErrorCode=NodeErrorCode.E_ServiceUnavailable;
					break;

				case -7:
					this.m_ErrorCode=NodeErrorCode.E_AccessDenied;
					break;

				case -8:
					this.m_ErrorCode=NodeErrorCode.E_InvalidToken;
					break;

				case -9:
					this.m_ErrorCode=NodeErrorCode.E_TokenExpired;
					break;

				case -10:
					this.m_ErrorCode=NodeErrorCode.E_FileNotFound;
					break;

				case -11:
					this.m_ErrorCode=NodeErrorCode.E_ValidationFailed;
					break;

				case -12:
					this.m_ErrorCode=NodeErrorCode.E_ServerBusy;
					break;

				case -13:
					this.m_ErrorCode=NodeErrorCode.E_RowIdOutofRange;
					break;

				case -14:
					this.m_ErrorCode=NodeErrorCode.E_FeatureUnsupported;
					break;

				case -15:
					this.m_ErrorCode=NodeErrorCode.E_VersionMismatch;
					break;

				case -16:
					this.m_ErrorCode=NodeErrorCode.E_InvalidFileName;
					break;

				case -17:
					this.m_ErrorCode=NodeErrorCode.E_InvalidFileType;
					break;

				case -18:
					this.m_ErrorCode=NodeErrorCode.E_InvalidDataFlow;
					break;

				case 170:
				case 208:
				case 8169:
					this.m_ErrorCode=NodeErrorCode.E_InvalidSQL;
					break;

				case -20:
					this.m_ErrorCode=NodeErrorCode.E_AuthMethod;
					break;

				// Zero maps to the success code, whose description is an empty string.
				case 0:
					this.m_ErrorCode=NodeErrorCode.E_RequestSuccessFull;
					break;

				// Both -21 and -8 map to E_InvalidToken, so they report the same code name and
				// description.
				case -21:
					this.m_ErrorCode=NodeErrorCode.E_InvalidToken;
					break;

				case -19:
				case -3:
				case -1:
				default:
					this.m_ErrorCode=NodeErrorCode.E_InternalError;
					break;
			}

			//set defualt description
			m_Description=GetFaultDescription(m_ErrorCode.ToString());
		}

		/// <summary>
		/// ErrorNumber is not derived from the code here, so it stays 0 even though each enum
		/// member has a numeric value.
		/// </summary>
		public NodeFault(NodeErrorCode fault)
		{
			m_ErrorCode=fault;
			m_Description=GetFaultDescription(fault.ToString());//load default description

		}

		/// <summary>
		/// Matches on the enum member's name rather than its value, so renaming a member without
		/// renaming its case here turns its description into "Unknown.". A value outside the enum
		/// also lands there, because its ToString is the number as text. E_UnknownUser is reachable
		/// only through the NodeErrorCode constructor, since no number in the int constructor maps
		/// to it.
		/// </summary>
		private string GetFaultDescription(string fault)
		{
			switch(fault)
			{
				case ("E_RequestSuccessFull"):
					return string.Empty;

				case ("E_InvalidSQL"):
					return "Syntax error in the SQL Statement.";

				case ("E_UnknownUser"):
					return "User authentication failed.";

				case ("E_InvalidParameter"):
					return "One of the input parameters is invalid.";

				case ("E_AccessRight"):
					return "User privilege is insufficient for the operation.";

				case ("E_Query"):
					return "The supplied database logic failed.";

				case ("E_TransactionId"):
					return "A transaction ID could not be found.";

				case ("E_UnknownMethod"):
					return "The requested method is not supported.";

				case ("E_ServiceUnavailable"):
					return "The requested service is unavailable.";

				case ("E_AccessDenied"):
					return "The operation could be performed due to lack of privilege.";

				case ("E_InvalidToken"):
					return "The security token is invalid.";

				case ("E_TokenExpired"):
					return "The security token has expired.";

				case ("E_FileNotFound"):
					return "The requested file could not be located.";

				case ("E_ValidationFailed"):
					return "DET validation error.";

				case ("E_ServerBusy"):
					return "The service is too busy to handle the request at this time, please try later.";

				case ("E_RowIdOutofRange"):
					return "The RowId parameter is out of range.";

				case ("E_FeatureUnsupported"):
					return "The request feature is not supported.";

				case ("E_VersionMismatch"):
					return "The request is a different version of the protocal.";

				case ("E_InvalidFileName"):
					return "The name element in the nodeDocument structure is invalid.";

				case ("E_InvalidFileType"):
					return "The type element in the nodeDocument structure is invalid or not supported.";

				case ("E_InvalidDataFlow"):
					return "The dataflow element in a request message is not supported.";

				case ("E_InternalError"):
					return "An unrecoverable error occurred during processing the request.";

				case ("E_AuthMethod"):
					return "The authentication method is not supported.";
			}
			return "Unknown.";
		}

		//function to handle NodeEngine web service errors
		public static void ThrowSoapException(NodeErrorCode code,string message)
		{
			// Only the code's name and default description go into the detail; message becomes the
			// exception's own text.
			NodeFault f=new NodeFault(code);

			XmlDocument x=new XmlDocument();

			//create detail element
			XmlNode soapDetail = x.CreateNode(XmlNodeType.Element,SoapException.DetailElementName.Name,SoapException.DetailElementName.Namespace);
		
			// Detail layout is a faultdetail element holding errorcode and description, all in no
			// namespace, inside the standard SOAP detail element.
			XmlNode detailNode = x.CreateNode(XmlNodeType.Element,"faultdetail","");

			//add errorcode to fault
			XmlNode errorCode = x.CreateNode(XmlNodeType.Element,"errorcode","");
			errorCode.InnerText=f.ErrorCodeName;
			detailNode.AppendChild(errorCode);
			//add description to fault
			XmlNode description = x.CreateNode(XmlNodeType.Element,"description","");
			description.InnerText=f.Description;
			// The throw below reads HttpContext.Current.Request, so this method must run while an
			// HTTP request is being served. The request's raw URL becomes the fault actor, and the
			// fault code is Client.
			detailNode.AppendChild(description);
			//append detail object 
			soapDetail.AppendChild(detailNode);

			//throw client fault
			throw new SoapException(message,SoapException.ClientFaultCode,HttpContext.Current.Request.RawUrl,soapDetail);

		}

		/// <summary>
		/// Several members carry database error numbers as values, for example E_InvalidSQL is 170
		/// and E_AccessRight is 229. The int constructor does not read these values; it maps each
		/// number with its own case.
		/// </summary>
		public enum NodeErrorCode
		{
			E_RequestSuccessFull=0,
			E_UnknownUser=-1,
			E_Query=-2,
			E_InvalidParameter=8145,
			E_AccessRight=229,
			E_InternalError=-3,
			E_TransactionId=-4,
			E_UnknownMethod=-5,
			E_ServiceUnavailable=-6,
			E_AccessDenied=-7,
			E_InvalidToken=-8,
			E_TokenExpired=-9,
			E_FileNotFound=-10,
			E_ValidationFailed=-11,
			E_ServerBusy=-12,
			E_RowIdOutofRange=-13,
			E_FeatureUnsupported=-14,
			E_VersionMismatch=-15,
			E_InvalidFileName=-16,
			E_InvalidFileType=-17,
			E_InvalidDataFlow=-18,
			E_InvalidSQL=170,
			E_AuthMethod=-20
		}
		
	}

}
