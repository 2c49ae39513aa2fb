-- The node's tables and the NODE_ procedures its engine calls, for the MariaDB behind the SQL Server stand-in.
-- Ids are GUID strings; reads return no NULL where the engine reads a column with GetString/GetDateTime/GetInt32/GetBoolean.

CREATE TABLE NODE_Account (
    AccountID CHAR(36) NOT NULL,
    UserID VARCHAR(255) NOT NULL,
    Credential VARCHAR(255) NOT NULL,
    MethodID INT NOT NULL,
    ExcpirationPeriod INT NOT NULL,
    CreatedOn DATETIME NOT NULL,
    LastModifiedOn DATETIME NOT NULL,
    Active TINYINT(1) NOT NULL,
    PRIMARY KEY (AccountID),
    UNIQUE (UserID)
);

CREATE TABLE NODE_Token (
    TokenID CHAR(36) NOT NULL,
    AccountID CHAR(36) NOT NULL,
    ExpiresOn DATETIME NOT NULL,
    PRIMARY KEY (TokenID),
    FOREIGN KEY (AccountID) REFERENCES NODE_Account (AccountID) ON DELETE CASCADE
);

CREATE TABLE NODE_Service (
    ServiceID CHAR(36) NOT NULL,
    ServiceName VARCHAR(255) NOT NULL,
    DataSourceDescription VARCHAR(255) NULL,
    ServiceDescription VARCHAR(2000) NULL,
    ServiceType VARCHAR(50) NULL,
    CreatedOn DATETIME NOT NULL,
    Active TINYINT(1) NOT NULL,
    DataFlow VARCHAR(50) NULL,
    PRIMARY KEY (ServiceID)
);

CREATE TABLE NODE_AccountService (
    AccountID CHAR(36) NOT NULL,
    ServiceID CHAR(36) NOT NULL,
    PRIMARY KEY (AccountID, ServiceID),
    FOREIGN KEY (AccountID) REFERENCES NODE_Account (AccountID) ON DELETE CASCADE,
    FOREIGN KEY (ServiceID) REFERENCES NODE_Service (ServiceID) ON DELETE CASCADE
);

CREATE TABLE NODE_Status (
    NodeStatusEntry INT NOT NULL AUTO_INCREMENT,
    NodeStatusID INT NOT NULL,
    StatusChangedBy VARCHAR(255) NOT NULL,
    StatusChangedOn DATETIME NOT NULL,
    ProcessRequestsImmediately TINYINT(1) NOT NULL,
    PRIMARY KEY (NodeStatusEntry)
);

CREATE TABLE NODE_Log (
    LogID INT NOT NULL AUTO_INCREMENT,
    AccountID VARCHAR(255) NULL,
    Method VARCHAR(255) NULL,
    Detail TEXT NULL,
    CreatedOn DATETIME NOT NULL,
    PRIMARY KEY (LogID)
);

CREATE TABLE NODE_Transaction (
    TransactionID CHAR(36) NOT NULL,
    AccountID VARCHAR(36) NOT NULL,
    MethodName VARCHAR(255) NULL,
    Parameters VARCHAR(4000) NULL,
    CreatedOn DATETIME NOT NULL,
    ProcessedOn DATETIME NULL,
    Status VARCHAR(50) NOT NULL,
    ReturnUrl VARCHAR(500) NULL,
    DataFlow VARCHAR(255) NULL,
    Sent TINYINT(1) NOT NULL DEFAULT 0,
    SentOn DATETIME NULL,
    PRIMARY KEY (TransactionID)
);

CREATE TABLE NODE_Document (
    DocumentID CHAR(36) NOT NULL,
    Document LONGBLOB NOT NULL,
    Name VARCHAR(255) NOT NULL,
    DataFlow VARCHAR(255) NULL,
    DataFormatType VARCHAR(255) NULL,
    Content VARCHAR(255) NULL,
    DataSize INT NOT NULL,
    CreatedOn DATETIME NOT NULL,
    PRIMARY KEY (DocumentID)
);

CREATE TABLE NODE_TransactionDocument (
    TransactionID CHAR(36) NOT NULL,
    DocumentID CHAR(36) NOT NULL,
    PRIMARY KEY (TransactionID, DocumentID),
    FOREIGN KEY (TransactionID) REFERENCES NODE_Transaction (TransactionID) ON DELETE CASCADE,
    FOREIGN KEY (DocumentID) REFERENCES NODE_Document (DocumentID) ON DELETE CASCADE
);

DELIMITER //

-- Accounts and authentication

CREATE PROCEDURE NODE_GetAccounts(IN AccountID VARCHAR(36))
BEGIN
    SELECT a.AccountID, a.UserID, a.MethodID, a.ExcpirationPeriod, a.CreatedOn, a.LastModifiedOn, a.Active, a.Credential
    FROM NODE_Account a
    WHERE AccountID IS NULL OR a.AccountID = AccountID
    ORDER BY a.UserID;
END//

-- A new account when AccountID is NULL, else an update that keeps the user id; Result is NULL when nothing was saved.
CREATE PROCEDURE NODE_SetAccount(OUT Result VARCHAR(36), IN AccountID VARCHAR(36), IN UserID VARCHAR(255),
    IN Credential VARCHAR(255), IN MethodID INT, IN ExcpirationPeriod INT, IN Active TINYINT(1))
BEGIN
    SET Result = NULL;
    IF AccountID IS NULL THEN
        IF TRIM(COALESCE(UserID, '')) <> '' THEN
            SET Result = UUID();
            INSERT INTO NODE_Account (AccountID, UserID, Credential, MethodID, ExcpirationPeriod, CreatedOn, LastModifiedOn, Active)
            VALUES (Result, UserID, COALESCE(Credential, ''), MethodID, ExcpirationPeriod, NOW(), NOW(), Active);
        END IF;
    ELSE
        UPDATE NODE_Account a
        SET a.Credential = COALESCE(Credential, ''), a.MethodID = MethodID, a.ExcpirationPeriod = ExcpirationPeriod,
            a.Active = Active, a.LastModifiedOn = NOW()
        WHERE a.AccountID = AccountID;
        IF ROW_COUNT() > 0 THEN
            SET Result = AccountID;
        END IF;
    END IF;
END//

CREATE PROCEDURE NODE_DropAccount(IN AccountID VARCHAR(36))
BEGIN
    DELETE FROM NODE_Account WHERE NODE_Account.AccountID = AccountID;
END//

CREATE PROCEDURE NODE_GetAuthentication(OUT AccountID VARCHAR(36), IN UserID VARCHAR(255), IN Credential VARCHAR(255))
BEGIN
    SET AccountID = (SELECT a.AccountID FROM NODE_Account a
        WHERE a.UserID = UserID AND a.Credential = BINARY Credential AND a.Active = 1);
END//

-- Maps a user id that the sign-in service vouched for to an active node account.
CREATE PROCEDURE NODE_GetAuthenticationCDX(OUT AccountID VARCHAR(36), IN UserID VARCHAR(255))
BEGIN
    SET AccountID = (SELECT a.AccountID FROM NODE_Account a WHERE a.UserID = UserID AND a.Active = 1);
END//

-- A token lives for its account's expiration period, in minutes.
CREATE PROCEDURE NODE_SetNewToken(OUT TokenID VARCHAR(36), IN AccountID VARCHAR(36))
BEGIN
    SET TokenID = NULL;
    IF EXISTS (SELECT 1 FROM NODE_Account a WHERE a.AccountID = AccountID AND a.Active = 1) THEN
        SET TokenID = UUID();
        INSERT INTO NODE_Token (TokenID, AccountID, ExpiresOn)
        SELECT TokenID, a.AccountID, NOW() + INTERVAL a.ExcpirationPeriod MINUTE FROM NODE_Account a WHERE a.AccountID = AccountID;
    END IF;
END//

CREATE PROCEDURE NODE_GetTokenValidation(OUT Result VARCHAR(36), IN TokenID VARCHAR(36))
BEGIN
    SET Result = (SELECT t.AccountID FROM NODE_Token t JOIN NODE_Account a ON a.AccountID = t.AccountID
        WHERE t.TokenID = TokenID AND t.ExpiresOn > NOW() AND a.Active = 1);
END//

-- Services

CREATE PROCEDURE NODE_GetServices(IN ServiceID VARCHAR(36), IN ServiceName VARCHAR(255))
BEGIN
    SELECT s.ServiceID, s.ServiceName, COALESCE(s.DataSourceDescription, ''), COALESCE(s.ServiceDescription, ''),
        COALESCE(s.ServiceType, ''), s.CreatedOn, s.Active, COALESCE(s.DataFlow, '')
    FROM NODE_Service s
    WHERE (ServiceID IS NULL OR s.ServiceID = ServiceID) AND (ServiceName IS NULL OR s.ServiceName = ServiceName)
    ORDER BY s.ServiceName;
END//

CREATE PROCEDURE NODE_GetAccountServices(IN AccountID VARCHAR(36))
BEGIN
    SELECT s.ServiceID, s.ServiceName, COALESCE(s.DataSourceDescription, ''), COALESCE(s.ServiceDescription, ''),
        COALESCE(s.ServiceType, ''), s.CreatedOn, s.Active, COALESCE(s.DataFlow, '')
    FROM NODE_Service s JOIN NODE_AccountService x ON x.ServiceID = s.ServiceID
    WHERE x.AccountID = AccountID
    ORDER BY s.ServiceName;
END//

CREATE PROCEDURE NODE_GetServicesActiveTypes(IN Type VARCHAR(50))
BEGIN
    SELECT s.ServiceName FROM NODE_Service s WHERE s.Active = 1 AND s.ServiceType = Type ORDER BY s.ServiceName;
END//

-- A new service when ServiceID is NULL, else an update of that service.
CREATE PROCEDURE NODE_SetService(OUT Result VARCHAR(36), IN ServiceID VARCHAR(36), IN ServiceName VARCHAR(255),
    IN DataSourceDescription VARCHAR(255), IN ServiceDescription VARCHAR(2000), IN ServiceType VARCHAR(50),
    IN Active TINYINT(1), IN DataFlow VARCHAR(50))
BEGIN
    SET Result = NULL;
    IF ServiceID IS NULL THEN
        SET Result = UUID();
        INSERT INTO NODE_Service (ServiceID, ServiceName, DataSourceDescription, ServiceDescription, ServiceType, CreatedOn, Active, DataFlow)
        VALUES (Result, ServiceName, DataSourceDescription, ServiceDescription, ServiceType, NOW(), Active, DataFlow);
    ELSE
        UPDATE NODE_Service s
        SET s.ServiceName = ServiceName, s.DataSourceDescription = DataSourceDescription, s.ServiceDescription = ServiceDescription,
            s.ServiceType = ServiceType, s.Active = Active, s.DataFlow = DataFlow
        WHERE s.ServiceID = ServiceID;
        IF ROW_COUNT() > 0 THEN
            SET Result = ServiceID;
        END IF;
    END IF;
END//

CREATE PROCEDURE NODE_DropService(IN ServiceID VARCHAR(36))
BEGIN
    DELETE FROM NODE_Service WHERE NODE_Service.ServiceID = ServiceID;
END//

CREATE PROCEDURE NODE_SetAccountService(IN AccountID VARCHAR(36), IN ServiceID VARCHAR(36))
BEGIN
    INSERT IGNORE INTO NODE_AccountService (AccountID, ServiceID) VALUES (AccountID, ServiceID);
END//

-- A NULL ServiceID takes every service from the account.
CREATE PROCEDURE NODE_DropServiceAccount(IN AccountID VARCHAR(36), IN ServiceID VARCHAR(36))
BEGIN
    DELETE FROM NODE_AccountService
    WHERE NODE_AccountService.AccountID = AccountID AND (ServiceID IS NULL OR NODE_AccountService.ServiceID = ServiceID);
END//

-- Node status: the newest entry is the current status.

CREATE PROCEDURE NODE_GetNodeStatus(OUT NodeStatusID INT, OUT StatusChangedBy VARCHAR(255), OUT StatusChangedOn DATETIME,
    OUT ProcessRequestsImmediately TINYINT(1))
BEGIN
    SELECT s.NodeStatusID, s.StatusChangedBy, s.StatusChangedOn, s.ProcessRequestsImmediately
    INTO NodeStatusID, StatusChangedBy, StatusChangedOn, ProcessRequestsImmediately
    FROM NODE_Status s ORDER BY s.NodeStatusEntry DESC LIMIT 1;
END//

CREATE PROCEDURE NODE_SetNodeStatus(IN NodeStatusID INT, IN ChangedBy VARCHAR(255), IN ProcessRequestsImmediately TINYINT(1))
BEGIN
    INSERT INTO NODE_Status (NodeStatusID, StatusChangedBy, StatusChangedOn, ProcessRequestsImmediately)
    VALUES (NodeStatusID, COALESCE(ChangedBy, ''), NOW(), ProcessRequestsImmediately);
END//

-- Log

CREATE PROCEDURE NODE_SetLogEntry(IN Account VARCHAR(255), IN Method VARCHAR(255), IN Detail VARCHAR(2000))
BEGIN
    INSERT INTO NODE_Log (AccountID, Method, Detail, CreatedOn) VALUES (Account, Method, Detail, NOW());
END//

-- Entries from CreatedOn up to CreatedBefore, of one account (by user id) or of all when Account is NULL.
CREATE PROCEDURE NODE_GetLog(IN Account VARCHAR(255), IN CreatedOn DATETIME, IN CreatedBefore DATETIME)
BEGIN
    SELECT l.CreatedOn, COALESCE(a.UserID, l.AccountID, '') AS UserID, COALESCE(l.Method, '') AS Method, COALESCE(l.Detail, '') AS Detail
    FROM NODE_Log l LEFT JOIN NODE_Account a ON a.AccountID = l.AccountID
    WHERE l.CreatedOn >= CreatedOn AND l.CreatedOn < CreatedBefore
        AND (Account IS NULL OR a.UserID = Account OR l.AccountID = Account)
    ORDER BY l.CreatedOn DESC, l.LogID DESC;
END//

-- Transactions and documents

CREATE FUNCTION NODE_DocumentCount(TransactionID CHAR(36)) RETURNS INT READS SQL DATA
    RETURN (SELECT COUNT(*) FROM NODE_TransactionDocument d WHERE d.TransactionID = TransactionID)//

-- Columns as the engine reads them; a transaction not yet processed shows an old ProcessedOn.
CREATE VIEW NODE_TransactionList AS
    SELECT t.TransactionID, t.AccountID, COALESCE(t.MethodName, '') AS MethodName, COALESCE(t.Parameters, '') AS Parameters,
        t.CreatedOn, COALESCE(t.ProcessedOn, CAST('1900-01-01' AS DATETIME)) AS ProcessedOn, t.Status,
        COALESCE(a.UserID, '') AS UserID, NODE_DocumentCount(t.TransactionID) AS DocCount,
        COALESCE(t.ReturnUrl, '') AS ReturnUrl, COALESCE(t.DataFlow, '') AS DataFlow
    FROM NODE_Transaction t LEFT JOIN NODE_Account a ON a.AccountID = t.AccountID//

CREATE PROCEDURE NODE_GetTransactions(IN Status VARCHAR(50), IN TransactionID VARCHAR(36))
BEGIN
    SELECT * FROM NODE_TransactionList l
    WHERE (Status IS NULL OR l.Status = Status) AND (TransactionID IS NULL OR l.TransactionID = TransactionID)
    ORDER BY l.CreatedOn DESC;
END//

CREATE PROCEDURE NODE_GetTransactionsByAccount(IN accountID VARCHAR(36), IN dataflow VARCHAR(255), IN onlyMostRecent TINYINT(1))
BEGIN
    DECLARE n BIGINT UNSIGNED DEFAULT 18446744073709551615;
    IF onlyMostRecent THEN
        SET n = 1;
    END IF;
    SELECT * FROM NODE_TransactionList l
    WHERE l.AccountID = accountID AND l.DataFlow = COALESCE(dataflow, '')
    ORDER BY l.CreatedOn DESC
    LIMIT n;
END//

CREATE PROCEDURE NODE_GetTransactionsByDocument(IN DocumentID VARCHAR(36))
BEGIN
    SELECT l.* FROM NODE_TransactionList l JOIN NODE_TransactionDocument d ON d.TransactionID = l.TransactionID
    WHERE d.DocumentID = DocumentID
    ORDER BY l.CreatedOn DESC;
END//

CREATE PROCEDURE NODE_SetTransaction(OUT TransactionID VARCHAR(36), IN AccountID VARCHAR(36), IN MethodName VARCHAR(255),
    IN Parameters VARCHAR(4000), IN ReturnUrl VARCHAR(500), IN Status VARCHAR(50), IN DataFlow VARCHAR(255))
BEGIN
    SET TransactionID = UUID();
    INSERT INTO NODE_Transaction (TransactionID, AccountID, MethodName, Parameters, CreatedOn, Status, ReturnUrl, DataFlow)
    VALUES (TransactionID, AccountID, MethodName, Parameters, NOW(), Status, ReturnUrl, DataFlow);
END//

CREATE PROCEDURE NODE_SetTransactionUpdate(IN TransactionID VARCHAR(36), IN Parameters VARCHAR(4000), IN ProcessedOn DATETIME,
    IN Status VARCHAR(50), IN Sent TINYINT(1), IN SentOn DATETIME)
BEGIN
    UPDATE NODE_Transaction t
    SET t.Parameters = Parameters, t.ProcessedOn = ProcessedOn, t.Status = Status, t.Sent = Sent, t.SentOn = SentOn
    WHERE t.TransactionID = TransactionID;
END//

CREATE PROCEDURE NODE_DropTransaction(IN TransactionID VARCHAR(36))
BEGIN
    DELETE FROM NODE_Transaction WHERE NODE_Transaction.TransactionID = TransactionID;
END//

CREATE PROCEDURE NODE_SetDocument(OUT DocumentID VARCHAR(36), IN Document LONGBLOB, IN Name VARCHAR(255), IN DataFlow VARCHAR(255),
    IN DataFormatType VARCHAR(255), IN Content VARCHAR(255), IN DataSize INT)
BEGIN
    SET DocumentID = UUID();
    INSERT INTO NODE_Document (DocumentID, Document, Name, DataFlow, DataFormatType, Content, DataSize, CreatedOn)
    VALUES (DocumentID, Document, Name, DataFlow, DataFormatType, Content, DataSize, NOW());
END//

CREATE PROCEDURE NODE_GetDocument(IN DocumentID VARCHAR(36))
BEGIN
    SELECT d.DocumentID, d.Document, d.Name, COALESCE(d.DataFlow, ''), COALESCE(d.DataFormatType, ''), COALESCE(d.Content, ''), d.CreatedOn
    FROM NODE_Document d WHERE d.DocumentID = DocumentID;
END//

-- All documents, or a transaction's; the content only when withData is set.
CREATE PROCEDURE NODE_GetDocuments(IN TransactionID VARCHAR(36), IN withData TINYINT(1))
BEGIN
    SELECT d.DocumentID, IF(withData, d.Document, NULL), d.Name, COALESCE(d.DataFlow, ''), COALESCE(d.DataFormatType, ''),
        COALESCE(d.Content, ''), d.CreatedOn
    FROM NODE_Document d
    WHERE TransactionID IS NULL
        OR EXISTS (SELECT 1 FROM NODE_TransactionDocument x WHERE x.DocumentID = d.DocumentID AND x.TransactionID = TransactionID)
    ORDER BY d.CreatedOn DESC, d.Name;
END//

CREATE PROCEDURE NODE_DropDocument(IN DocumentID VARCHAR(36))
BEGIN
    DELETE FROM NODE_Document WHERE NODE_Document.DocumentID = DocumentID;
END//

CREATE PROCEDURE NODE_SetTransactionDocument(IN TransactionID VARCHAR(36), IN DocumentID VARCHAR(36))
BEGIN
    INSERT IGNORE INTO NODE_TransactionDocument (TransactionID, DocumentID) VALUES (TransactionID, DocumentID);
END//

CREATE PROCEDURE NODE_DropTransactionDocument(IN TransactionID VARCHAR(36), IN DocumentID VARCHAR(36))
BEGIN
    DELETE FROM NODE_TransactionDocument
    WHERE NODE_TransactionDocument.TransactionID = TransactionID AND NODE_TransactionDocument.DocumentID = DocumentID;
END//

DELIMITER ;
