-- Profiles storage, version 3.1 (MS SQL Server). Column order matters: the repository reads rows by ordinal.
IF OBJECT_ID('Metadata') IS NULL CREATE TABLE Metadata (Name nvarchar(255) PRIMARY KEY, Value nvarchar(255));
IF OBJECT_ID('Profiles') IS NULL CREATE TABLE Profiles (Id uniqueidentifier PRIMARY KEY, Name nvarchar(255) NOT NULL);
IF OBJECT_ID('Nodes') IS NULL CREATE TABLE Nodes (Id int IDENTITY(1,1) PRIMARY KEY, ParentId int NOT NULL, ProfileId uniqueidentifier NOT NULL, Name nvarchar(255) NOT NULL);
IF OBJECT_ID('Parameters') IS NULL CREATE TABLE Parameters (Id int IDENTITY(1,1) PRIMARY KEY, Name nvarchar(255) NOT NULL, NodeId int NOT NULL, ValueType int NOT NULL);
IF OBJECT_ID('IntValues') IS NULL CREATE TABLE IntValues (Id int PRIMARY KEY, Value int);
IF OBJECT_ID('LongValues') IS NULL CREATE TABLE LongValues (Id int PRIMARY KEY, Value bigint);
IF OBJECT_ID('DoubleValues') IS NULL CREATE TABLE DoubleValues (Id int PRIMARY KEY, Value float);
IF OBJECT_ID('StringValues') IS NULL CREATE TABLE StringValues (Id int PRIMARY KEY, Value nvarchar(max));
IF OBJECT_ID('BinaryValues') IS NULL CREATE TABLE BinaryValues (Id int PRIMARY KEY, Value varbinary(max));
IF NOT EXISTS (SELECT 1 FROM Metadata WHERE Name = 'Version') INSERT INTO Metadata (Name, Value) VALUES ('Version', '3.1.0.0');
