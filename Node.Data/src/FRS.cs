/*
 * Answers a facility search by running the FRS_GetFacilityData stored procedure, turning the
 * returned tables into nested objects and writing them to a new XML file whose path is returned.
 * ProcessRequest maps the method name to a search field. The second GetFacilityData overload
 * builds eight SQL parameters. LoadRelationships links the result tables through the
 * StateFacilityIdentifier column, and PopulateFacilitySiteList walks each facility row and its
 * child rows. The nested wrapper classes and enums carry XmlSerializer attributes that fix element
 * names, element order and enum text in the output. The connection string and output folder prefix
 * are kept in instance fields from ProcessRequest until the database call and the file write.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Diagnostics;
using Microsoft.ApplicationBlocks.Data;

namespace Node.Data
{
	/// <summary>
	/// This class has both funcitons and object defininations in support of
	/// a node that exposes the functionality of GetFacilityData as a NODE DataFlowRequestProcessor (NODE.DF.WS).
	/// </summary>
	public sealed class FRS : IDataFlowRequestProcessor
	{
		#region "Constructors"

		/// <summary>
		/// Prefix of every DataRelation name. LoadRelationships joins it to the child table's name,
		/// and PopulateFacilitySiteList joins it to the suffixes e1 to e8 when it asks for child
		/// rows. Both sides must therefore use this same prefix.
		/// </summary>
		private const string RELATIONSHIPNAME = "Rel";
		/// <summary>
		/// Search field chosen from the method name. Error marks an unrecognised name and stops
		/// ProcessRequest before any database work.
		/// </summary>
		private enum FRSByValues { Name, Locality, County, Zip, ChangeDate, Error };

		/// <summary>
		/// Connection string of the latest ProcessRequest call, which GetFacilityData reads when it
		/// runs the stored procedure. Two requests running at once on one instance would share this
		/// field.
		/// </summary>
		private string m_conn;
		/// <summary>
		/// Output folder prefix of the latest call. SerializeObject appends a GUID file name
		/// straight onto it.
		/// </summary>
		private string m_path;

		public FRS()
		{ }

		#endregion

		#region "IDataFlowRequestProcessor implementation"

		/// <summary>
		/// parameters[0] is the state code and parameters[1] is the search value, so the array
		/// needs at least two entries or an IndexOutOfRangeException is thrown. rowId and maxRows
		/// are passed to the procedure unchanged. Returns the path of the written XML file, or an
		/// empty string for an unknown method name.
		/// </summary>
		public string ProcessRequest(string connectionString, string serializationPath, string methodName, int rowId, int maxRows, string[] parameters)
		{
			m_conn = connectionString;
			m_path = serializationPath;
			// For example, " GetFacilityByZipCode" is trimmed and lowercased to
			// getfacilitybyzipcode and yields Zip. A null method name throws inside the lookup.
			FRSByValues frsb = GetFRSByValue(methodName);
			// An unknown name returns an empty string instead of a file path, and no database call
			// is made. The two fields above have already been overwritten by then.
			if (frsb == FRSByValues.Error)
			{ return string.Empty; }
			string stateUSPSCode = parameters[0];
			string val = parameters[1];

			// A SqlException, or a failure to write the file, reaches the caller.
			FacilitySiteList fsList = GetFacilityData(frsb, val, stateUSPSCode, rowId, maxRows);
			// The returned string is the full name of the file just written, not the XML itself.
			return fsList.SerializeObject(m_path);
		}

		/// <summary>
		/// Matching ignores case and surrounding spaces, because the name is lowercased and trimmed
		/// before the lookup. The case numbers in the switch are positions in byValue, so the array
		/// order and the switch must change together.
		/// </summary>
		private static FRSByValues GetFRSByValue(string methodName)
		{
			string[] byValue = { 
                                   "getfacilitybyname", 
				               "getfacilitybylocalityname", 
				               "getfacilitybycountyname", 
				               "getfacilitybyzipcode", 
				               "getfacilitybychangedate" };
			// Array.IndexOf returns -1 for a name not in the list, and -1 falls through to the
			// default case.
			int index = Array.IndexOf(byValue, methodName.ToLower().Trim());
			switch (index)
			{
				case 0:
					return FRSByValues.Name;
				case 1:
					return FRSByValues.Locality;
				case 2:
					return FRSByValues.County;
				case 3:
					return FRSByValues.Zip;
				case 4:
					return FRSByValues.ChangeDate;
				default:
					return FRSByValues.Error;
			}
		}

		/// <summary>
		/// this method is a wraper to select the parameters used for GetFacilityData
		/// whch populates and returns a data set of FRS data for the match
		/// </summary>
		private FacilitySiteList GetFacilityData(FRSByValues byValue, string val, string stateUSPSCode, int rowId, int maxRows)
		{
			// Puts the search value into exactly one of the five filter slots and passes empty
			// strings for the rest; the next overload turns those into DBNull. For example, Zip
			// with "98501" gives only @Zip a value. The default branch uses the same mapping as
			// Name.
			switch (byValue)
			{
				case FRSByValues.Name:
					return GetFacilityData(val, string.Empty, string.Empty, string.Empty, string.Empty, stateUSPSCode, rowId, maxRows);
				case FRSByValues.Locality:
					return GetFacilityData(string.Empty, val, string.Empty, string.Empty, string.Empty, stateUSPSCode, rowId, maxRows);
				case FRSByValues.County:
					return GetFacilityData(string.Empty, string.Empty, val, string.Empty, string.Empty, stateUSPSCode, rowId, maxRows);
				case FRSByValues.Zip:
					return GetFacilityData(string.Empty, string.Empty, string.Empty, val, string.Empty, stateUSPSCode, rowId, maxRows);
				case FRSByValues.ChangeDate:
					return GetFacilityData(string.Empty, string.Empty, string.Empty, string.Empty, val, stateUSPSCode, rowId, maxRows);
				default:
					return GetFacilityData(val, string.Empty, string.Empty, string.Empty, string.Empty, stateUSPSCode, rowId, maxRows);
			}
		}

		/// <summary>
		/// Takes the state code and one of the name, locality, county, zip or
		/// change date and returns a data set of FRS entries matching.  
		/// Parameters not needed should be passed in as string.Empty.
		/// </summary>
		/// <param name="facilityName">max length 80</param>
		/// <param name="localityName">max length 60</param>
		/// <param name="countyName">max length 35</param>
		/// <param name="zipCode">max length 14</param>
		/// <param name="changeDate">max length y2k compliant</param>
		private FacilitySiteList GetFacilityData(string facilityName,
			string localityName,
			string countyName,
			string zipCode,
			string changeDate,
			string stateUSPSCode,
			int rowId, int maxRows)
		{

			// Starts empty, so a null DataSet still yields a list. Its FacilitySiteAllDetails
			// array stays null, and the list serializes with no facility elements.
			FacilitySiteList fsList = new FacilitySiteList();
			try
			{
				// Each of the five filters is sent as DBNull when its argument equals
				// string.Empty, and otherwise as NVarChar of a fixed size. An empty search value
				// therefore leaves all five filters null.
				SqlParameter[] parms = new SqlParameter[8];
				// Name
				if (facilityName == string.Empty)
				{ parms[0] = new SqlParameter("@Name", DBNull.Value); }
				else
				{
					parms[0] = new SqlParameter("@Name", SqlDbType.NVarChar, 80);
					parms[0].Value = facilityName;
				}
				// Locality
				if (localityName == string.Empty)
				{ parms[1] = new SqlParameter("@Locality", DBNull.Value); }
				else
				{
					parms[1] = new SqlParameter("@Locality", SqlDbType.NVarChar, 60);
					parms[1].Value = localityName;
				}
				// County
				if (countyName == string.Empty)
				{ parms[2] = new SqlParameter("@County", DBNull.Value); }
				else
				{
					parms[2] = new SqlParameter("@County", SqlDbType.NVarChar, 35);
					parms[2].Value = countyName;
				}
				// Zip
				if (zipCode == string.Empty)
				{ parms[3] = new SqlParameter("@Zip", DBNull.Value); }
				else
				{
					parms[3] = new SqlParameter("@Zip", SqlDbType.NVarChar, 14);
					parms[3].Value = zipCode;
				}
				//Date
				if (changeDate == string.Empty)
				{ parms[4] = new SqlParameter("@ChangeDate", DBNull.Value); }
				else
				{
					// The change date is sent as text of up to 10 characters rather than as a date
					// type, so the procedure receives the caller's text as it is.
					parms[4] = new SqlParameter("@ChangeDate", SqlDbType.NVarChar, 10);
					parms[4].Value = changeDate;
				}
				// State - required so default to WA
				if (stateUSPSCode == string.Empty || stateUSPSCode.Length < 2)
				{
					// An empty or one-character state code is replaced by "WA"; a code of two or
					// more characters is passed on. A null code gets past the empty check and
					// throws NullReferenceException at the Length test.
					parms[5] = new SqlParameter("@StateUSPSCode", SqlDbType.NVarChar, 2);
					parms[5].Value = "WA";
				}
				else
				{
					parms[5] = new SqlParameter("@StateUSPSCode", SqlDbType.NVarChar, 2);
					parms[5].Value = stateUSPSCode;
				}
				// The paging values go to @rowId and @maxRows unchanged; no range check is made
				// here.
				parms[6] = new SqlParameter("@rowId", SqlDbType.Int);
				parms[6].Value = rowId;

				parms[7] = new SqlParameter("@maxRows", SqlDbType.Int);
				parms[7].Value = maxRows;

				// SqlHelper fills the DataSet through a data adapter, which names the result
				// tables Table, Table1, Table2 and so on, in the order the procedure returns them.
				// LoadRelationships relies on that naming.
				DataSet ds = SqlHelper.ExecuteDataset(m_conn, CommandType.StoredProcedure, "FRS_GetFacilityData", parms);
				// When no DataSet comes back, the empty list created above is returned.
				if (ds != null)
				{
					// The relations must exist before PopulateFacilitySiteList runs, because it
					// reaches every child table only through GetChildRows.
					LoadRelationships(ref ds, "StateFacilityIdentifier");
					fsList = PopulateFacilitySiteList(fsList, ref ds);
				}
			}
			catch (SqlException ex)
			{ EventLog.WriteEntry("NODE", ex.Message); throw; }
			return fsList;
		}

		/// <summary>
		/// Treats the first table as the parent and relates each later table to it on pkColumn.
		/// Every table name first loses its first four characters: Table becomes e, Table1 becomes
		/// e1, Table8 becomes e8. The relations are thus named Rele1 to Rele8, the names
		/// PopulateFacilitySiteList asks for. A child table without pkColumn yields a null column,
		/// and building its relation name then throws.
		/// </summary>
		private void LoadRelationships(ref DataSet ds, string pkColumn)
		{
			DataColumn parentCol = null;
			DataColumn childCol = null;
			foreach (DataTable dt in ds.Tables)
			{
				// The renaming applies to every table, the parent included. A name shorter than
				// four characters would make Substring throw.
				dt.TableName = dt.TableName.Substring(4);
				// parentCol is set only once, from the first table in ds.Tables; every later table
				// becomes a child.
				if (parentCol == null)
				{ parentCol = dt.Columns[pkColumn]; }
				else
				{
					childCol = dt.Columns[pkColumn];
					// The relation name is the prefix plus the renamed child table, so Rel plus e2
					// gives Rele2.
					DataRelation relation = new DataRelation(RELATIONSHIPNAME + childCol.Table.TableName, parentCol, childCol);
					ds.Relations.Add(relation);
				}
			}
		}

		#endregion

		/// <summary>
		/// Handler for the wrapper on the DataSet to convert it to a serializable type
		/// </summary>
		private FacilitySiteList PopulateFacilitySiteList(FacilitySiteList fsList, ref DataSet ds)
		{
			// Collects one FacilitySiteAllDetails for each row of the first table, in the row
			// order the procedure returned.
			ArrayList faclist = new ArrayList();
			// Tables[0] is the parent table from LoadRelationships. Its rows become facilities,
			// and all other tables are read only as their children.
			foreach (DataRow facilityRow in ds.Tables[0].Rows)
			{
				// LastReportedDate has no Specified flag, so it is always written. A null or
				// unparsable column becomes DateTime.MinValue through FormatDBNullDateTime.
				FacilitySiteAllDetails facilitySite = new FacilitySiteAllDetails();
				//populate facility details
				facilitySite.LastReportedDate = FormatDBNullDateTime(facilityRow["LastReportedDate"]);
				facilitySite.SourceOfData = FormatDBNullString(facilityRow["DataSourceName"]);
				facilitySite.StateFacilityIdentifier = FormatDBNullString(facilityRow["StateFacilityIdentifier"]);
				facilitySite.StateFacilitySystemAcronymName = FormatDBNullString(facilityRow["StateFacilitySystemAcronymName"]);

				FacilitySiteDataType facilitySiteData = new FacilitySiteDataType();
				facilitySiteData.FacilityRegistryIdentifier = FormatDBNullString(facilityRow["FacilityRegistryIdentifier"]);
				facilitySiteData.FacilitySiteName = FormatDBNullString(facilityRow["FacilitySiteName"]);
				facilitySiteData.FacilitySiteTypeName = FormatDBNullString(facilityRow["FacilitySiteTypeName"]);
				// The Specified flag decides whether XmlSerializer writes the indicator element at
				// all. A null column leaves the flag false, so the element is omitted. A non-null
				// value is converted, and any value other than Y becomes N.
				if (facilityRow["FederalFacilityIndicator"] == DBNull.Value)
				{ facilitySiteData.FederalFacilityIndicatorSpecified = false; }
				else
				{
					facilitySiteData.FederalFacilityIndicator = ConvertToYesNoIndicatorDataType(facilityRow["FederalFacilityIndicator"]);
					facilitySiteData.FederalFacilityIndicatorSpecified = true; 
				}
				if (facilityRow["TribalLandIndicator"] == DBNull.Value)
				{ facilitySiteData.TribalLandIndicatorSpecified = false; }
				else
				{
					facilitySiteData.TribalLandIndicator = ConvertToYesNoIndicatorDataType(facilityRow["TribalLandIndicator"]);
					facilitySiteData.TribalLandIndicatorSpecified = true; 
				}
				facilitySiteData.TribalLandName = FormatDBNullString(facilityRow["TribalLandName"]);
				facilitySiteData.CongressionalDistrictNumber = FormatDBNullString(facilityRow["CongressionalDistrictNumber"]);
				facilitySiteData.LegislativeDistrictNumber = FormatDBNullString(facilityRow["LegislativeDistrictNumber"]);
				facilitySiteData.HUCCode = FormatDBNullString(facilityRow["HUCCode"]);
				facilitySite.FacilitySite = facilitySiteData;

				// The location address is always attached, even when every column is null. In that
				// case its elements are empty strings.
				LocationAddressDataType lad = new LocationAddressDataType();
				lad.LocationAddressText = FormatDBNullString(facilityRow["LocationAddressText"]);
				lad.SupplementalLocationText = FormatDBNullString(facilityRow["SupplementalLocationText"]);
				lad.LocalityName = FormatDBNullString(facilityRow["LocalityName"]);
				lad.CountyStateFIPSCode = FormatDBNullString(facilityRow["CountyStateFIPSCode"]);
				lad.CountyName = FormatDBNullString(facilityRow["CountyName"]);
				lad.StateUSPSCode = FormatDBNullString(facilityRow["StateUSPSCode"]);
				lad.StateName = FormatDBNullString(facilityRow["StateName"]);
				lad.CountryName = FormatDBNullString(facilityRow["CountryName"]);
				lad.LocationZIPCode = FormatDBNullString(facilityRow["LocationZIPCode"]);
				lad.LocationDescriptionText = FormatDBNullString(facilityRow["LocationDescriptionText"]);
				facilitySite.LocationAddress = lad;

				ArrayList enviroItems = new ArrayList();
				// Child rows in Rele2 are read as environmental interests. A facility with none
				// gets an empty array, and the flattened XmlElement field then writes nothing for
				// it.
				foreach (DataRow environs in facilityRow.GetChildRows(RELATIONSHIPNAME + "e2"))
				{
					EnvironmentalInterest enviro = new EnvironmentalInterest();
					enviro.InformationSystemAcronymName = FormatDBNullString(environs["InformationSystemAcronymName"]);
					enviro.InformationSystemIdentifier = FormatDBNullString(environs["InformationSystemIdentifier"]);
					enviro.EnvironmentalInterestTypeText = FormatDBNullString(environs["EnvironmentalInterestTypeText"]);
					// Any non-null value other than S, after trimming and uppercasing, becomes F.
					if (environs["FederalStateInterestIndicator"] == DBNull.Value)
					{ enviro.FederalStateInterestIndicatorSpecified = false; }
					else 
					{
						enviro.FederalStateInterestIndicator = ConvertToFederalStateIndicatorDataType(environs["FederalStateInterestIndicator"]);
						enviro.FederalStateInterestIndicatorSpecified = true; 
					}
					// Start and end dates are written only when their columns are non-null.
					// DataType date on the field writes only the date part.
					if (environs["EnvironmentalInterestStartDate"] == DBNull.Value)
					{ enviro.EnvironmentalInterestStartDateSpecified = false; }
					else 
					{
						enviro.EnvironmentalInterestStartDate = FormatDBNullDateTime(environs["EnvironmentalInterestStartDate"]);
						enviro.EnvironmentalInterestStartDateSpecified = true; 
					}
					enviro.InterestStartDateQualifierText = FormatDBNullString(environs["InterestStartDateQualifierText"]);
					if (environs["EnvironmentalInterestEndDate"] == DBNull.Value)
					{ enviro.EnvironmentalInterestEndDateSpecified = false; }
					else 
					{
						enviro.EnvironmentalInterestEndDate = FormatDBNullDateTime(environs["EnvironmentalInterestEndDate"]);
						enviro.EnvironmentalInterestEndDateSpecified = true; 
					}
					enviro.InterestEndDateQualifierText = FormatDBNullString(environs["InterestEndDateQualifierText"]);
					enviroItems.Add(enviro);
				}
				// ArrayList.ToArray(Type) gives a typed array the serializer can handle. The same
				// pattern closes each child loop below.
				facilitySite.EnvironmentalInterestDetails = (EnvironmentalInterest[])enviroItems.ToArray(typeof(EnvironmentalInterest));

				//there can and can only be one
				DataRow[] dr = facilityRow.GetChildRows(RELATIONSHIPNAME + "e1");
				// Only the first related row is used, and any further rows in Rele1 are ignored.
				// With no row, AlternativeNameInfo stays null and is left out of the XML.
				if (dr.Length > 0)
				{
					AltNameDataType alt = new AltNameDataType();
					alt.AlternativeName = FormatDBNullString(dr[0]["AlternativeName"]);
					alt.AlternativeNameTypeText = FormatDBNullString(dr[0]["AlternativeNameTypeText"]);
					facilitySite.AlternativeNameInfo = alt;
				}

				//there can and can only be one
				DataRow[] maddr = facilityRow.GetChildRows(RELATIONSHIPNAME + "e5");
				// The facility mailing address from Rele5 follows the same rule: only the first
				// row is used, and the field stays null and is omitted when there is none.
				if (maddr.Length > 0)
				{
					MailingAddressDataType mailad = new MailingAddressDataType();
					mailad.MailingAddressText = FormatDBNullString(maddr[0]["MailingAddressText"]);
					mailad.SupplementalAddressText = FormatDBNullString(maddr[0]["SupplementalAddressText"]);
					mailad.MailingAddressCityName = FormatDBNullString(maddr[0]["MailingAddressCityName"]);
					mailad.MailingAddressStateUSPSCode = FormatDBNullString(maddr[0]["MailingAddressStateUSPSCode"]);
					mailad.MailingAddressStateName = FormatDBNullString(maddr[0]["MailingAddressStateName"]);
					mailad.MailingAddressCountryName = FormatDBNullString(maddr[0]["MailingAddressCountryName"]);
					mailad.MailingAddressZIPCode = FormatDBNullString(maddr[0]["MailingAddressZIPCode"]);
					facilitySite.MailingAddress = mailad;
				}

				ArrayList sicCodes = new ArrayList();
				foreach (DataRow sic in facilityRow.GetChildRows(RELATIONSHIPNAME + "e8"))
				{
					// Rows with a null SICCode are skipped entirely rather than written with an
					// empty code.
					if (sic["SICCode"] != DBNull.Value)
					{
						SICCodeDetails sicDetails = new SICCodeDetails();
						// Short codes are padded on the right with zeros to four characters, so
						// "123" becomes "1230". The indicator is always flagged as specified, so a
						// null indicator column is written as UNKNOWN.
						sicDetails.SICCode = FormatDBNullSICCode(sic["SICCode"]);
						sicDetails.SICPrimaryIndicator = ConvertToPrimaryIndicatorDataType(sic["SICPrimaryIndicator"]);
						sicDetails.SICPrimaryIndicatorSpecified = true;
						sicCodes.Add(sicDetails);
					}
				}
				facilitySite.SICCodeDetails = (SICCodeDetails[])sicCodes.ToArray(typeof(SICCodeDetails));

				ArrayList naicsCodes = new ArrayList();
				foreach (DataRow naic in facilityRow.GetChildRows(RELATIONSHIPNAME + "e6"))
				{
					if (naic["NAICSCode"] != DBNull.Value) 
					{
						NAICSCodeDetails naicDetails = new NAICSCodeDetails();
						// NAICS codes are padded on the right to six characters, so "1234" becomes
						// "123400". As with SIC, null codes are skipped and the indicator is
						// always written.
						naicDetails.NAICSCode = FormatDBNullNAICSCode(naic["NAICSCode"]);
						naicDetails.NAICSPrimaryIndicator = ConvertToPrimaryIndicatorDataType(naic["NAICSPrimaryIndicator"]);
						naicDetails.NAICSPrimaryIndicatorSpecified = true;
						naicsCodes.Add(naicDetails);
					}
				}
				facilitySite.NAICSCodeDetails = (NAICSCodeDetails[])naicsCodes.ToArray(typeof(NAICSCodeDetails));

				ArrayList individuals = new ArrayList();
				// Each row in Rele4 becomes one IndividualDetails, with affiliation, contact, name
				// and mailing address all taken from that same row.
				foreach (DataRow ind in facilityRow.GetChildRows(RELATIONSHIPNAME + "e4"))
				{
					IndividualDetails indDetail = new IndividualDetails();

					AffiliationDataType aff = new AffiliationDataType();
					aff.AffiliationTypeText = FormatDBNullString(ind["AffiliationTypeText"]);
					// The affiliation dates are assigned only for non-null columns.
					if (ind["AffiliationStartDate"] != DBNull.Value)
					{ aff.AffiliationStartDate = FormatDBNullDateTime(ind["AffiliationStartDate"]); aff.AffiliationStartDateSpecified = true; }
					if (ind["AffiliationEndDate"] != DBNull.Value)
					{ aff.AffiliationEndDate = FormatDBNullDateTime(ind["AffiliationEndDate"]); aff.AffiliationEndDateSpecified = true; }
					indDetail.Affiliation = aff;

					PhoneFaxEmailDataType pfe = new PhoneFaxEmailDataType();
					pfe.EmailAddressText = FormatDBNullString(ind["EmailAddressText"]);
					pfe.TelephoneNumber = FormatDBNullString(ind["TelephoneNumber"]);
					pfe.PhoneExtension = FormatDBNullString(ind["PhoneExtension"]);
					pfe.FaxNumber = FormatDBNullString(ind["FaxNumber"]);
					pfe.AlternateTelephoneNumber = FormatDBNullString(ind["AlternateTelephoneNumber"]);
					indDetail.PhoneFaxEmail = pfe;

					IndividualDataType individual = new IndividualDataType();
					individual.IndividualFullName = FormatDBNullString(ind["IndividualFullName"]);
					individual.IndividualTitleText = FormatDBNullString(ind["IndividualTitleText"]);
					indDetail.Individual = individual;

					MailingAddressDataType mailingAddress = new MailingAddressDataType();
					mailingAddress.MailingAddressText = FormatDBNullString(ind["MailingAddressText"]);
					mailingAddress.SupplementalAddressText = FormatDBNullString(ind["SupplementalAddressText"]);
					mailingAddress.MailingAddressCityName = FormatDBNullString(ind["MailingAddressCityName"]);
					mailingAddress.MailingAddressStateUSPSCode = FormatDBNullString(ind["MailingAddressStateUSPSCode"]);
					mailingAddress.MailingAddressStateName = FormatDBNullString(ind["MailingAddressStateName"]);
					mailingAddress.MailingAddressCountryName = FormatDBNullString(ind["MailingAddressCountryName"]);
					mailingAddress.MailingAddressZIPCode = FormatDBNullString(ind["MailingAddressZIPCode"]);
					indDetail.MailingAddress = mailingAddress;
					individuals.Add(indDetail);
				}
				facilitySite.IndividualDetails = (IndividualDetails[])individuals.ToArray(typeof(IndividualDetails));

				ArrayList organizations = new ArrayList();
				// Organizations from Rele7 follow the individual pattern, with an organization
				// block in place of the individual's name block.
				foreach (DataRow org in facilityRow.GetChildRows(RELATIONSHIPNAME + "e7"))
				{
					OrganizationDetails orgDetail = new OrganizationDetails();
					AffiliationDataType aff = new AffiliationDataType();
					aff.AffiliationTypeText = FormatDBNullString(org["AffiliationTypeText"]);
					if (org["AffiliationStartDate"] != DBNull.Value)
					{ aff.AffiliationStartDate = DateTime.Parse((string)org["AffiliationStartDate"]); aff.AffiliationStartDateSpecified = true; }
					if (org["AffiliationEndDate"] != DBNull.Value)
					{ aff.AffiliationEndDate = DateTime.Parse((string)org["AffiliationEndDate"]); aff.AffiliationEndDateSpecified = true; }
					orgDetail.Affiliation = aff;

					PhoneFaxEmailDataType pfe = new PhoneFaxEmailDataType();
					pfe.EmailAddressText = FormatDBNullString(org["EmailAddressText"]);
					pfe.TelephoneNumber = FormatDBNullString(org["TelephoneNumber"]);
					pfe.PhoneExtension = FormatDBNullString(org["PhoneExtension"]);
					pfe.FaxNumber = FormatDBNullString(org["FaxNumber"]);
					pfe.AlternateTelephoneNumber = FormatDBNullString(org["AlternateTelephoneNumber"]);
					orgDetail.PhoneFaxEmail = pfe;

					OrganizationDataType od = new OrganizationDataType();
					od.OrganizationFormalName = FormatDBNullString(org["OrganizationFormalName"]);
					// A null DUNS number leaves the field null, and XmlSerializer leaves a null
					// field out. The other organization strings become empty strings and are
					// written as empty elements.
					if (org["OrganizationDUNSNumber"] != DBNull.Value)
					{ od.OrganizationDUNSNumber = FormatDBNullString(org["OrganizationDUNSNumber"]); }
					od.OrganizationTypeText = FormatDBNullString(org["OrganizationTypeText"]);
					od.EmployerIdentifier = FormatDBNullString(org["EmployerIdentifier"]);
					od.StateBusinessIdentifier = FormatDBNullString(org["StateBusinessIdentifier"]);
					od.UltimateParentName = FormatDBNullString(org["UltimateParentName"]);
					od.UltimateParentDUNSNumber = FormatDBNullString(org["UltimateParentDUNSNumber"]);
					orgDetail.Organization = od;

					MailingAddressDataType mailingAddress = new MailingAddressDataType();
					mailingAddress.MailingAddressText = FormatDBNullString(org["MailingAddressText"]);
					mailingAddress.SupplementalAddressText = FormatDBNullString(org["SupplementalAddressText"]);
					mailingAddress.MailingAddressCityName = FormatDBNullString(org["MailingAddressCityName"]);
					mailingAddress.MailingAddressStateUSPSCode = FormatDBNullString(org["MailingAddressStateUSPSCode"]);
					mailingAddress.MailingAddressStateName = FormatDBNullString(org["MailingAddressStateName"]);
					mailingAddress.MailingAddressCountryName = FormatDBNullString(org["MailingAddressCountryName"]);
					mailingAddress.MailingAddressZIPCode = FormatDBNullString(org["MailingAddressZIPCode"]);
					orgDetail.MailingAddress = mailingAddress;
					organizations.Add(orgDetail);
				}
				facilitySite.OrganizationDetails = (OrganizationDetails[])organizations.ToArray(typeof(OrganizationDetails));

				//gracefully handle no geo coord
				DataRow[] cords = facilityRow.GetChildRows(RELATIONSHIPNAME + "e3");
				// Only the first Rele3 row is read. Without one, GeographicCoordinates stays null
				// and no coordinate element is written.
				if (cords.Length > 0)
				{
					GeographicCoordinateDataType geo = new GeographicCoordinateDataType();
					// Latitude and longitude have no Specified flag, so a null column leaves 0,
					// and 0 is still written. VerticalMeasure further down does have a flag and is
					// omitted when null.
					if (cords[0]["LatitudeMeasure"] != DBNull.Value)
					{ geo.LatitudeMeasure = FormatDBNullDecimal(cords[0]["LatitudeMeasure"]); }
					if (cords[0]["LongitudeMeasure"] != DBNull.Value)
					{ geo.LongitudeMeasure = FormatDBNullDecimal(cords[0]["LongitudeMeasure"]); }
					geo.HorizontalAccuracyMeasure = FormatDBNullString(cords[0]["HorizontalAccuracyMeasure"]);
					// Enum-typed columns are converted and flagged only when non-null. A null
					// column therefore omits the element instead of writing the converter's
					// fallback value.
					if (cords[0]["HorizontalCollectionMethodText"] != DBNull.Value)
					{ geo.HorizontalCollectionMethodText = ConvertToHorizontalMethodDataType(cords[0]["HorizontalCollectionMethodText"]); geo.HorizontalCollectionMethodTextSpecified = true; }
					if (cords[0]["HorizontalReferenceDatumName"] != DBNull.Value)
					{ geo.HorizontalReferenceDatumName = ConvertToHorizontalDatumDataType(cords[0]["HorizontalReferenceDatumName"]); geo.HorizontalReferenceDatumNameSpecified = true; }
					geo.SourceMapScaleNumber = FormatDBNullString(cords[0]["SourceMapScaleNumber"]);
					if (cords[0]["ReferencePointText"] != DBNull.Value)
					{ geo.ReferencePointText = ConvertToReferencePointDataType(cords[0]["ReferencePointText"]); geo.ReferencePointTextSpecified = true; }
					if (cords[0]["DataCollectionDate"] != DBNull.Value)
					{ geo.DataCollectionDate = FormatDBNullDateTime(cords[0]["DataCollectionDate"]); geo.DataCollectionDateSpecified = true; }
					if (cords[0]["GeometricTypeName"] != DBNull.Value)
					{ geo.GeometricTypeName = ConvertToGeometricDataType(cords[0]["GeometricTypeName"]); geo.GeometricTypeNameSpecified = true; }
					geo.LocationCommentsText = FormatDBNullString(cords[0]["LocationCommentsText"]);
					if (cords[0]["VerticalCollectionMethodText"] != DBNull.Value)
					{ geo.VerticalCollectionMethodText = ConvertToVerticalMethodDataType(cords[0]["VerticalCollectionMethodText"]); geo.VerticalCollectionMethodTextSpecified = true; }
					if (cords[0]["VerticalMeasure"] != DBNull.Value)
					{ geo.VerticalMeasure = FormatDBNullDecimal(cords[0]["VerticalMeasure"]); geo.VerticalMeasureSpecified = true; }
					geo.VerticalAccuracyMeasure = FormatDBNullString(cords[0]["VerticalAccuracyMeasure"]);
					if (cords[0]["VerticalReferenceDatumName"] != DBNull.Value)
					{ geo.VerticalReferenceDatumName = ConvertToVerticalDatumDataType(cords[0]["VerticalReferenceDatumName"]); geo.VerticalReferenceDatumNameSpecified = true; }
					geo.DataSourceName = FormatDBNullString(cords[0]["DataSourceName"]);
					geo.CoordinateDataSourceName = FormatDBNullString(cords[0]["CoordinateDataSourceName"]);
					geo.SubEntityIdentifier = FormatDBNullString(cords[0]["SubEntityIdentifier"]);
					if (cords[0]["SubEntityTypeName"] != DBNull.Value)
					{ geo.SubEntityTypeName = ConvertToSubEntityDataType(cords[0]["SubEntityTypeName"]); geo.SubEntityTypeNameSpecified = true; }
					facilitySite.GeographicCoordinates = geo;
				}
				faclist.Add(facilitySite);
			}
			// The array is assigned last, so an empty first table gives a zero-length array, which
			// serializes as no facility elements.
			fsList.FacilitySiteAllDetails = (FacilitySiteAllDetails[])faclist.ToArray(typeof(FacilitySiteAllDetails));
			return fsList;
		}

		/// <summary>
		/// Pads a code on the right with zeros to six characters after trimming: "" gives "000000"
		/// and " 12 " gives "120000". Codes of six or more characters are returned trimmed and
		/// otherwise unchanged. DBNull gives an empty string.
		/// </summary>
		private string FormatDBNullNAICSCode(object val)
		{
			if (val != DBNull.Value)
			{
				string s = val.ToString().Trim();
				if (s.Length < 6)
				{
					switch ( s.Length ) 
					{ 
						case 0:
							return "000000";
						case 1:
							return s + "00000";
						case 2:
							return s + "0000";
						case 3:
							return s + "000";
						case 4:
							return s + "00";
						case 5:
							return s + "0";
					}
					
				}
				return s;
			}
			return "";
		}

		/// <summary>
		/// Pads the same way as FormatDBNullNAICSCode, but to four characters: "7" gives "7000" and
		/// "" gives "0000". Longer codes pass through trimmed.
		/// </summary>
		private string FormatDBNullSICCode(object val)
		{
			if (val != DBNull.Value)
			{
				string s = val.ToString().Trim();
				if (s.Length < 4)
				{
					switch ( s.Length ) 
					{ 
						case 0:
							return "0000";
						case 1:
							return s + "000";
						case 2:
							return s + "00";
						case 3:
							return s + "0";
					}					
				}
				return s;
			}
			return "";
		}

		/// <summary>
		/// Parses the value's text under the current culture. Any exception returns
		/// DateTime.MinValue, so callers cannot tell a missing date from a malformed one. That
		/// covers DBNull, whose text is empty, and a null reference.
		/// </summary>
		private DateTime FormatDBNullDateTime(Object val)
		{
			try
			{
				return DateTime.Parse(val.ToString());
			}
			catch
			{
				//return an empty date to indicate problem
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Only the text Y, after trimming and uppercasing, gives Y. Anything else gives N,
		/// including an exception raised while reading the text.
		/// </summary>
		private YesNoIndicatorDataType ConvertToYesNoIndicatorDataType(Object val)
		{
			try
			{
				if (val.ToString().Trim().ToUpper() == "Y")
				{
					return YesNoIndicatorDataType.Y;
				}
				else
				{
					return YesNoIndicatorDataType.N;
				}
			}
			catch
			{ return YesNoIndicatorDataType.N; }
		}

		/// <summary>
		/// S, after trimming and uppercasing, gives S, and every other value gives F. Unlike the
		/// yes/no converter there is no catch, so a null reference throws.
		/// </summary>
		private FederalStateIndicatorDataType ConvertToFederalStateIndicatorDataType(Object val)
		{
			if (val.ToString().Trim().ToUpper() == "S")
			{
				return FederalStateIndicatorDataType.S;
			}
			else
			{
				return FederalStateIndicatorDataType.F;
			}

		}

		/// <summary>
		/// Returns the trimmed text, or an empty string for DBNull. XmlSerializer writes an empty
		/// string as an empty element, whereas it leaves a null string out.
		/// </summary>
		private string FormatDBNullString(Object val)
		{
			if (val != DBNull.Value)
			{
				return val.ToString().Trim();
			}
			else
			{ return string.Empty; }
		}

		/// <summary>
		/// Parses with decimal.Parse under the current culture, so text it cannot read throws.
		/// DBNull gives 0.
		/// </summary>
		private decimal FormatDBNullDecimal(Object val)
		{
			if (val != DBNull.Value)
			{
				return decimal.Parse(val.ToString());
			}
			else
			{ return 0; }
		}

		/// <summary>
		/// Matches the trimmed, uppercased text against the member names. Unknown text falls back
		/// to POINT.
		/// </summary>
		private GeometricDataType ConvertToGeometricDataType(Object val)
		{
			switch (val.ToString().ToUpper().Trim())
			{
				case "POINT": return GeometricDataType.POINT;
				case "LINE": return GeometricDataType.LINE;
				case "AREA": return GeometricDataType.AREA;
				case "REGION": return GeometricDataType.REGION;
				case "ROUTE": return GeometricDataType.ROUTE;
				default: return GeometricDataType.POINT;
			}
		}

		/// <summary>
		/// Null gives UNKNOWN, and text equal to PRIMARY after uppercasing and trimming gives
		/// PRIMARY. Any other text, an empty string included, gives SECONDARY.
		/// </summary>
		private PrimaryIndicatorDataType ConvertToPrimaryIndicatorDataType(Object val)
		{
			if (val == DBNull.Value)
			{ return PrimaryIndicatorDataType.UNKNOWN; }
			else if (val.ToString().ToUpper().Trim() == PrimaryIndicatorDataType.PRIMARY.ToString())
			{ return PrimaryIndicatorDataType.PRIMARY; }
			else
			{ return PrimaryIndicatorDataType.SECONDARY; }
		}

		/// <summary>
		/// Compares against the text ToString gives for the enum members, so renaming NAD27 or
		/// NAD83 changes which column text matches.
		/// </summary>
		private HorizontalDatumDataType ConvertToHorizontalDatumDataType(Object val)
		{
			// A null column gives NAD83, "NAD27" gives NAD27, "NAD83" gives NAD83, and every
			// other value gives WGS84.
			if (val == DBNull.Value)
			{
				return HorizontalDatumDataType.NAD83;
			}
			else if (val.ToString().ToUpper().Trim() == HorizontalDatumDataType.NAD27.ToString())
			{ return HorizontalDatumDataType.NAD27; }
			else if (val.ToString().ToUpper().Trim() == HorizontalDatumDataType.NAD83.ToString())
			{ return HorizontalDatumDataType.NAD83; }
			else
			{ return HorizontalDatumDataType.WGS84; }
		}

		/// <summary>
		/// The switch keys are the enum names without spaces or punctuation, not the spaced XmlEnum
		/// texts written to the XML. A column holding GPS CARRIER PHASE STATIC RELATIVE POSITION
		/// keeps its spaces after uppercasing, so it falls through to OTHER. Null also gives OTHER.
		/// </summary>
		private VerticalMethodDataType ConvertToVerticalMethodDataType(Object val)
		{
			if (val == DBNull.Value)
			{ return VerticalMethodDataType.OTHER; }

			switch (val.ToString().ToUpper().Trim())
			{
				case "GPSCARRIERPHASESTATICRELATIVEPOSITION": return VerticalMethodDataType.GPSCARRIERPHASESTATICRELATIVEPOSITION;
				case "GPSCARRIERPHASEKINEMATICRELATIVEPOSITION": return VerticalMethodDataType.GPSCARRIERPHASEKINEMATICRELATIVEPOSITION;
				case "GPSCODEPSEUDORANGEDIFFERENTIAL": return VerticalMethodDataType.GPSCODEPSEUDORANGEDIFFERENTIAL;
				case "GPSCODEPSEUDORANGEPRECISEPOSITION": return VerticalMethodDataType.GPSCODEPSEUDORANGEPRECISEPOSITION;
				case "GPSCODEPSEUDORANGESTANDARDPOSITIONSAOFF": return VerticalMethodDataType.GPSCODEPSEUDORANGESTANDARDPOSITIONSAOFF;
				case "GPSCODEPSEUDORANGESTANDARDPOSITIONSAON": return VerticalMethodDataType.GPSCODEPSEUDORANGESTANDARDPOSITIONSAON;
				case "CLASSICALSURVEYINGTECHNIQUES": return VerticalMethodDataType.CLASSICALSURVEYINGTECHNIQUES;
				case "ALTIMETRY": return VerticalMethodDataType.ALTIMETRY;
				case "PRECISELEVELINGBENCHMARK": return VerticalMethodDataType.PRECISELEVELINGBENCHMARK;
				case "LEVELINGNONBENCHMARKCONTROLPOINTS": return VerticalMethodDataType.LEVELINGNONBENCHMARKCONTROLPOINTS;
				case "TRIGONOMETRICLEVELING": return VerticalMethodDataType.TRIGONOMETRICLEVELING;
				case "PHOTOGRAMMETRIC": return VerticalMethodDataType.PHOTOGRAMMETRIC;
				case "TOPOGRAPHICMAPINTERPOLATION": return VerticalMethodDataType.TOPOGRAPHICMAPINTERPOLATION;
				default: return VerticalMethodDataType.OTHER;
			}
		}

		/// <summary>
		/// Unmatched text falls back to NAVD88. The spaced form MEAN SEA-LEVEL does not equal the
		/// key MEANSEALEVEL, so it also gives NAVD88.
		/// </summary>
		private VerticalDatumDataType ConvertToVerticalDatumDataType(Object val)
		{
			switch (val.ToString().ToUpper().Trim())
			{
				case "NAVD88": return VerticalDatumDataType.NAVD88;
				case "NGVD29": return VerticalDatumDataType.NGVD29;
				case "MEANSEALEVEL": return VerticalDatumDataType.MEANSEALEVEL;
				case "LOCALTIDALDATUM": return VerticalDatumDataType.LOCALTIDALDATUM;
				default: return VerticalDatumDataType.NAVD88;
			}
		}

		/// <summary>
		/// Null and unmatched text give UNKNOWN. Keys are the compressed member names, so spaced or
		/// punctuated text from a column does not match.
		/// </summary>
		private ReferencePointDataType ConvertToReferencePointDataType(Object val)
		{
			if (val == DBNull.Value)
			{ return ReferencePointDataType.UNKNOWN; }

			switch (val.ToString().ToUpper().Trim())
			{
				case "PLANTENTRANCEGENERAL": return ReferencePointDataType.PLANTENTRANCEGENERAL;
				case "OTHER": return ReferencePointDataType.OTHER;
				case "PLANTENTRANCEPERSONNEL": return ReferencePointDataType.PLANTENTRANCEPERSONNEL;
				case "PLANTENTRANCEFREIGHT": return ReferencePointDataType.PLANTENTRANCEFREIGHT;
				case "AIRRELEASESTACK": return ReferencePointDataType.AIRRELEASESTACK;
				case "AIRRELEASEVENT": return ReferencePointDataType.AIRRELEASEVENT;
				case "STORAGETANK": return ReferencePointDataType.STORAGETANK;
				case "WATERRELEASEPIPE": return ReferencePointDataType.WATERRELEASEPIPE;
				case "LAGOONORSETTLINGPOND": return ReferencePointDataType.LAGOONORSETTLINGPOND;
				case "LIQUIDWASTETREATMENTUNIT": return ReferencePointDataType.LIQUIDWASTETREATMENTUNIT;
				case "ATMOSPHERICEMISSIONSTREATMENTUNIT": return ReferencePointDataType.ATMOSPHERICEMISSIONSTREATMENTUNIT;
				case "SOLIDWASTETREATMENTDISPUNIT": return ReferencePointDataType.SOLIDWASTETREATMENTDISPUNIT;
				case "SOLIDWASTESTORAGEAREA": return ReferencePointDataType.SOLIDWASTESTORAGEAREA;
				case "LOADINGFACILITY": return ReferencePointDataType.LOADINGFACILITY;
				case "LOADINGAREACENTROID": return ReferencePointDataType.LOADINGAREACENTROID;
				case "PROCESSUNIT": return ReferencePointDataType.PROCESSUNIT;
				case "PROCESSUNITAREACENTROID": return ReferencePointDataType.PROCESSUNITAREACENTROID;
				case "ADMINISTRATIVEBUILDING": return ReferencePointDataType.ADMINISTRATIVEBUILDING;
				case "FACILITYCENTROID": return ReferencePointDataType.FACILITYCENTROID;
				case "NECORNEROFLANDPARCEL": return ReferencePointDataType.NECORNEROFLANDPARCEL;
				case "SECORNEROFLANDPARCEL": return ReferencePointDataType.SECORNEROFLANDPARCEL;
				case "NWCORNEROFLANDPARCEL": return ReferencePointDataType.NWCORNEROFLANDPARCEL;
				case "SWCORNEROFLANDPARCEL": return ReferencePointDataType.SWCORNEROFLANDPARCEL;
				case "CENTEROFFACILITY": return ReferencePointDataType.CENTEROFFACILITY;
				case "WELLHEADPROTECTIONAREA": return ReferencePointDataType.WELLHEADPROTECTIONAREA;
				case "WATERMONITORINGSTATION": return ReferencePointDataType.WATERMONITORINGSTATION;
				case "INTAKEPIPE": return ReferencePointDataType.INTAKEPIPE;
				case "WELL": return ReferencePointDataType.WELL;
				case "AIRMONITORINGSTATION": return ReferencePointDataType.AIRMONITORINGSTATION;
				case "WATERWELL": return ReferencePointDataType.WATERWELL;
				case "SPRING": return ReferencePointDataType.SPRING;
				case "SOURCEWATERAREA": return ReferencePointDataType.SOURCEWATERAREA;
				case "POTENTIALCONTAMINANTSOURCE": return ReferencePointDataType.POTENTIALCONTAMINANTSOURCE;
				case "SOURCEWATERPROTECTIONAREA": return ReferencePointDataType.SOURCEWATERPROTECTIONAREA;
				case "SLUDGEFIELD": return ReferencePointDataType.SLUDGEFIELD;
				case "INCINERATOR": return ReferencePointDataType.INCINERATOR;
				case "EMERGENCYOVERFLOW": return ReferencePointDataType.EMERGENCYOVERFLOW;
				case "COMBINEDANIMALFEEDOPERATIONCAFO": return ReferencePointDataType.COMBINEDANIMALFEEDOPERATIONCAFO;
				default: return ReferencePointDataType.UNKNOWN;
			}
		}

		/// <summary>
		/// Keys are the compressed member names, including BOUNDRYPOINT as spelled in the enum.
		/// Unmatched text gives SAMPLINGPOINT.
		/// </summary>
		private SubEntityDataType ConvertToSubEntityDataType(Object val)
		{
			switch (val.ToString().ToUpper().Trim())
			{
				case "POINTOFRECORD": return SubEntityDataType.POINTOFRECORD;
				case "BOUNDRYPOINT": return SubEntityDataType.BOUNDRYPOINT;
				case "SAMPLINGPOINT": return SubEntityDataType.SAMPLINGPOINT;
				case "ENDOFDISCHARGEPOINT": return SubEntityDataType.ENDOFDISCHARGEPOINT;
				case "WELLHEAD": return SubEntityDataType.WELLHEAD;
				case "TRANSECTORIGIN": return SubEntityDataType.TRANSECTORIGIN;
				case "GRIDORIGIN": return SubEntityDataType.GRIDORIGIN;
				case "STACK": return SubEntityDataType.STACK;
				case "SPILLS": return SubEntityDataType.SPILLS;
				case "SLUDGE": return SubEntityDataType.SLUDGE;
				case "LANDFILL": return SubEntityDataType.LANDFILL;
				case "EMERGENCYOVERFLOW": return SubEntityDataType.EMERGENCYOVERFLOW;
				case "INCINERATOR": return SubEntityDataType.INCINERATOR;
				default: return SubEntityDataType.SAMPLINGPOINT;
			}
		}

		/// <summary>
		/// Null and unmatched text give UNKNOWN. The keys lack the hyphens, slashes and plus signs
		/// of the XML texts, so ZIP+4 CENTROID read from a column would not match ZIP4CENTROID.
		/// </summary>
		private HorizontalMethodDataType ConvertToHorizontalMethodDataType(Object val)
		{
			if (val == DBNull.Value)
			{ return HorizontalMethodDataType.UNKNOWN; }

			switch (val.ToString().Trim().ToUpper())
			{
				case "ADDRESSMATCHINGBLOCKFACE": return HorizontalMethodDataType.ADDRESSMATCHINGBLOCKFACE;
				case "ADDRESSMATCHINGDIGITIZED": return HorizontalMethodDataType.ADDRESSMATCHINGDIGITIZED;
				case "ADDRESSMATCHINGHOUSENUMBER": return HorizontalMethodDataType.ADDRESSMATCHINGHOUSENUMBER;
				case "ADDRESSMATCHINGNEARESTINTERSECTION": return HorizontalMethodDataType.ADDRESSMATCHINGNEARESTINTERSECTION;
				case "ADDRESSMATCHINGOTHER": return HorizontalMethodDataType.ADDRESSMATCHINGOTHER;
				case "ADDRESSMATCHINGPRIMARYNAME": return HorizontalMethodDataType.ADDRESSMATCHINGPRIMARYNAME;
				case "ADDRESSMATCHINGSTREETCENTERLINE": return HorizontalMethodDataType.ADDRESSMATCHINGSTREETCENTERLINE;
				case "CENSUSBLOCKGROUP1990CENTROID": return HorizontalMethodDataType.CENSUSBLOCKGROUP1990CENTROID;
				case "CENSUSBLOCKTRACT1990CENTROID": return HorizontalMethodDataType.CENSUSBLOCKTRACT1990CENTROID;
				case "CENSUSBLOCK1990CENTROID": return HorizontalMethodDataType.CENSUSBLOCK1990CENTROID;
				case "CENSUSOTHER": return HorizontalMethodDataType.CENSUSOTHER;
				case "CLASSICALSURVEYINGTECHNIQUES": return HorizontalMethodDataType.CLASSICALSURVEYINGTECHNIQUES;
				case "GPSUNSPECIFIED": return HorizontalMethodDataType.GPSUNSPECIFIED;
				case "GPSCARRIERPHASEKINEMATICRELATIVEPOSITION": return HorizontalMethodDataType.GPSCARRIERPHASEKINEMATICRELATIVEPOSITION;
				case "GPSCARRIERPHASESTATICRELATIVEPOSITION": return HorizontalMethodDataType.GPSCARRIERPHASESTATICRELATIVEPOSITION;
				case "GPSCODEPSEUDORANGEDIFFERENTIAL": return HorizontalMethodDataType.GPSCODEPSEUDORANGEDIFFERENTIAL;
				case "GPSCODEPSEUDORANGEPRECISEPOSITION": return HorizontalMethodDataType.GPSCODEPSEUDORANGEPRECISEPOSITION;
				case "GPSCODEPSEUDORANGESTANDARDPOSITIONSAOFF": return HorizontalMethodDataType.GPSCODEPSEUDORANGESTANDARDPOSITIONSAOFF;
				case "GPSCODEPSEUDORANGESTANDARDPOSITIONSAON": return HorizontalMethodDataType.GPSCODEPSEUDORANGESTANDARDPOSITIONSAON;
				case "GPSWITHCANADIANACTIVECONTROLSYSTEM": return HorizontalMethodDataType.GPSWITHCANADIANACTIVECONTROLSYSTEM;
				case "INTERPOLATIONDIGITALMAPSRCETIGER": return HorizontalMethodDataType.INTERPOLATIONDIGITALMAPSRCETIGER;
				case "INTERPOLATIONSPOT": return HorizontalMethodDataType.INTERPOLATIONSPOT;
				case "INTERPOLATIONMSS": return HorizontalMethodDataType.INTERPOLATIONMSS;
				case "INTERPOLATIONTM": return HorizontalMethodDataType.INTERPOLATIONTM;
				case "INTERPOLATIONMAP": return HorizontalMethodDataType.INTERPOLATIONMAP;
				case "INTERPOLATIONOTHER": return HorizontalMethodDataType.INTERPOLATIONOTHER;
				case "INTERPOLATIONPHOTO": return HorizontalMethodDataType.INTERPOLATIONPHOTO;
				case "INTERPOLATIONSATELLITE": return HorizontalMethodDataType.INTERPOLATIONSATELLITE;
				case "LORANC": return HorizontalMethodDataType.LORANC;
				case "PUBLICLANDSURVEYEIGHTHSECTION": return HorizontalMethodDataType.PUBLICLANDSURVEYEIGHTHSECTION;
				case "PUBLICLANDSURVEYFOOTING": return HorizontalMethodDataType.PUBLICLANDSURVEYFOOTING;
				case "PUBLICLANDSURVEYSIXTEENTHSECTION": return HorizontalMethodDataType.PUBLICLANDSURVEYSIXTEENTHSECTION;
				case "PUBLICLANDSURVEYQUARTERSECTION": return HorizontalMethodDataType.PUBLICLANDSURVEYQUARTERSECTION;
				case "PUBLICLANDSURVEYSECTION": return HorizontalMethodDataType.PUBLICLANDSURVEYSECTION;
				case "ZIPCODECENTROID": return HorizontalMethodDataType.ZIPCODECENTROID;
				case "ZIP2CENTROID": return HorizontalMethodDataType.ZIP2CENTROID;
				case "ZIP4CENTROID": return HorizontalMethodDataType.ZIP4CENTROID;
				default: return HorizontalMethodDataType.UNKNOWN;
			}
		}

		#region "wrapper classes"

		/// <summary>
		/// Root of the written document. XmlSerializer writes the XAttributes array as attributes
		/// on the root element, and each FacilitySiteAllDetails entry as a repeated element
		/// directly beneath it.
		/// </summary>
		[Serializable]
		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class FacilitySiteList
		{
			/// <summary>
			/// XmlAnyAttribute lets the attribute prebuilt in the constructor appear on the root
			/// element without a field of its own.
			/// </summary>
			[XmlAnyAttribute()]
			public XmlAttribute[] XAttributes;

			[XmlElement("FacilitySiteAllDetails")]
			public FacilitySiteAllDetails[] FacilitySiteAllDetails;

			/// <summary>
			/// Builds an xsi:noNamespaceSchemaLocation attribute in the XML Schema instance
			/// namespace with a fixed location. Every list gets it, including the empty one
			/// GetFacilityData returns.
			/// </summary>
			public FacilitySiteList()
			{
				XmlDocument xDoc = new XmlDocument();
				XmlAttribute xAttr = xDoc.CreateAttribute("xsi", "noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance");
				xAttr.Value = "http://www.epa.gov/enviro/html/frs_demo/presentations/version2.2/FACID_FacilitySiteAll_v2.2.xsd";
				this.XAttributes = new XmlAttribute[] { xAttr };

			}
			/// <summary>
			/// Writes this list as UTF-8 XML to a new file and returns the file's name.
			/// toFileLocation is joined by plain concatenation, so it should end with a directory
			/// separator: a prefix of C:\data\ gives C:\data\ followed by the GUID and .xml.
			/// </summary>
			public string SerializeObject(string toFileLocation)
			{
				// A fresh GUID for each call keeps repeated or concurrent requests from writing to
				// the same file.
				string fileName = toFileLocation + System.Guid.NewGuid().ToString() + ".xml";
				XmlSerializer serializer = new XmlSerializer(typeof(FacilitySiteList));
				// FileMode.Create creates the file, or truncates one that already exists.
				using (FileStream fs = new FileStream(fileName, System.IO.FileMode.Create))
				{
					// new UTF8Encoding() emits no byte order mark, so the file starts directly
					// with the XML declaration.
					XmlWriter writer = new XmlTextWriter(fs, new System.Text.UTF8Encoding());
					serializer.Serialize(writer, this);
					writer.Flush();
					// Closing the XmlTextWriter also closes the FileStream under it; on an
					// error the using block closes it.
					writer.Close();
					writer = null;
					return fileName;
				}
			}
		}

		/// <summary>
		/// One facility with its child data. XmlSerializer writes the fields in declaration order,
		/// so moving a field changes the element order in the output. Array fields marked
		/// XmlElement are written as repeated elements with no wrapper element.
		/// </summary>
		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class FacilitySiteAllDetails
		{
			[XmlElement("FacilitySite")]
			public FacilitySiteDataType FacilitySite;
			[XmlElement("LocationAddress")]
			public LocationAddressDataType LocationAddress;
			[XmlElement("EnvironmentalInterestDetails")]
			public EnvironmentalInterest[] EnvironmentalInterestDetails;
			[XmlElement("AlternativeNameInfo")]
			public AltNameDataType AlternativeNameInfo;
			[XmlElement("MailingAddress")]
			public MailingAddressDataType MailingAddress;
			[XmlElement("SICCodeDetails")]
			public SICCodeDetails[] SICCodeDetails;
			[XmlElement("NAICSCodeDetails")]
			public NAICSCodeDetails[] NAICSCodeDetails;
			[XmlElement("IndividualDetails")]
			public IndividualDetails[] IndividualDetails;
			[XmlElement("OrganizationDetails")]
			public OrganizationDetails[] OrganizationDetails;
			[XmlElement("GeographicCoordinates")]
			public GeographicCoordinateDataType GeographicCoordinates;
			[XmlElement("SourceOfData")]
			public string SourceOfData;
			/// <summary>
			/// DataType date drops the time part. A DateTime.MinValue from a failed parse appears
			/// as 0001-01-01.
			/// </summary>
			[XmlElement(DataType = "date")]
			public DateTime LastReportedDate;
			[XmlElement("StateFacilitySystemAcronymName")]
			public string StateFacilitySystemAcronymName;
			[XmlElement("StateFacilityIdentifier")]
			public string StateFacilityIdentifier;

		}

		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class EnvironmentalInterestList
		{
			[XmlElement("EnvironmentalInterestDetails")]
			public EnvironmentalInterestDetails[] EnvironmentalInterestDetails;
		}

		/// <summary>
		/// Pairs an EnvironmentalInterest with source and facility identifiers. LastReportedDate is
		/// written only when LastReportedDateSpecified is true.
		/// </summary>
		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class EnvironmentalInterestDetails
		{
			public EnvironmentalInterest EnvironmentalInterest;
			public string DataSourceName;
			[XmlElement(DataType = "date")]
			public DateTime LastReportedDate;
			[XmlIgnoreAttribute()]
			public bool LastReportedDateSpecified;
			public string StateFacilitySystemAcronymName;
			public string StateFacilityIdentifier;
		}

		[XmlRootAttribute("EnvironmentalInterest", Namespace = "", IsNullable = false)]
		public class EnvironmentalInterest
		{
			public string InformationSystemAcronymName;
			public string InformationSystemIdentifier;
			public string EnvironmentalInterestTypeText;
			public FederalStateIndicatorDataType FederalStateInterestIndicator;
			/// <summary>
			/// XmlSerializer treats a public bool named after a field plus Specified as that
			/// field's presence flag, and false omits the element. XmlIgnore keeps the flag itself
			/// out of the XML.
			/// </summary>
			[XmlIgnoreAttribute()]
			public bool FederalStateInterestIndicatorSpecified;
			[XmlElement(DataType = "date")]
			public DateTime EnvironmentalInterestStartDate;
			[XmlIgnoreAttribute()]
			public bool EnvironmentalInterestStartDateSpecified;
			public string InterestStartDateQualifierText;
			[XmlElement(DataType = "date")]
			public DateTime EnvironmentalInterestEndDate;
			[XmlIgnoreAttribute()]
			public bool EnvironmentalInterestEndDateSpecified;
			public string InterestEndDateQualifierText;
		}

		/// <summary>
		/// The two YesNo indicators are written, as Y or N, only when their Specified flags were
		/// set from non-null columns.
		/// </summary>
		[XmlRootAttribute("FacilitySite", Namespace = "", IsNullable = false)]
		public class FacilitySiteDataType
		{
			public string FacilityRegistryIdentifier;
			public string FacilitySiteName;
			public string FacilitySiteTypeName;
			public YesNoIndicatorDataType FederalFacilityIndicator;
			[XmlIgnoreAttribute()]
			public bool FederalFacilityIndicatorSpecified;
			public YesNoIndicatorDataType TribalLandIndicator;
			[XmlIgnoreAttribute()]
			public bool TribalLandIndicatorSpecified;
			public string TribalLandName;
			public string CongressionalDistrictNumber;
			public string LegislativeDistrictNumber;
			public string HUCCode;
		}

		/// <summary>
		/// PopulateFacilitySiteList sets all ten strings, so each element appears, empty when its
		/// column was null.
		/// </summary>
		[XmlRootAttribute("LocationAddress", Namespace = "", IsNullable = false)]
		public class LocationAddressDataType
		{
			public string LocationAddressText;
			public string SupplementalLocationText;
			public string LocalityName;
			public string CountyStateFIPSCode;
			public string CountyName;
			public string StateUSPSCode;
			public string StateName;
			public string CountryName;
			public string LocationZIPCode;
			public string LocationDescriptionText;
		}

		[XmlRootAttribute("AlternativeNameInfo", Namespace = "", IsNullable = false)]
		public class AltNameDataType
		{
			public string AlternativeName;
			public string AlternativeNameTypeText;
		}

		/// <summary>
		/// Has the same fields as EnvironmentalInterest, and takes the root name
		/// EnvironmentalInterestDetails when serialized as a document root.
		/// </summary>
		[XmlRootAttribute("EnvironmentalInterestDetails", Namespace = "", IsNullable = false)]
		public class EnvironmentalInterestDetail
		{
			public string InformationSystemAcronymName;
			public string InformationSystemIdentifier;
			public string EnvironmentalInterestTypeText;
			public FederalStateIndicatorDataType FederalStateInterestIndicator;
			[XmlIgnoreAttribute()]
			public bool FederalStateInterestIndicatorSpecified;
			[XmlElement(DataType = "date")]
			public DateTime EnvironmentalInterestStartDate;
			[XmlIgnoreAttribute()]
			public bool EnvironmentalInterestStartDateSpecified;
			public string InterestStartDateQualifierText;
			[XmlElement(DataType = "date")]
			public DateTime EnvironmentalInterestEndDate;
			[XmlIgnoreAttribute()]
			public bool EnvironmentalInterestEndDateSpecified;
			public string InterestEndDateQualifierText;
		}

		/// <summary>
		/// Holds the facility's mailing address and also each individual's and organization's
		/// address.
		/// </summary>
		[XmlRootAttribute("MailingAddress", Namespace = "", IsNullable = false)]
		public class MailingAddressDataType
		{
			public string MailingAddressText;
			public string SupplementalAddressText;
			public string MailingAddressCityName;
			public string MailingAddressStateUSPSCode;
			public string MailingAddressStateName;
			public string MailingAddressCountryName;
			public string MailingAddressZIPCode;
		}



		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class SICCodeList
		{
			[XmlElement("SICCodeDetails")]
			public SICCodeDetails[] SICCodeDetails;
		}

		/// <summary>
		/// PopulateFacilitySiteList fills only SICCode, SICPrimaryIndicator and its flag. The other
		/// strings stay null and are left out, and LastReportedDate is omitted because its flag
		/// stays false.
		/// </summary>
		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class SICCodeDetails
		{
			public string InformationSystemAcronymName;
			public string InformationSystemIdentifier;
			public string EnvironmentalInterestTypeText;
			public string SICCode;
			public PrimaryIndicatorDataType SICPrimaryIndicator;
			[XmlIgnoreAttribute()]
			public bool SICPrimaryIndicatorSpecified;
			public string DataSourceName;
			[XmlElement(DataType = "date")]
			public DateTime LastReportedDate;
			[XmlIgnoreAttribute()]
			public bool LastReportedDateSpecified;
			public string StateFacilitySystemAcronymName;
			public string StateFacilityIdentifier;
		}


		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class NAICSCodeList
		{
			[XmlElement("NAICSCodeDetails")]
			public NAICSCodeDetails[] NAICSCodeDetails;
		}

		/// <summary>
		/// As with SICCodeDetails, only the code, the indicator and its flag are filled by
		/// PopulateFacilitySiteList. The rest stays null or unflagged and is omitted.
		/// </summary>
		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class NAICSCodeDetails
		{
			public string InformationSystemAcronymName;
			public string InformationSystemIdentifier;
			public string EnvironmentalInterestTypeText;
			public string NAICSCode;
			public PrimaryIndicatorDataType NAICSPrimaryIndicator;
			[XmlIgnoreAttribute()]
			public bool NAICSPrimaryIndicatorSpecified;
			public string DataSourceName;

			[XmlElement(DataType = "date")]
			public DateTime LastReportedDate;
			[XmlIgnoreAttribute()]
			public bool LastReportedDateSpecified;

			public string StateFacilitySystemAcronymName;
			public string StateFacilityIdentifier;
		}

		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class IndividualList
		{
			[XmlElement("IndividualDetails")]
			public IndividualDetails[] IndividualDetails;
		}

		/// <summary>
		/// Only Affiliation, PhoneFaxEmail, Individual and MailingAddress are filled from the row.
		/// The InformationSystem strings, DataSourceName and the facility identifiers stay null and
		/// are left out.
		/// </summary>
		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class IndividualDetails
		{
			public string InformationSystemAcronymName;
			public string InformationSystemIdentifier;
			public string EnvironmentalInterestTypeText;
			public AffiliationDataType Affiliation;
			public PhoneFaxEmailDataType PhoneFaxEmail;
			public IndividualDataType Individual;
			public MailingAddressDataType MailingAddress;
			public string DataSourceName;

			[XmlElement(DataType = "date")]
			public DateTime LastReportedDate;
			[XmlIgnoreAttribute()]
			public bool LastReportedDateSpecified;
			public string StateFacilitySystemAcronymName;
			public string StateFacilityIdentifier;
		}

		/// <summary>
		/// Each affiliation date is written only when its Specified flag was set from a non-null
		/// column.
		/// </summary>
		[XmlRootAttribute("Affiliation", Namespace = "", IsNullable = false)]
		public class AffiliationDataType
		{
			public string AffiliationTypeText;
			[XmlElement(DataType = "date")]
			public DateTime AffiliationStartDate;
			[XmlIgnoreAttribute()]
			public bool AffiliationStartDateSpecified;
			[XmlElement(DataType = "date")]
			public DateTime AffiliationEndDate;
			[XmlIgnoreAttribute()]
			public bool AffiliationEndDateSpecified;
		}

		[XmlRootAttribute("Individual", Namespace = "", IsNullable = false)]
		public class IndividualDataType
		{
			public string IndividualFullName;
			public string IndividualTitleText;
		}

		[XmlRootAttribute("PhoneFaxEmail", Namespace = "", IsNullable = false)]
		public class PhoneFaxEmailDataType
		{
			public string EmailAddressText;
			public string TelephoneNumber;
			public string PhoneExtension;
			public string FaxNumber;
			public string AlternateTelephoneNumber;
		}

		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class OrganizationList
		{
			[XmlElement("OrganizationDetails")]
			public OrganizationDetails[] OrganizationDetails;
		}

		/// <summary>
		/// Filled like IndividualDetails, with Organization in place of Individual. The unfilled
		/// strings stay null and are omitted.
		/// </summary>
		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class OrganizationDetails
		{
			public string InformationSystemAcronymName;
			public string InformationSystemIdentifier;
			public string EnvironmentalInterestTypeText;
			public AffiliationDataType Affiliation;
			public PhoneFaxEmailDataType PhoneFaxEmail;
			public OrganizationDataType Organization;
			public MailingAddressDataType MailingAddress;
			public string DataSourceName;

			[XmlElement(DataType = "date")]
			public DateTime LastReportedDate;
			[XmlIgnoreAttribute()]
			public bool LastReportedDateSpecified;
			public string StateFacilitySystemAcronymName;
			public string StateFacilityIdentifier;
		}

		[XmlRootAttribute("Organization", Namespace = "", IsNullable = false)]
		public class OrganizationDataType
		{
			public string OrganizationFormalName;
			public string OrganizationDUNSNumber;
			public string OrganizationTypeText;
			public string EmployerIdentifier;
			public string StateBusinessIdentifier;
			public string UltimateParentName;
			public string UltimateParentDUNSNumber;
		}

		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class GeographicCoordinatesList
		{
			[XmlElement("GeographicCoordinateDetails")]
			public GeographicCoordinateDetails[] GeographicCoordinateDetails;
		}

		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class GeographicCoordinateDetails
		{
			public GeographicCoordinateDataType GeographicCoordinates;
			public string StateFacilitySystemAcronymName;
			public string StateFacilityIdentifier;
		}

		/// <summary>
		/// Enum fields here carry Specified flags and are omitted unless set. The decimal latitude
		/// and longitude have no flags and are always written.
		/// </summary>
		[XmlRootAttribute("GeographicCoordinates", Namespace = "", IsNullable = false)]
		public class GeographicCoordinateDataType
		{
			public decimal LatitudeMeasure;
			public decimal LongitudeMeasure;
			[XmlElement(DataType = "nonNegativeInteger")]
			public string HorizontalAccuracyMeasure;
			public HorizontalMethodDataType HorizontalCollectionMethodText;
			[XmlIgnoreAttribute()]
			public bool HorizontalCollectionMethodTextSpecified;
			public HorizontalDatumDataType HorizontalReferenceDatumName;
			[XmlIgnoreAttribute()]
			public bool HorizontalReferenceDatumNameSpecified;
			[XmlElement(DataType = "nonNegativeInteger")]
			public string SourceMapScaleNumber;
			public ReferencePointDataType ReferencePointText;
			[XmlIgnoreAttribute()]
			public bool ReferencePointTextSpecified;
			[XmlElement(DataType = "date")]
			public DateTime DataCollectionDate;
			[XmlIgnoreAttribute()]
			public bool DataCollectionDateSpecified;
			public GeometricDataType GeometricTypeName;
			[XmlIgnoreAttribute()]
			public bool GeometricTypeNameSpecified;
			public string LocationCommentsText;
			public VerticalMethodDataType VerticalCollectionMethodText;
			[XmlIgnoreAttribute()]
			public bool VerticalCollectionMethodTextSpecified;
			public decimal VerticalMeasure;
			[XmlIgnoreAttribute()]
			public bool VerticalMeasureSpecified;
			[XmlElement(DataType = "nonNegativeInteger")]
			public string VerticalAccuracyMeasure;
			public VerticalDatumDataType VerticalReferenceDatumName;
			[XmlIgnoreAttribute()]
			public bool VerticalReferenceDatumNameSpecified;
			public string DataSourceName;
			public string CoordinateDataSourceName;
			public string SubEntityIdentifier;
			public SubEntityDataType SubEntityTypeName;
			[XmlIgnoreAttribute()]
			public bool SubEntityTypeNameSpecified;
		}

		[XmlRootAttribute("AlternativeNameList", Namespace = "", IsNullable = false)]
		[XmlType(TypeName = "AlternativeNameList")]
		public class AlternativeNameList
		{
			[XmlElement("AlternativeNameDetails")]
			public AlternativeNameDetails[] AlternativeNameDetails;
		}

		[XmlRootAttribute(Namespace = "", IsNullable = false)]
		public class AlternativeNameDetails
		{
			public AltNameDataType AlternativeNameInfo;
			public string DataSourceName;
			[XmlElement(DataType = "date")]
			public DateTime LastReportedDate;
			[XmlIgnoreAttribute()]
			public bool LastReportedDateSpecified;
			/// <summary>
			/// These two fields are typed object rather than string. XmlSerializer therefore adds
			/// an xsi:type attribute when it writes a value in them.
			/// </summary>
			public object StateFacilitySystemAcronymName;
			public object StateFacilityIdentifier;
		}

		/// <summary>
		/// Without an XmlEnum attribute, each member's name is the text written to the XML.
		/// </summary>
		[XmlRootAttribute("FederalStateInterestIndicator", Namespace = "", IsNullable = false)]
		public enum FederalStateIndicatorDataType
		{
			F,
			S,
		}

		[XmlRootAttribute("GeometricTypeName", Namespace = "", IsNullable = false)]
		public enum GeometricDataType
		{
			POINT,
			LINE,
			AREA,
			REGION,
			ROUTE,
		}

		[XmlRootAttribute("HorizontalReferenceDatumName", Namespace = "", IsNullable = false)]
		public enum HorizontalDatumDataType
		{
			NAD27,
			NAD83,
			WGS84,
		}

		/// <summary>
		/// XmlEnum sets the text written for each member, so ADDRESSMATCHINGBLOCKFACE is written as
		/// ADDRESS MATCHING-BLOCK FACE. UNKNOWN has no attribute and is written as its name. The
		/// converters above match the member names, not these texts.
		/// </summary>
		[XmlRootAttribute("HorizontalCollectionMethodText", Namespace = "", IsNullable = false)]
		public enum HorizontalMethodDataType
		{
			[XmlEnumAttribute("ADDRESS MATCHING-BLOCK FACE")]
			ADDRESSMATCHINGBLOCKFACE,
			[XmlEnumAttribute("ADDRESS MATCHING-DIGITIZED")]
			ADDRESSMATCHINGDIGITIZED,
			[XmlEnumAttribute("ADDRESS MATCHING-HOUSE NUMBER")]
			ADDRESSMATCHINGHOUSENUMBER,
			[XmlEnumAttribute("ADDRESS MATCHING-NEAREST INTERSECTION")]
			ADDRESSMATCHINGNEARESTINTERSECTION,
			[XmlEnumAttribute("ADDRESS MATCHING-OTHER")]
			ADDRESSMATCHINGOTHER,
			[XmlEnumAttribute("ADDRESS MATCHING-PRIMARY NAME")]
			ADDRESSMATCHINGPRIMARYNAME,
			[XmlEnumAttribute("ADDRESS MATCHING-STREET CENTERLINE")]
			ADDRESSMATCHINGSTREETCENTERLINE,
			[XmlEnumAttribute("CENSUS BLOCK/GROUP-1990-CENTROID")]
			CENSUSBLOCKGROUP1990CENTROID,
			[XmlEnumAttribute("CENSUS BLOCK/TRACT-1990-CENTROID")]
			CENSUSBLOCKTRACT1990CENTROID,
			[XmlEnumAttribute("CENSUS BLOCK-1990-CENTROID")]
			CENSUSBLOCK1990CENTROID,
			[XmlEnumAttribute("CENSUS-OTHER")]
			CENSUSOTHER,
			[XmlEnumAttribute("CLASSICAL SURVEYING TECHNIQUES")]
			CLASSICALSURVEYINGTECHNIQUES,
			[XmlEnumAttribute("GPS - UNSPECIFIED")]
			GPSUNSPECIFIED,
			[XmlEnumAttribute("GPS CARRIER PHASE KINEMATIC RELATIVE POSITION")]
			GPSCARRIERPHASEKINEMATICRELATIVEPOSITION,
			[XmlEnumAttribute("GPS CARRIER PHASE STATIC RELATIVE POSITION")]
			GPSCARRIERPHASESTATICRELATIVEPOSITION,
			[XmlEnumAttribute("GPS CODE (PSEUDO RANGE) DIFFERENTIAL")]
			GPSCODEPSEUDORANGEDIFFERENTIAL,
			[XmlEnumAttribute("GPS CODE (PSEUDO RANGE) PRECISE POSITION")]
			GPSCODEPSEUDORANGEPRECISEPOSITION,
			[XmlEnumAttribute("GPS CODE (PSEUDO RANGE) STANDARD POSITION (SA OFF)")]
			GPSCODEPSEUDORANGESTANDARDPOSITIONSAOFF,
			[XmlEnumAttribute("GPS CODE (PSEUDO RANGE) STANDARD POSITION (SA ON)")]
			GPSCODEPSEUDORANGESTANDARDPOSITIONSAON,
			[XmlEnumAttribute("GPS, WITH CANADIAN ACTIVE CONTROL SYSTEM")]
			GPSWITHCANADIANACTIVECONTROLSYSTEM,
			[XmlEnumAttribute("INTERPOLATION - DIGITAL MAP SRCE (TIGER)")]
			INTERPOLATIONDIGITALMAPSRCETIGER,
			[XmlEnumAttribute("INTERPOLATION - SPOT")]
			INTERPOLATIONSPOT,
			[XmlEnumAttribute("INTERPOLATION -MSS")]
			INTERPOLATIONMSS,
			[XmlEnumAttribute("INTERPOLATION -TM")]
			INTERPOLATIONTM,
			[XmlEnumAttribute("INTERPOLATION-MAP")]
			INTERPOLATIONMAP,
			[XmlEnumAttribute("INTERPOLATION-OTHER")]
			INTERPOLATIONOTHER,
			[XmlEnumAttribute("INTERPOLATION-PHOTO")]
			INTERPOLATIONPHOTO,
			[XmlEnumAttribute("INTERPOLATION-SATELLITE")]
			INTERPOLATIONSATELLITE,
			[XmlEnumAttribute("LORAN C")]
			LORANC,
			[XmlEnumAttribute("PUBLIC LAND SURVEY - EIGHTH SECTION")]
			PUBLICLANDSURVEYEIGHTHSECTION,
			[XmlEnumAttribute("PUBLIC LAND SURVEY - FOOTING")]
			PUBLICLANDSURVEYFOOTING,
			[XmlEnumAttribute("PUBLIC LAND SURVEY - SIXTEENTH SECTION")]
			PUBLICLANDSURVEYSIXTEENTHSECTION,
			[XmlEnumAttribute("PUBLIC LAND SURVEY-QUARTER SECTION")]
			PUBLICLANDSURVEYQUARTERSECTION,
			[XmlEnumAttribute("PUBLIC LAND SURVEY-SECTION")]
			PUBLICLANDSURVEYSECTION,
			UNKNOWN,
			[XmlEnumAttribute("ZIP CODE-CENTROID")]
			ZIPCODECENTROID,
			[XmlEnumAttribute("ZIP+2 CENTROID")]
			ZIP2CENTROID,
			[XmlEnumAttribute("ZIP+4 CENTROID")]
			ZIP4CENTROID,
		}

		/// <summary>
		/// Used by both the SIC and the NAICS indicators. The XmlRoot name applies only when the
		/// enum itself is a document root.
		/// </summary>
		[XmlRootAttribute("SICPrimaryIndicator", Namespace = "", IsNullable = false)]
		public enum PrimaryIndicatorDataType
		{
			PRIMARY,
			SECONDARY,
			UNKNOWN,
		}

		/// <summary>
		/// UNKNOWN is declared first, so it is also the value 0 that an unset ReferencePointText
		/// field holds.
		/// </summary>
		[XmlRootAttribute("ReferencePointText", Namespace = "", IsNullable = false)]
		public enum ReferencePointDataType
		{
			UNKNOWN,
			[XmlEnumAttribute("PLANT ENTRANCE (GENERAL)")]
			PLANTENTRANCEGENERAL,
			OTHER,
			[XmlEnumAttribute("PLANT ENTRANCE (PERSONNEL)")]
			PLANTENTRANCEPERSONNEL,
			[XmlEnumAttribute("PLANT ENTRANCE (FREIGHT)")]
			PLANTENTRANCEFREIGHT,
			[XmlEnumAttribute("AIR RELEASE STACK")]
			AIRRELEASESTACK,
			[XmlEnumAttribute("AIR RELEASE VENT")]
			AIRRELEASEVENT,
			[XmlEnumAttribute("STORAGE TANK")]
			STORAGETANK,
			[XmlEnumAttribute("WATER RELEASE PIPE")]
			WATERRELEASEPIPE,
			[XmlEnumAttribute("LAGOON OR SETTLING POND")]
			LAGOONORSETTLINGPOND,
			[XmlEnumAttribute("LIQUID WASTE TREATMENT UNIT")]
			LIQUIDWASTETREATMENTUNIT,
			[XmlEnumAttribute("ATMOSPHERIC EMISSIONS TREATMENT UNIT")]
			ATMOSPHERICEMISSIONSTREATMENTUNIT,
			[XmlEnumAttribute("SOLID WASTE TREATMENT/DISP. UNIT")]
			SOLIDWASTETREATMENTDISPUNIT,
			[XmlEnumAttribute("SOLID WASTE STORAGE AREA")]
			SOLIDWASTESTORAGEAREA,
			[XmlEnumAttribute("LOADING FACILITY")]
			LOADINGFACILITY,
			[XmlEnumAttribute("LOADING AREA CENTROID")]
			LOADINGAREACENTROID,
			[XmlEnumAttribute("PROCESS UNIT")]
			PROCESSUNIT,
			[XmlEnumAttribute("PROCESS UNIT AREA CENTROID")]
			PROCESSUNITAREACENTROID,
			[XmlEnumAttribute("ADMINISTRATIVE BUILDING")]
			ADMINISTRATIVEBUILDING,
			[XmlEnumAttribute("FACILITY CENTROID")]
			FACILITYCENTROID,
			[XmlEnumAttribute("NE CORNER OF LAND PARCEL")]
			NECORNEROFLANDPARCEL,
			[XmlEnumAttribute("SE CORNER OF LAND PARCEL")]
			SECORNEROFLANDPARCEL,
			[XmlEnumAttribute("NW CORNER OF LAND PARCEL")]
			NWCORNEROFLANDPARCEL,
			[XmlEnumAttribute("SW CORNER OF LAND PARCEL")]
			SWCORNEROFLANDPARCEL,
			[XmlEnumAttribute("CENTER OF FACILITY")]
			CENTEROFFACILITY,
			[XmlEnumAttribute("WELLHEAD PROTECTION AREA")]
			WELLHEADPROTECTIONAREA,
			[XmlEnumAttribute("WATER MONITORING STATION")]
			WATERMONITORINGSTATION,
			[XmlEnumAttribute("INTAKE PIPE")]
			INTAKEPIPE,
			WELL,
			[XmlEnumAttribute("AIR MONITORING STATION")]
			AIRMONITORINGSTATION,
			[XmlEnumAttribute("WATER WELL")]
			WATERWELL,
			SPRING,
			[XmlEnumAttribute("SOURCE WATER AREA")]
			SOURCEWATERAREA,
			[XmlEnumAttribute("POTENTIAL CONTAMINANT SOURCE")]
			POTENTIALCONTAMINANTSOURCE,
			[XmlEnumAttribute("SOURCE WATER PROTECTION AREA")]
			SOURCEWATERPROTECTIONAREA,
			[XmlEnumAttribute("SLUDGE FIELD")]
			SLUDGEFIELD,
			INCINERATOR,
			[XmlEnumAttribute("EMERGENCY OVERFLOW")]
			EMERGENCYOVERFLOW,
			[XmlEnumAttribute("COMBINED ANIMAL FEED OPERATION (CAFO)")]
			COMBINEDANIMALFEEDOPERATIONCAFO,
		}

		/// <summary>
		/// BOUNDRY is spelled the same way in the member, the XML text and the converter key, so
		/// changing one spelling requires changing all three.
		/// </summary>
		[XmlRootAttribute("SubEntityTypeName", Namespace = "", IsNullable = false)]
		public enum SubEntityDataType
		{
			[XmlEnumAttribute("POINT OF RECORD")]
			POINTOFRECORD,
			[XmlEnumAttribute("BOUNDRY POINT")]
			BOUNDRYPOINT,
			[XmlEnumAttribute("SAMPLING POINT")]
			SAMPLINGPOINT,
			[XmlEnumAttribute("END OF DISCHARGE POINT")]
			ENDOFDISCHARGEPOINT,
			[XmlEnumAttribute("WELL HEAD")]
			WELLHEAD,
			[XmlEnumAttribute("TRANSECT ORIGIN")]
			TRANSECTORIGIN,
			[XmlEnumAttribute("GRID ORIGIN")]
			GRIDORIGIN,
			STACK,
			SPILLS,
			SLUDGE,
			LANDFILL,
			[XmlEnumAttribute("EMERGENCY OVERFLOW")]
			EMERGENCYOVERFLOW,
			INCINERATOR,
		}

		/// <summary>
		/// NAVD88 and NGVD29 have no XmlEnum text and are written as their names.
		/// </summary>
		[XmlRootAttribute("VerticalReferenceDatumName", Namespace = "", IsNullable = false)]
		public enum VerticalDatumDataType
		{
			NAVD88,
			NGVD29,
			[XmlEnumAttribute("MEAN SEA-LEVEL")]
			MEANSEALEVEL,
			[XmlEnumAttribute("LOCAL TIDAL DATUM")]
			LOCALTIDALDATUM,
		}

		/// <summary>
		/// OTHER, ALTIMETRY and PHOTOGRAMMETRIC have no XmlEnum text and are written as their
		/// names. OTHER is also the converter's result for null and unmatched input.
		/// </summary>
		[XmlRootAttribute("VerticalCollectionMethodText", Namespace = "", IsNullable = false)]
		public enum VerticalMethodDataType
		{
			[XmlEnumAttribute("GPS CARRIER PHASE STATIC RELATIVE POSITION")]
			GPSCARRIERPHASESTATICRELATIVEPOSITION,
			[XmlEnumAttribute("GPS CARRIER PHASE KINEMATIC RELATIVE POSITION")]
			GPSCARRIERPHASEKINEMATICRELATIVEPOSITION,
			[XmlEnumAttribute("GPS CODE (PSEUDO RANGE) DIFFERENTIAL")]
			GPSCODEPSEUDORANGEDIFFERENTIAL,
			[XmlEnumAttribute("GPS CODE (PSEUDO RANGE) PRECISE POSITION")]
			GPSCODEPSEUDORANGEPRECISEPOSITION,
			[XmlEnumAttribute("GPS CODE (PSEUDO RANGE) STANDARD POSITION (SA OFF)")]
			GPSCODEPSEUDORANGESTANDARDPOSITIONSAOFF,
			[XmlEnumAttribute("GPS CODE (PSEUDO RANGE) STANDARD POSITION (SA ON)")]
			GPSCODEPSEUDORANGESTANDARDPOSITIONSAON,
			[XmlEnumAttribute("CLASSICAL SURVEYING TECHNIQUES")]
			CLASSICALSURVEYINGTECHNIQUES,
			OTHER,
			ALTIMETRY,
			[XmlEnumAttribute("PRECISE LEVELING-BENCH MARK")]
			PRECISELEVELINGBENCHMARK,
			[XmlEnumAttribute("LEVELING-NON BENCH MARK CONTROL POINTS")]
			LEVELINGNONBENCHMARKCONTROLPOINTS,
			[XmlEnumAttribute("TRIGONOMETRIC LEVELING")]
			TRIGONOMETRICLEVELING,
			PHOTOGRAMMETRIC,
			[XmlEnumAttribute("TOPOGRAPHIC MAP INTERPOLATION")]
			TOPOGRAPHICMAPINTERPOLATION,
		}

		/// <summary>
		/// Serves both the federal facility indicator and the tribal land indicator. The XmlRoot
		/// name matters only when the enum is a document root.
		/// </summary>
		[XmlRootAttribute("FederalFacilityIndicator", Namespace = "", IsNullable = false)]
		public enum YesNoIndicatorDataType
		{
			Y,
			N,
		}

		#endregion

	}
}
