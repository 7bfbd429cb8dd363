-- Schema of the common web repository (PostgreSQL), version 24.1.0.2 (Versions.Current).
-- Tables and columns follow Names.cs and the readers in DataReaderExtensions.cs (columns read by position keep their order).

CREATE TABLE Metadata (
    Name        VARCHAR(256) NOT NULL PRIMARY KEY,
    Value       TEXT
);

CREATE TABLE Users (
    Id           UUID NOT NULL PRIMARY KEY,
    Login        VARCHAR(256) NOT NULL,
    Password     TEXT,
    PasswordData TEXT,
    FirstName    VARCHAR(256) NOT NULL DEFAULT '',
    MiddleName   VARCHAR(256) NOT NULL DEFAULT '',
    LastName     VARCHAR(256) NOT NULL DEFAULT '',
    Description  TEXT,
    Email        VARCHAR(256),
    Phone        VARCHAR(64),
    Photo        BYTEA,
    Status       SMALLINT NOT NULL DEFAULT 0,
    Flac         SMALLINT NOT NULL DEFAULT 0,
    Mfa          SMALLINT NOT NULL DEFAULT 0,
    MfaData      BYTEA,
    IsExternal   BOOLEAN NOT NULL DEFAULT FALSE,
    Lldt         TIMESTAMPTZ,
    Pcdt         TIMESTAMPTZ
);
CREATE UNIQUE INDEX IX_Users_Login ON Users (LOWER(Login));

CREATE TABLE OrgUnits (
    Id          UUID NOT NULL PRIMARY KEY,
    Name        VARCHAR(512) NOT NULL,
    Description TEXT,
    ParentId    UUID REFERENCES OrgUnits (Id),
    Code        VARCHAR(256),
    Phone       VARCHAR(64),
    WebPage     VARCHAR(512)
);

CREATE TABLE Posts (
    Id              UUID NOT NULL PRIMARY KEY,
    OrgUnitId       UUID NOT NULL REFERENCES OrgUnits (Id) ON DELETE CASCADE,
    Name            VARCHAR(512) NOT NULL,
    Description     TEXT,
    Code            VARCHAR(256),
    IsManagerial    BOOLEAN NOT NULL DEFAULT FALSE,
    CanHaveDeputies BOOLEAN NOT NULL DEFAULT FALSE
);

CREATE TABLE Roles (
    Id          UUID NOT NULL PRIMARY KEY,
    Name        VARCHAR(512) NOT NULL,
    Description TEXT
);

CREATE TABLE PostsDeputies (
    PostId       UUID NOT NULL REFERENCES Posts (Id) ON DELETE CASCADE,
    DeputyPostId UUID NOT NULL REFERENCES Posts (Id) ON DELETE CASCADE,
    PRIMARY KEY (PostId, DeputyPostId)
);

CREATE TABLE PostsRoles (
    PostId UUID NOT NULL REFERENCES Posts (Id) ON DELETE CASCADE,
    RoleId UUID NOT NULL REFERENCES Roles (Id) ON DELETE CASCADE,
    PRIMARY KEY (PostId, RoleId)
);

CREATE TABLE UsersPosts (
    PostId    UUID NOT NULL REFERENCES Posts (Id) ON DELETE CASCADE,
    UserId    UUID NOT NULL REFERENCES Users (Id) ON DELETE CASCADE,
    IsPrimary BOOLEAN NOT NULL DEFAULT FALSE,
    PRIMARY KEY (PostId, UserId)
);

CREATE TABLE UsersRoles (
    UserId UUID NOT NULL REFERENCES Users (Id) ON DELETE CASCADE,
    RoleId UUID NOT NULL REFERENCES Roles (Id) ON DELETE CASCADE,
    PRIMARY KEY (UserId, RoleId)
);

CREATE TABLE Attributes (
    Name          VARCHAR(256) NOT NULL PRIMARY KEY,
    Description   TEXT,
    Applicability SMALLINT NOT NULL DEFAULT 0
);

CREATE TABLE AttributesValues (
    Name    VARCHAR(256) NOT NULL,
    OwnerId UUID NOT NULL,
    Value   TEXT,
    PRIMARY KEY (Name, OwnerId)
);

CREATE TABLE Products (
    Id          UUID NOT NULL PRIMARY KEY,
    Name        VARCHAR(512) NOT NULL,
    Description TEXT
);

CREATE TABLE ProductsComponents (
    Id            UUID NOT NULL PRIMARY KEY,
    ProductId     UUID NOT NULL REFERENCES Products (Id) ON DELETE CASCADE,
    Type          SMALLINT NOT NULL,
    Name          VARCHAR(512) NOT NULL,
    Configuration TEXT
);

CREATE TABLE ProductsKits (
    Id   UUID NOT NULL PRIMARY KEY,
    Name VARCHAR(512) NOT NULL
);

CREATE TABLE ProductsKitsComponents (
    KitId       UUID NOT NULL REFERENCES ProductsKits (Id) ON DELETE CASCADE,
    ComponentId UUID NOT NULL REFERENCES ProductsComponents (Id) ON DELETE CASCADE,
    PRIMARY KEY (KitId, ComponentId)
);

CREATE TABLE Profiles (
    Id        SERIAL PRIMARY KEY,
    ProductId UUID NOT NULL,
    UserId    UUID
);

CREATE TABLE ProfilesNodes (
    Id        SERIAL PRIMARY KEY,
    Name      VARCHAR(512) NOT NULL,
    ParentId  INTEGER REFERENCES ProfilesNodes (Id) ON DELETE CASCADE,
    ProfileId INTEGER NOT NULL REFERENCES Profiles (Id) ON DELETE CASCADE
);

CREATE TABLE ProfilesParameters (
    Id        SERIAL PRIMARY KEY,
    Name      VARCHAR(512) NOT NULL,
    NodeId    INTEGER NOT NULL REFERENCES ProfilesNodes (Id) ON DELETE CASCADE,
    ValueType INTEGER NOT NULL,
    Value     BYTEA
);

CREATE TABLE Sessions (
    Id            UUID NOT NULL PRIMARY KEY,
    UserId        UUID NOT NULL,
    ProductsKitId UUID
);

CREATE TABLE AccessTokens (
    Id             UUID NOT NULL PRIMARY KEY,
    SessionId      UUID NOT NULL REFERENCES Sessions (Id) ON DELETE CASCADE,
    RefreshToken   UUID NOT NULL,
    CreationTime   TIMESTAMPTZ NOT NULL,
    ExpirationTime TIMESTAMPTZ NOT NULL
);

CREATE TABLE ActionsLog (
    Id        BIGSERIAL PRIMARY KEY,
    Timestamp BIGINT NOT NULL,
    UserId    UUID,
    Action    INTEGER NOT NULL,
    IsSucceed BOOLEAN NOT NULL,
    Request   TEXT NOT NULL DEFAULT '',
    Response  TEXT NOT NULL DEFAULT ''
);
CREATE INDEX IX_ActionsLog_Timestamp ON ActionsLog (Timestamp);

CREATE TABLE SyncErrors (
    Id          SERIAL PRIMARY KEY,
    Timestamp   TIMESTAMPTZ NOT NULL,
    Code        INTEGER NOT NULL,
    Description TEXT NOT NULL DEFAULT '',
    Queue       VARCHAR(256) NOT NULL DEFAULT '',
    Data        TEXT NOT NULL DEFAULT ''
);

CREATE TABLE PasswordsHistory (
    Id        SERIAL PRIMARY KEY,
    UserId    UUID NOT NULL REFERENCES Users (Id) ON DELETE CASCADE,
    Password  TEXT NOT NULL,
    CreatedAt TIMESTAMPTZ NOT NULL DEFAULT NOW()
);

-- System roles (SystemElements in the server).
INSERT INTO Roles (Id, Name, Description) VALUES
    ('8606E7B8-47E4-4CB6-AA29-F757E03492E8', 'Администраторы', 'Системная роль'),
    ('C19BF2A2-F4A3-43C7-BA31-5F7ADE29321F', 'Эксперты', 'Системная роль'),
    ('C5F10B80-0AE9-4592-88BF-0179CEFCBD87', 'Пользователи', 'Системная роль'),
    ('3229854E-E033-4F11-9F71-5B79EE682990', 'Маркировщики документов', 'Системная роль'),
    ('11676F74-F231-41B0-A725-28739F4AE8EB', 'Администраторы справочника общих задач', 'Системная роль'),
    ('E4EEE9E8-AD70-4141-A082-0CE5964A667F', 'Мастер синхронизации', 'Системная роль'),
    ('F4E72FD7-6F66-4C74-B3C1-8180A420E1B5', 'Администраторы заявок', 'Системная роль'),
    ('9BF4C648-C3D1-4787-B9C9-2A4391A82565', 'Администраторы вертикали', 'Системная роль'),
    ('C30B59CF-CD62-4ADD-8741-9A2448B3CEDD', 'Редакторы отчётов вертикали', 'Системная роль'),
    ('01AE56B8-0CB3-434F-B090-D0C054F3FE71', 'Администраторы расчётов', 'Системная роль'),
    ('6D5201CD-0DF3-4DE9-A33A-74A571665A82', 'Пользователи системы менеджмента качества', 'Системная роль');

-- The first administrator (login admin, password admin: change it after the first login), member of the Administrators role.
INSERT INTO Users (Id, Login, Password, FirstName, MiddleName, LastName, Description, Status, Pcdt) VALUES
    ('5E0C8B0A-6F1D-4C2B-9A57-3D2B1F7A0001', 'admin', 'yfkEqDBYY4dlmm/Op6LAFaAGThFEQDmqBi4aLartheY=', 'Администратор', '', '', '', 0, NOW());
INSERT INTO UsersRoles (UserId, RoleId) VALUES ('5E0C8B0A-6F1D-4C2B-9A57-3D2B1F7A0001', '8606E7B8-47E4-4CB6-AA29-F757E03492E8');

-- The products (ProductsIds in the server).
INSERT INTO Products (Id, Name) VALUES
    ('2AA1FFD1-5BC9-48B3-9B1A-017A4CF227B3', 'Комплекс'),
    ('AD4BD229-1559-433D-BC59-3ED93AA68CE3', 'Лоцман'),
    ('27188154-5086-4F1D-AE78-B63914F4ACC0', 'Полином'),
    ('2199E8D6-5567-48E8-AC22-A70830571240', 'Вертикаль'),
    ('61632E66-61D6-41D3-A99C-C6A5BB05F1C8', 'Норматив расхода материалов'),
    ('BB5F24AA-3AB6-4DC0-8467-3BD77C0B9054', 'Норматив трудоемкости'),
    ('897E2DB9-5C60-4485-A67D-EE6016C17C02', 'Оптимизация режимов резания'),
    ('CB8D39AB-8587-4931-9D2B-9B616C02D28A', 'Сварка'),
    ('53D22336-D41B-40EC-890B-D9D6AD29D8D5', 'Норматив ГПА');

INSERT INTO Metadata (Name, Value) VALUES ('Version', '24.1.0.2');
