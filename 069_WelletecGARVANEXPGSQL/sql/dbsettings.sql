-- GARVANEX: settings of the database %dbname% for the console (local time stamps, text search).
ALTER DATABASE "%dbname%" SET datestyle TO 'ISO, DMY';
ALTER DATABASE "%dbname%" SET lock_timeout TO '30s';
