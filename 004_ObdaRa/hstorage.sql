-- The history/user database (hstorage.lfn) with the tables and columns DBConnection's queries use.
-- Run by the OleDb stand-in (stubs/OleDb) on a missing or empty database file. The keys make the second
-- insert of DBConnection's insert-then-update writes fail, so that they update; ID columns compare
-- without case, as Jet's text does. FBGames is created by DBConnection itself.
CREATE TABLE Users (User_ID TEXT COLLATE NOCASE PRIMARY KEY, Password TEXT);
CREATE TABLE Messages (User_ID TEXT COLLATE NOCASE, Partner_ID TEXT COLLATE NOCASE, Messages TEXT, Date TEXT, IsIncomming BOOLEAN);
CREATE TABLE History (Partner_ID TEXT COLLATE NOCASE PRIMARY KEY, IsHistory BOOLEAN DEFAULT FALSE);
CREATE TABLE Errors (errortype TEXT, message TEXT);
CREATE TABLE Settings (Settings_ID INTEGER NOT NULL DEFAULT 1 UNIQUE, StartupMode TEXT);
