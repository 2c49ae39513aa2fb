using System.Xml.Serialization;
using Microsoft.Web.Services;

namespace Fenrofen.Web.NodeEngine.cdxSecurity
{
	#region Enumerations

 
	/// <summary>
	/// The types of authentication method supported by CDX.  This corresponds to the enumeration
	/// AuthMethod in the cdx security schema.  The XmlType definition
	/// is needed during serialization otherwise the unique enumeration member names will get qualified by the CLR,
	/// which corrupts the serialized XML.
	/// </summary>
	[SoapType("AuthMethod", "http://exchangenetwork.net/schema/cdxSecurity.xsd")]
	public enum AuthMethod
	{
		/// <summary>
		/// These member names are written to the XML as they stand, so renaming or changing case
		/// alters the serialized value.
		/// </summary>
		password,
		digest,
		certificate,
		SAML
	}

	#endregion

}
