DELETE FROM FRS_Facility WHERE StateFacilityIdentifier LIKE 'TEST-FRS-%';
INSERT INTO FRS_Facility (StateFacilityIdentifier, StateFacilitySystemAcronymName, FacilityRegistryIdentifier, FacilitySiteName, FacilitySiteTypeName,
	FederalFacilityIndicator, TribalLandIndicator, LocationAddressText, LocalityName, CountyName, StateUSPSCode, StateName, LocationZIPCode, DataSourceName, LastReportedDate)
VALUES ('TEST-FRS-1', 'ECY', '110000000001', 'Acme Plating Works', 'STATIONARY', 'N', 'y', '1 Main St', 'Olympia', 'Thurston', 'WA', 'Washington', '98501', 'FRS', '2004-03-15'),
	('TEST-FRS-2', 'ECY', '110000000002', 'Budd Inlet Marina', 'STATIONARY', NULL, NULL, '9 Water St', 'Tumwater', 'Thurston', 'WA', 'Washington', '98512', 'FRS', '2003-01-10'),
	('TEST-FRS-3', 'DEQ', '110000000003', 'Acme Oregon Annex', 'STATIONARY', 'Y', 'N', '2 Main St', 'Olympia', 'Thurston', 'OR', 'Oregon', '98501', 'FRS', '2004-03-15');
INSERT INTO FRS_AlternativeName (StateFacilityIdentifier, AlternativeName, AlternativeNameTypeText) VALUES ('TEST-FRS-1', 'Acme Plating', 'COMMON');
INSERT INTO FRS_EnvironmentalInterest (StateFacilityIdentifier, InformationSystemAcronymName, InformationSystemIdentifier, EnvironmentalInterestTypeText, FederalStateInterestIndicator, EnvironmentalInterestStartDate)
VALUES ('TEST-FRS-1', 'RCRAINFO', 'WAD000000001', 'HAZARDOUS WASTE GENERATOR', 'S', '1999-05-01');
INSERT INTO FRS_GeographicCoordinates (StateFacilityIdentifier, LatitudeMeasure, LongitudeMeasure, HorizontalAccuracyMeasure, HorizontalCollectionMethodText, HorizontalReferenceDatumName, ReferencePointText, DataCollectionDate,
	GeometricTypeName, VerticalCollectionMethodText, VerticalMeasure, VerticalReferenceDatumName, SubEntityTypeName)
VALUES ('TEST-FRS-1', 47.037872, -122.900696, 30, 'GPSUNSPECIFIED', 'NAD83', 'FACILITYCENTROID', '2002-06-30', 'LINE', 'ALTIMETRY', 12.5, 'NGVD29', 'STACK');
INSERT INTO FRS_Individual (StateFacilityIdentifier, AffiliationTypeText, AffiliationStartDate, AffiliationEndDate, IndividualFullName, IndividualTitleText, TelephoneNumber)
VALUES ('TEST-FRS-1', 'OPERATOR', '2001-02-03', '2005-06-07', 'Pat Example', 'Plant Manager', '360-555-0100');
INSERT INTO FRS_MailingAddress (StateFacilityIdentifier, MailingAddressText, MailingAddressCityName, MailingAddressStateUSPSCode, MailingAddressZIPCode)
VALUES ('TEST-FRS-1', 'PO Box 7', 'Olympia', 'WA', '98507');
INSERT INTO FRS_NAICSCode (StateFacilityIdentifier, NAICSCode, NAICSPrimaryIndicator) VALUES ('TEST-FRS-1', '3328', 'PRIMARY');
INSERT INTO FRS_Organization (StateFacilityIdentifier, AffiliationTypeText, AffiliationStartDate, AffiliationEndDate, OrganizationFormalName, OrganizationDUNSNumber)
VALUES ('TEST-FRS-1', 'OWNER', '1998-07-01', '2006-08-09', 'Acme Holdings Inc', '123456789');
INSERT INTO FRS_SICCode (StateFacilityIdentifier, SICCode, SICPrimaryIndicator) VALUES ('TEST-FRS-1', '34', 'SECONDARY');
