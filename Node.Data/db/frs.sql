-- FRS data flow: tables and FRS_GetFacilityData for the MariaDB behind the SQL Server stand-in

CREATE TABLE IF NOT EXISTS FRS_Facility (
    StateFacilityIdentifier VARCHAR(50) NOT NULL,
    StateFacilitySystemAcronymName VARCHAR(30) NULL,
    FacilityRegistryIdentifier VARCHAR(12) NULL,
    FacilitySiteName VARCHAR(80) NULL,
    FacilitySiteTypeName VARCHAR(40) NULL,
    FederalFacilityIndicator CHAR(1) NULL,
    TribalLandIndicator CHAR(1) NULL,
    TribalLandName VARCHAR(200) NULL,
    CongressionalDistrictNumber VARCHAR(10) NULL,
    LegislativeDistrictNumber VARCHAR(10) NULL,
    HUCCode VARCHAR(16) NULL,
    LocationAddressText VARCHAR(150) NULL,
    SupplementalLocationText VARCHAR(100) NULL,
    LocalityName VARCHAR(60) NULL,
    CountyStateFIPSCode VARCHAR(5) NULL,
    CountyName VARCHAR(35) NULL,
    StateUSPSCode CHAR(2) NOT NULL,
    StateName VARCHAR(35) NULL,
    CountryName VARCHAR(44) NULL,
    LocationZIPCode VARCHAR(14) NULL,
    LocationDescriptionText VARCHAR(2000) NULL,
    DataSourceName VARCHAR(50) NULL,
    LastReportedDate DATE NULL,
    PRIMARY KEY (StateFacilityIdentifier)
);

CREATE TABLE IF NOT EXISTS FRS_AlternativeName (
    AlternativeNameId INT NOT NULL AUTO_INCREMENT,
    StateFacilityIdentifier VARCHAR(50) NOT NULL,
    AlternativeName VARCHAR(80) NULL,
    AlternativeNameTypeText VARCHAR(50) NULL,
    PRIMARY KEY (AlternativeNameId),
    FOREIGN KEY (StateFacilityIdentifier) REFERENCES FRS_Facility (StateFacilityIdentifier) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS FRS_EnvironmentalInterest (
    EnvironmentalInterestId INT NOT NULL AUTO_INCREMENT,
    StateFacilityIdentifier VARCHAR(50) NOT NULL,
    InformationSystemAcronymName VARCHAR(30) NULL,
    InformationSystemIdentifier VARCHAR(50) NULL,
    EnvironmentalInterestTypeText VARCHAR(60) NULL,
    FederalStateInterestIndicator CHAR(1) NULL,
    EnvironmentalInterestStartDate DATE NULL,
    InterestStartDateQualifierText VARCHAR(40) NULL,
    EnvironmentalInterestEndDate DATE NULL,
    InterestEndDateQualifierText VARCHAR(40) NULL,
    PRIMARY KEY (EnvironmentalInterestId),
    FOREIGN KEY (StateFacilityIdentifier) REFERENCES FRS_Facility (StateFacilityIdentifier) ON DELETE CASCADE
);

-- One point of record per facility; the enumerated texts use the compact names FRS.cs matches, e.g. 'GPSUNSPECIFIED'.
CREATE TABLE IF NOT EXISTS FRS_GeographicCoordinates (
    StateFacilityIdentifier VARCHAR(50) NOT NULL,
    LatitudeMeasure DECIMAL(10,6) NULL,
    LongitudeMeasure DECIMAL(10,6) NULL,
    HorizontalAccuracyMeasure INT UNSIGNED NULL,
    HorizontalCollectionMethodText VARCHAR(60) NULL,
    HorizontalReferenceDatumName VARCHAR(10) NULL,
    SourceMapScaleNumber INT UNSIGNED NULL,
    ReferencePointText VARCHAR(60) NULL,
    DataCollectionDate DATE NULL,
    GeometricTypeName VARCHAR(10) NULL,
    LocationCommentsText VARCHAR(250) NULL,
    VerticalCollectionMethodText VARCHAR(60) NULL,
    VerticalMeasure DECIMAL(10,3) NULL,
    VerticalAccuracyMeasure INT UNSIGNED NULL,
    VerticalReferenceDatumName VARCHAR(20) NULL,
    DataSourceName VARCHAR(50) NULL,
    CoordinateDataSourceName VARCHAR(50) NULL,
    SubEntityIdentifier VARCHAR(50) NULL,
    SubEntityTypeName VARCHAR(30) NULL,
    PRIMARY KEY (StateFacilityIdentifier),
    FOREIGN KEY (StateFacilityIdentifier) REFERENCES FRS_Facility (StateFacilityIdentifier) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS FRS_Individual (
    IndividualId INT NOT NULL AUTO_INCREMENT,
    StateFacilityIdentifier VARCHAR(50) NOT NULL,
    AffiliationTypeText VARCHAR(40) NULL,
    AffiliationStartDate DATE NULL,
    AffiliationEndDate DATE NULL,
    IndividualFullName VARCHAR(70) NULL,
    IndividualTitleText VARCHAR(40) NULL,
    EmailAddressText VARCHAR(100) NULL,
    TelephoneNumber VARCHAR(20) NULL,
    PhoneExtension VARCHAR(10) NULL,
    FaxNumber VARCHAR(20) NULL,
    AlternateTelephoneNumber VARCHAR(20) NULL,
    MailingAddressText VARCHAR(150) NULL,
    SupplementalAddressText VARCHAR(100) NULL,
    MailingAddressCityName VARCHAR(60) NULL,
    MailingAddressStateUSPSCode CHAR(2) NULL,
    MailingAddressStateName VARCHAR(35) NULL,
    MailingAddressCountryName VARCHAR(44) NULL,
    MailingAddressZIPCode VARCHAR(14) NULL,
    PRIMARY KEY (IndividualId),
    FOREIGN KEY (StateFacilityIdentifier) REFERENCES FRS_Facility (StateFacilityIdentifier) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS FRS_MailingAddress (
    StateFacilityIdentifier VARCHAR(50) NOT NULL,
    MailingAddressText VARCHAR(150) NULL,
    SupplementalAddressText VARCHAR(100) NULL,
    MailingAddressCityName VARCHAR(60) NULL,
    MailingAddressStateUSPSCode CHAR(2) NULL,
    MailingAddressStateName VARCHAR(35) NULL,
    MailingAddressCountryName VARCHAR(44) NULL,
    MailingAddressZIPCode VARCHAR(14) NULL,
    PRIMARY KEY (StateFacilityIdentifier),
    FOREIGN KEY (StateFacilityIdentifier) REFERENCES FRS_Facility (StateFacilityIdentifier) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS FRS_NAICSCode (
    StateFacilityIdentifier VARCHAR(50) NOT NULL,
    NAICSCode VARCHAR(6) NOT NULL,
    NAICSPrimaryIndicator VARCHAR(9) NULL,
    PRIMARY KEY (StateFacilityIdentifier, NAICSCode),
    FOREIGN KEY (StateFacilityIdentifier) REFERENCES FRS_Facility (StateFacilityIdentifier) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS FRS_Organization (
    OrganizationId INT NOT NULL AUTO_INCREMENT,
    StateFacilityIdentifier VARCHAR(50) NOT NULL,
    AffiliationTypeText VARCHAR(40) NULL,
    AffiliationStartDate DATE NULL,
    AffiliationEndDate DATE NULL,
    OrganizationFormalName VARCHAR(80) NULL,
    OrganizationDUNSNumber VARCHAR(9) NULL,
    OrganizationTypeText VARCHAR(40) NULL,
    EmployerIdentifier VARCHAR(9) NULL,
    StateBusinessIdentifier VARCHAR(20) NULL,
    UltimateParentName VARCHAR(80) NULL,
    UltimateParentDUNSNumber VARCHAR(9) NULL,
    EmailAddressText VARCHAR(100) NULL,
    TelephoneNumber VARCHAR(20) NULL,
    PhoneExtension VARCHAR(10) NULL,
    FaxNumber VARCHAR(20) NULL,
    AlternateTelephoneNumber VARCHAR(20) NULL,
    MailingAddressText VARCHAR(150) NULL,
    SupplementalAddressText VARCHAR(100) NULL,
    MailingAddressCityName VARCHAR(60) NULL,
    MailingAddressStateUSPSCode CHAR(2) NULL,
    MailingAddressStateName VARCHAR(35) NULL,
    MailingAddressCountryName VARCHAR(44) NULL,
    MailingAddressZIPCode VARCHAR(14) NULL,
    PRIMARY KEY (OrganizationId),
    FOREIGN KEY (StateFacilityIdentifier) REFERENCES FRS_Facility (StateFacilityIdentifier) ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS FRS_SICCode (
    StateFacilityIdentifier VARCHAR(50) NOT NULL,
    SICCode VARCHAR(4) NOT NULL,
    SICPrimaryIndicator VARCHAR(9) NULL,
    PRIMARY KEY (StateFacilityIdentifier, SICCode),
    FOREIGN KEY (StateFacilityIdentifier) REFERENCES FRS_Facility (StateFacilityIdentifier) ON DELETE CASCADE
);

DROP PROCEDURE IF EXISTS FRS_GetFacilityData;

DELIMITER //

-- Exactly one of Name, Locality, County, Zip and ChangeDate is given. Returns the page of facilities,
-- then their alternative names, interests, coordinates, individuals, mailing addresses, NAICS, organizations, SIC.
CREATE PROCEDURE FRS_GetFacilityData(
    IN Name VARCHAR(80),
    IN Locality VARCHAR(60),
    IN County VARCHAR(35),
    IN Zip VARCHAR(14),
    IN ChangeDate VARCHAR(10),
    IN StateUSPSCode VARCHAR(2),
    IN rowId INT,
    IN maxRows INT)
BEGIN
    DECLARE vChangeDate DATE DEFAULT NULL;
    DECLARE vSkip BIGINT UNSIGNED DEFAULT 0;
    DECLARE vTake BIGINT UNSIGNED DEFAULT 18446744073709551615;

    IF ChangeDate IS NOT NULL THEN
        SET vChangeDate = CAST(ChangeDate AS DATE);
    END IF;

    IF rowId > 0 THEN
        SET vSkip = rowId;
    END IF;
    IF maxRows > 0 THEN
        SET vTake = maxRows;
    END IF;

    DROP TEMPORARY TABLE IF EXISTS FRS_Page;
    CREATE TEMPORARY TABLE FRS_Page (
        StateFacilityIdentifier VARCHAR(50) NOT NULL,
        PRIMARY KEY (StateFacilityIdentifier)
    );

    INSERT INTO FRS_Page (StateFacilityIdentifier)
    SELECT f.StateFacilityIdentifier
    FROM FRS_Facility f
    WHERE f.StateUSPSCode = StateUSPSCode
      AND ((Name IS NOT NULL AND LOCATE(UPPER(Name), UPPER(f.FacilitySiteName)) > 0)
        OR (Locality IS NOT NULL AND f.LocalityName = Locality)
        OR (County IS NOT NULL AND f.CountyName = County)
        OR (Zip IS NOT NULL AND LOCATE(Zip, f.LocationZIPCode) = 1)
        OR (ChangeDate IS NOT NULL AND f.LastReportedDate >= vChangeDate))
    ORDER BY f.StateFacilityIdentifier
    LIMIT vSkip, vTake;

    SELECT f.StateFacilityIdentifier, f.StateFacilitySystemAcronymName, f.FacilityRegistryIdentifier,
        f.FacilitySiteName, f.FacilitySiteTypeName, f.FederalFacilityIndicator, f.TribalLandIndicator,
        f.TribalLandName, f.CongressionalDistrictNumber, f.LegislativeDistrictNumber, f.HUCCode,
        f.LocationAddressText, f.SupplementalLocationText, f.LocalityName, f.CountyStateFIPSCode,
        f.CountyName, f.StateUSPSCode, f.StateName, f.CountryName, f.LocationZIPCode,
        f.LocationDescriptionText, f.DataSourceName, f.LastReportedDate
    FROM FRS_Facility f
    JOIN FRS_Page p ON p.StateFacilityIdentifier = f.StateFacilityIdentifier
    ORDER BY f.StateFacilityIdentifier;

    SELECT a.StateFacilityIdentifier, a.AlternativeName, a.AlternativeNameTypeText
    FROM FRS_AlternativeName a
    JOIN FRS_Page p ON p.StateFacilityIdentifier = a.StateFacilityIdentifier
    ORDER BY a.StateFacilityIdentifier, a.AlternativeNameId;

    SELECT e.StateFacilityIdentifier, e.InformationSystemAcronymName, e.InformationSystemIdentifier,
        e.EnvironmentalInterestTypeText, e.FederalStateInterestIndicator, e.EnvironmentalInterestStartDate,
        e.InterestStartDateQualifierText, e.EnvironmentalInterestEndDate, e.InterestEndDateQualifierText
    FROM FRS_EnvironmentalInterest e
    JOIN FRS_Page p ON p.StateFacilityIdentifier = e.StateFacilityIdentifier
    ORDER BY e.StateFacilityIdentifier, e.EnvironmentalInterestId;

    SELECT g.StateFacilityIdentifier, g.LatitudeMeasure, g.LongitudeMeasure, g.HorizontalAccuracyMeasure,
        g.HorizontalCollectionMethodText, g.HorizontalReferenceDatumName, g.SourceMapScaleNumber,
        g.ReferencePointText, g.DataCollectionDate, g.GeometricTypeName, g.LocationCommentsText,
        g.VerticalCollectionMethodText, g.VerticalMeasure, g.VerticalAccuracyMeasure,
        g.VerticalReferenceDatumName, g.DataSourceName, g.CoordinateDataSourceName,
        g.SubEntityIdentifier, g.SubEntityTypeName
    FROM FRS_GeographicCoordinates g
    JOIN FRS_Page p ON p.StateFacilityIdentifier = g.StateFacilityIdentifier
    ORDER BY g.StateFacilityIdentifier;

    SELECT i.StateFacilityIdentifier, i.AffiliationTypeText, i.AffiliationStartDate, i.AffiliationEndDate,
        i.IndividualFullName, i.IndividualTitleText, i.EmailAddressText, i.TelephoneNumber,
        i.PhoneExtension, i.FaxNumber, i.AlternateTelephoneNumber, i.MailingAddressText,
        i.SupplementalAddressText, i.MailingAddressCityName, i.MailingAddressStateUSPSCode,
        i.MailingAddressStateName, i.MailingAddressCountryName, i.MailingAddressZIPCode
    FROM FRS_Individual i
    JOIN FRS_Page p ON p.StateFacilityIdentifier = i.StateFacilityIdentifier
    ORDER BY i.StateFacilityIdentifier, i.IndividualId;

    SELECT m.StateFacilityIdentifier, m.MailingAddressText, m.SupplementalAddressText,
        m.MailingAddressCityName, m.MailingAddressStateUSPSCode, m.MailingAddressStateName,
        m.MailingAddressCountryName, m.MailingAddressZIPCode
    FROM FRS_MailingAddress m
    JOIN FRS_Page p ON p.StateFacilityIdentifier = m.StateFacilityIdentifier
    ORDER BY m.StateFacilityIdentifier;

    SELECT n.StateFacilityIdentifier, n.NAICSCode, n.NAICSPrimaryIndicator
    FROM FRS_NAICSCode n
    JOIN FRS_Page p ON p.StateFacilityIdentifier = n.StateFacilityIdentifier
    ORDER BY n.StateFacilityIdentifier, n.NAICSCode;

    -- FRS.cs casts the organization affiliation dates to string, so they go out as 'YYYY-MM-DD' text.
    SELECT o.StateFacilityIdentifier, o.AffiliationTypeText,
        DATE_FORMAT(o.AffiliationStartDate, '%Y-%m-%d') AS AffiliationStartDate,
        DATE_FORMAT(o.AffiliationEndDate, '%Y-%m-%d') AS AffiliationEndDate,
        o.OrganizationFormalName, o.OrganizationDUNSNumber, o.OrganizationTypeText, o.EmployerIdentifier,
        o.StateBusinessIdentifier, o.UltimateParentName, o.UltimateParentDUNSNumber, o.EmailAddressText,
        o.TelephoneNumber, o.PhoneExtension, o.FaxNumber, o.AlternateTelephoneNumber, o.MailingAddressText,
        o.SupplementalAddressText, o.MailingAddressCityName, o.MailingAddressStateUSPSCode,
        o.MailingAddressStateName, o.MailingAddressCountryName, o.MailingAddressZIPCode
    FROM FRS_Organization o
    JOIN FRS_Page p ON p.StateFacilityIdentifier = o.StateFacilityIdentifier
    ORDER BY o.StateFacilityIdentifier, o.OrganizationId;

    SELECT s.StateFacilityIdentifier, s.SICCode, s.SICPrimaryIndicator
    FROM FRS_SICCode s
    JOIN FRS_Page p ON p.StateFacilityIdentifier = s.StateFacilityIdentifier
    ORDER BY s.StateFacilityIdentifier, s.SICCode;

    DROP TEMPORARY TABLE FRS_Page;
END//

DELIMITER ;
