-- Schema of the common web repository (MS SQL Server; batches split on GO), version 24.1.0.2 (Versions.Current).
-- Tables and columns follow Names.cs and the readers in DataReaderExtensions.cs (columns read by position keep their order).

CREATE TABLE Metadata (
    Name        NVARCHAR(256) NOT NULL PRIMARY KEY,
    Value       NVARCHAR(MAX)
);
GO

CREATE TABLE Users (
    Id           UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Login        NVARCHAR(256) NOT NULL,
    Password     NVARCHAR(MAX),
    PasswordData NVARCHAR(MAX),
    FirstName    NVARCHAR(256) NOT NULL DEFAULT '',
    MiddleName   NVARCHAR(256) NOT NULL DEFAULT '',
    LastName     NVARCHAR(256) NOT NULL DEFAULT '',
    Description  NVARCHAR(MAX),
    Email        NVARCHAR(256),
    Phone        NVARCHAR(64),
    Photo        VARBINARY(MAX),
    Status       TINYINT NOT NULL DEFAULT 0,
    Flac         TINYINT NOT NULL DEFAULT 0,
    Mfa          TINYINT NOT NULL DEFAULT 0,
    MfaData      VARBINARY(MAX),
    IsExternal   BIT NOT NULL DEFAULT 0,
    Lldt         DATETIME2,
    Pcdt         DATETIME2
);
CREATE UNIQUE INDEX IX_Users_Login ON Users (Login);
GO

CREATE TABLE OrgUnits (
    Id          UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Name        NVARCHAR(512) NOT NULL,
    Description NVARCHAR(MAX),
    ParentId    UNIQUEIDENTIFIER REFERENCES OrgUnits (Id),
    Code        NVARCHAR(256),
    Phone       NVARCHAR(64),
    WebPage     NVARCHAR(512)
);
GO

CREATE TABLE Posts (
    Id              UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    OrgUnitId       UNIQUEIDENTIFIER NOT NULL REFERENCES OrgUnits (Id) ON DELETE CASCADE,
    Name            NVARCHAR(512) NOT NULL,
    Description     NVARCHAR(MAX),
    Code            NVARCHAR(256),
    IsManagerial    BIT NOT NULL DEFAULT 0,
    CanHaveDeputies BIT NOT NULL DEFAULT 0
);
GO

CREATE TABLE Roles (
    Id          UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Name        NVARCHAR(512) NOT NULL,
    Description NVARCHAR(MAX)
);
GO

CREATE TABLE PostsDeputies (
    PostId       UNIQUEIDENTIFIER NOT NULL REFERENCES Posts (Id) ON DELETE CASCADE,
    DeputyPostId UNIQUEIDENTIFIER NOT NULL REFERENCES Posts (Id),
    PRIMARY KEY (PostId, DeputyPostId)
);
GO

CREATE TABLE PostsRoles (
    PostId UNIQUEIDENTIFIER NOT NULL REFERENCES Posts (Id) ON DELETE CASCADE,
    RoleId UNIQUEIDENTIFIER NOT NULL REFERENCES Roles (Id) ON DELETE CASCADE,
    PRIMARY KEY (PostId, RoleId)
);
GO

CREATE TABLE UsersPosts (
    PostId    UNIQUEIDENTIFIER NOT NULL REFERENCES Posts (Id) ON DELETE CASCADE,
    UserId    UNIQUEIDENTIFIER NOT NULL REFERENCES Users (Id) ON DELETE CASCADE,
    IsPrimary BIT NOT NULL DEFAULT 0,
    PRIMARY KEY (PostId, UserId)
);
GO

CREATE TABLE UsersRoles (
    UserId UNIQUEIDENTIFIER NOT NULL REFERENCES Users (Id) ON DELETE CASCADE,
    RoleId UNIQUEIDENTIFIER NOT NULL REFERENCES Roles (Id) ON DELETE CASCADE,
    PRIMARY KEY (UserId, RoleId)
);
GO

CREATE TABLE Attributes (
    Name          NVARCHAR(256) NOT NULL PRIMARY KEY,
    Description   NVARCHAR(MAX),
    Applicability TINYINT NOT NULL DEFAULT 0
);
GO

CREATE TABLE AttributesValues (
    Name    NVARCHAR(256) NOT NULL,
    OwnerId UNIQUEIDENTIFIER NOT NULL,
    Value   NVARCHAR(MAX),
    PRIMARY KEY (Name, OwnerId)
);
GO

CREATE TABLE Products (
    Id          UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Name        NVARCHAR(512) NOT NULL,
    Description NVARCHAR(MAX)
);
GO

CREATE TABLE ProductsComponents (
    Id            UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    ProductId     UNIQUEIDENTIFIER NOT NULL REFERENCES Products (Id) ON DELETE CASCADE,
    Type          TINYINT NOT NULL,
    Name          NVARCHAR(512) NOT NULL,
    Configuration NVARCHAR(MAX)
);
GO

CREATE TABLE ProductsKits (
    Id   UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    Name NVARCHAR(512) NOT NULL
);
GO

CREATE TABLE ProductsKitsComponents (
    KitId       UNIQUEIDENTIFIER NOT NULL REFERENCES ProductsKits (Id) ON DELETE CASCADE,
    ComponentId UNIQUEIDENTIFIER NOT NULL REFERENCES ProductsComponents (Id) ON DELETE CASCADE,
    PRIMARY KEY (KitId, ComponentId)
);
GO

CREATE TABLE Profiles (
    Id        INT IDENTITY(1,1) PRIMARY KEY,
    ProductId UNIQUEIDENTIFIER NOT NULL,
    UserId    UNIQUEIDENTIFIER
);
GO

CREATE TABLE ProfilesNodes (
    Id        INT IDENTITY(1,1) PRIMARY KEY,
    Name      NVARCHAR(512) NOT NULL,
    ParentId  INTEGER REFERENCES ProfilesNodes (Id),
    ProfileId INTEGER NOT NULL REFERENCES Profiles (Id)
);
GO

CREATE TABLE ProfilesParameters (
    Id        INT IDENTITY(1,1) PRIMARY KEY,
    Name      NVARCHAR(512) NOT NULL,
    NodeId    INTEGER NOT NULL REFERENCES ProfilesNodes (Id) ON DELETE CASCADE,
    ValueType INTEGER NOT NULL,
    Value     VARBINARY(MAX)
);
GO

CREATE TABLE Sessions (
    Id            UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    UserId        UNIQUEIDENTIFIER NOT NULL,
    ProductsKitId UNIQUEIDENTIFIER
);
GO

CREATE TABLE AccessTokens (
    Id             UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
    SessionId      UNIQUEIDENTIFIER NOT NULL REFERENCES Sessions (Id) ON DELETE CASCADE,
    RefreshToken   UNIQUEIDENTIFIER NOT NULL,
    CreationTime   DATETIME2 NOT NULL,
    ExpirationTime DATETIME2 NOT NULL
);
GO

CREATE TABLE ActionsLog (
    Id        BIGINT IDENTITY(1,1) PRIMARY KEY,
    Timestamp BIGINT NOT NULL,
    UserId    UNIQUEIDENTIFIER,
    Action    INTEGER NOT NULL,
    IsSucceed BIT NOT NULL,
    Request   NVARCHAR(MAX) NOT NULL DEFAULT '',
    Response  NVARCHAR(MAX) NOT NULL DEFAULT ''
);
CREATE INDEX IX_ActionsLog_Timestamp ON ActionsLog (Timestamp);
GO

CREATE TABLE SyncErrors (
    Id          INT IDENTITY(1,1) PRIMARY KEY,
    Timestamp   DATETIME2 NOT NULL,
    Code        INTEGER NOT NULL,
    Description NVARCHAR(MAX) NOT NULL DEFAULT '',
    Queue       NVARCHAR(256) NOT NULL DEFAULT '',
    Data        NVARCHAR(MAX) NOT NULL DEFAULT ''
);
GO

CREATE TABLE PasswordsHistory (
    Id        INT IDENTITY(1,1) PRIMARY KEY,
    UserId    UNIQUEIDENTIFIER NOT NULL REFERENCES Users (Id) ON DELETE CASCADE,
    Password  NVARCHAR(MAX) NOT NULL,
    CreatedAt DATETIME2 NOT NULL DEFAULT SYSUTCDATETIME()
);
GO

-- System roles (SystemElements in the server).
INSERT INTO Roles (Id, Name, Description) VALUES
    (N'8606E7B8-47E4-4CB6-AA29-F757E03492E8', N'Администраторы', N'Системная роль'),
    (N'C19BF2A2-F4A3-43C7-BA31-5F7ADE29321F', N'Эксперты', N'Системная роль'),
    (N'C5F10B80-0AE9-4592-88BF-0179CEFCBD87', N'Пользователи', N'Системная роль'),
    (N'3229854E-E033-4F11-9F71-5B79EE682990', N'Маркировщики документов', N'Системная роль'),
    (N'11676F74-F231-41B0-A725-28739F4AE8EB', N'Администраторы справочника общих задач', N'Системная роль'),
    (N'E4EEE9E8-AD70-4141-A082-0CE5964A667F', N'Мастер синхронизации', N'Системная роль'),
    (N'F4E72FD7-6F66-4C74-B3C1-8180A420E1B5', N'Администраторы заявок', N'Системная роль'),
    (N'9BF4C648-C3D1-4787-B9C9-2A4391A82565', N'Администраторы вертикали', N'Системная роль'),
    (N'C30B59CF-CD62-4ADD-8741-9A2448B3CEDD', N'Редакторы отчётов вертикали', N'Системная роль'),
    (N'01AE56B8-0CB3-434F-B090-D0C054F3FE71', N'Администраторы расчётов', N'Системная роль'),
    (N'6D5201CD-0DF3-4DE9-A33A-74A571665A82', N'Пользователи системы менеджмента качества', N'Системная роль');
GO

-- The first administrator (login admin, password admin: change it after the first login), member of the Administrators role.
INSERT INTO Users (Id, Login, Password, FirstName, MiddleName, LastName, Description, Status, Pcdt) VALUES
    (N'5E0C8B0A-6F1D-4C2B-9A57-3D2B1F7A0001', N'admin', N'yfkEqDBYY4dlmm/Op6LAFaAGThFEQDmqBi4aLartheY=', N'Администратор', N'', N'', N'', 0, SYSUTCDATETIME());
GO

INSERT INTO UsersRoles (UserId, RoleId) VALUES (N'5E0C8B0A-6F1D-4C2B-9A57-3D2B1F7A0001', N'8606E7B8-47E4-4CB6-AA29-F757E03492E8');
GO

-- The products (ProductsIds in the server).
INSERT INTO Products (Id, Name) VALUES
    (N'2AA1FFD1-5BC9-48B3-9B1A-017A4CF227B3', N'Комплекс'),
    (N'AD4BD229-1559-433D-BC59-3ED93AA68CE3', N'Лоцман'),
    (N'27188154-5086-4F1D-AE78-B63914F4ACC0', N'Полином'),
    (N'2199E8D6-5567-48E8-AC22-A70830571240', N'Вертикаль'),
    (N'61632E66-61D6-41D3-A99C-C6A5BB05F1C8', N'Норматив расхода материалов'),
    (N'BB5F24AA-3AB6-4DC0-8467-3BD77C0B9054', N'Норматив трудоемкости'),
    (N'897E2DB9-5C60-4485-A67D-EE6016C17C02', N'Оптимизация режимов резания'),
    (N'CB8D39AB-8587-4931-9D2B-9B616C02D28A', N'Сварка'),
    (N'53D22336-D41B-40EC-890B-D9D6AD29D8D5', N'Норматив ГПА');
GO

INSERT INTO Metadata (Name, Value) VALUES ('Version', N'24.1.0.2');
GO

-- Node of a profile by its path ("/a/b"), used by the profiles repository.
CREATE PROCEDURE GetProfilesNodeIdByPath @ProductId UNIQUEIDENTIFIER, @UserId UNIQUEIDENTIFIER, @Path NVARCHAR(MAX)
AS
BEGIN
    SET NOCOUNT ON;
    WITH Tree AS (
        SELECT n.Id, CAST('/' + n.Name AS NVARCHAR(MAX)) AS Path
        FROM ProfilesNodes n JOIN Profiles p ON p.Id = n.ProfileId
        WHERE n.ParentId IS NULL AND p.ProductId = @ProductId
          AND ((@UserId IS NULL AND p.UserId IS NULL) OR p.UserId = @UserId)
        UNION ALL
        SELECT c.Id, CAST(t.Path + '/' + c.Name AS NVARCHAR(MAX))
        FROM ProfilesNodes c JOIN Tree t ON c.ParentId = t.Id
    )
    SELECT TOP 1 Id FROM Tree WHERE Path = @Path;
END
GO
