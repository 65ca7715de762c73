-- The TORDATOR_TO database on MariaDB, which stands in for SQL Server: the database is named dbo so
-- that dbo.table and dbo.procedure resolve. Each procedure is in its plainest working form.
DROP DATABASE IF EXISTS dbo;
CREATE DATABASE dbo CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE USER IF NOT EXISTS 'syriren'@'localhost' IDENTIFIED BY 'syriren';
CREATE USER IF NOT EXISTS 'syriren'@'127.0.0.1' IDENTIFIED BY 'syriren';
GRANT ALL ON dbo.* TO 'syriren'@'localhost';
GRANT ALL ON dbo.* TO 'syriren'@'127.0.0.1';
USE dbo;

-- Hotels and their bookings
CREATE TABLE ds_Hotels (KNr INT NOT NULL PRIMARY KEY, Name VARCHAR(200) NOT NULL, Waehrung VARCHAR(3) NOT NULL);
CREATE TABLE ds_Channels (UID INT NOT NULL PRIMARY KEY, KNr INT NOT NULL, Aktiv BOOLEAN NOT NULL);
CREATE TABLE ds_ChannelConfig (ChannelUID INT NOT NULL, Name VARCHAR(50) NOT NULL, Wert VARCHAR(500) NULL);
CREATE TABLE ds_Zimmer (UID INT NOT NULL PRIMARY KEY, KNr INT NOT NULL, ZTyp INT NOT NULL, Aktiv BOOLEAN NOT NULL);
CREATE TABLE ds_LORLAZO_CF_Feldbeschriftung (FeldName VARCHAR(100) NOT NULL, Sprache INT NOT NULL, Beschriftung VARCHAR(1000) NOT NULL);
CREATE TABLE ds_IBE_Verfuegbarkeit (
  BMID INT NULL, KNr INT NULL, KontID INT NOT NULL, Datum DATETIME NOT NULL, ZID INT NOT NULL, ZTyp INT NOT NULL,
  Kapazitaet INT NOT NULL, Tag INT NULL, Preis DOUBLE NULL, PreisPauschal DECIMAL(19,4) NULL,
  PreisVerlaengerung DECIMAL(19,4) NULL, MinNaechte INT NOT NULL, MaxNaechte INT NULL, Uebernaechte INT NOT NULL,
  CTA BOOLEAN NULL, CTD BOOLEAN NULL, RatenID INT NOT NULL, RatenCode VARCHAR(50) NULL, IstD21Standard BOOLEAN NOT NULL,
  IstPauschale BOOLEAN NULL, NurMitCodeBuchbar BOOLEAN NULL, MinBelegung INT NULL, StandardBelegung INT NOT NULL,
  MaxBelegung INT NULL, ExclusivPreis BOOLEAN NULL, GeschlossenDurchExclusivRate BOOLEAN NULL,
  SumKapazitaet INT NOT NULL, IstVerlaengerungsnacht BOOLEAN NULL);

-- Distribution: the hotels' channel accounts, visits, charges and cost trees
CREATE TABLE ds_DM_HotelIDs (
  GUID CHAR(36) NOT NULL PRIMARY KEY, KNr INT NULL, ChannelID INT NOT NULL, HotelID VARCHAR(50) NOT NULL,
  HotelName VARCHAR(500) NOT NULL, BMID INT NULL, Activ BOOLEAN NULL, GebuehrenWert DOUBLE NULL,
  GebuehrenTyp INT NULL, ErstelltAm DATETIME NOT NULL);
CREATE TABLE ds_DM_Tracking (GUID CHAR(36) NOT NULL, KNr INT NOT NULL, ChannelID INT NOT NULL, ErstelltAm DATETIME NOT NULL);
CREATE TABLE ds_DM_BudgetTracking (
  GUID CHAR(36) NOT NULL PRIMARY KEY, GUIDTracking CHAR(36) NOT NULL, KNr INT NOT NULL, ChannelID INT NOT NULL,
  Wert DOUBLE NOT NULL, CheckIn DATETIME NULL, ErstelltAm DATETIME NOT NULL);
CREATE TABLE ds_DM_Kostenbaum (ChannelID INT NOT NULL, KNr INT NOT NULL, Merkmal VARCHAR(50) NULL, Wert DOUBLE NOT NULL, Erlaubt BOOLEAN NOT NULL);

-- Widgets: a hotel's instance of a widget, its data and its settings (a null Sprache for every language)
CREATE TABLE ds_WD_Instanzen (GUID CHAR(36) NOT NULL PRIMARY KEY, WidgetID CHAR(36) NOT NULL, WidgetTyp INT NOT NULL, KNr INT NOT NULL);
CREATE TABLE ds_WD_Data (GUID CHAR(36) NOT NULL PRIMARY KEY, InstanzID CHAR(36) NOT NULL);
CREATE TABLE ds_WD_Settings (
  GUID CHAR(36) NOT NULL PRIMARY KEY, WidgetID CHAR(36) NOT NULL, KNr INT NOT NULL, `Key` VARCHAR(100) NOT NULL,
  Value VARCHAR(1000) NULL, Sprache INT NULL);

DELIMITER ;;
CREATE PROCEDURE sp_Hotel_Laden(IN IN_KNr INT)
BEGIN
  SELECT KNr, Name, Waehrung FROM ds_Hotels WHERE KNr = IN_KNr;
END;;

-- 0 or NULL leaves a criterion out; each channel has a row for each configuration value.
CREATE PROCEDURE sp_Channels_Suchen(IN IN_UID INT, IN IN_Verzeichnis VARCHAR(500), IN IN_KNr INT, IN IN_MitDeaktivierten BOOLEAN)
BEGIN
  SELECT c.UID, c.KNr, k.Name, k.Wert FROM ds_Channels c LEFT JOIN ds_ChannelConfig k ON k.ChannelUID = c.UID
  WHERE (IN_UID = 0 OR c.UID = IN_UID) AND (IN_KNr = 0 OR c.KNr = IN_KNr) AND (IN_MitDeaktivierten OR c.Aktiv)
    AND (IN_Verzeichnis IS NULL OR EXISTS (SELECT 1 FROM ds_ChannelConfig v WHERE v.ChannelUID = c.UID AND v.Name = 'Verzeichnis' AND v.Wert = IN_Verzeichnis))
  ORDER BY c.UID;
END;;

CREATE PROCEDURE sp_Zimmer_Laden(IN IN_KNr INT, IN IN_MitDeaktivierten BOOLEAN)
BEGIN
  SELECT UID, ZTyp FROM ds_Zimmer WHERE KNr = IN_KNr AND (IN_MitDeaktivierten OR Aktiv) ORDER BY UID;
END;;

-- A NULL field name gives every field of the language.
CREATE PROCEDURE sp_LORLAZO_CF_FeldBeschriftungBook(IN IN_FeldName VARCHAR(100), IN IN_Sprache INT, IN IN_BeschriftungsGruppe INT)
BEGIN
  SELECT FeldName, Beschriftung FROM ds_LORLAZO_CF_Feldbeschriftung
  WHERE Sprache = IN_Sprache AND (IN_FeldName IS NULL OR FeldName = IN_FeldName);
END;;

-- The hotel's rates from arrival to departure, both days included; -1 leaves a criterion out.
CREATE PROCEDURE sp_IBE_Verfuegbarkeit(IN IN_Anreise DATETIME, IN IN_Abreise DATETIME, IN IN_KNr INT, IN IN_BMID INT,
  IN IN_Gruppe INT, IN IN_ZTyp INT, IN IN_AnzahlZimmer INT, IN IN_PID INT, IN IN_NurPauschalen BOOLEAN,
  IN IN_MitPauschalen BOOLEAN, IN IN_ZID INT, IN IN_Land INT, IN IN_Region INT, IN IN_Ort INT,
  IN IN_MaxNaechteIgnorieren BOOLEAN, IN IN_VerfuegbarkeitskalenderModus BOOLEAN)
BEGIN
  SELECT * FROM ds_IBE_Verfuegbarkeit
  WHERE KNr = IN_KNr AND Datum BETWEEN DATE(IN_Anreise) AND IN_Abreise
    AND (IN_BMID = -1 OR BMID = IN_BMID) AND (IN_ZTyp = -1 OR ZTyp = IN_ZTyp) AND (IN_ZID = -1 OR ZID = IN_ZID)
  ORDER BY Datum, ZTyp;
END;;

CREATE PROCEDURE sp_DM_Tracking_Add(IN IN_GUID CHAR(36), IN IN_KNr INT, IN IN_ChannelID INT)
BEGIN
  INSERT INTO ds_DM_Tracking (GUID, KNr, ChannelID, ErstelltAm) VALUES (IN_GUID, IN_KNr, IN_ChannelID, NOW());
  SELECT IN_GUID AS GUID;
END;;

CREATE PROCEDURE sp_DM_BudgetTracking_Add_CheckIn(IN IN_GUIDTracking CHAR(36), IN IN_KNr INT, IN IN_ChannelID INT, IN IN_Wert DOUBLE, IN IN_CheckIn DATETIME)
BEGIN
  DECLARE newGuid CHAR(36) DEFAULT UUID();
  INSERT INTO ds_DM_BudgetTracking (GUID, GUIDTracking, KNr, ChannelID, Wert, CheckIn, ErstelltAm)
  VALUES (newGuid, IN_GUIDTracking, IN_KNr, IN_ChannelID, IN_Wert, IN_CheckIn, NOW());
  SELECT newGuid AS GUID;
END;;

CREATE PROCEDURE sp_DM_BudgetTracking_Add(IN IN_GUIDTracking CHAR(36), IN IN_KNr INT, IN IN_ChannelID INT, IN IN_Wert DOUBLE)
BEGIN
  CALL sp_DM_BudgetTracking_Add_CheckIn(IN_GUIDTracking, IN_KNr, IN_ChannelID, IN_Wert, NULL);
END;;

CREATE PROCEDURE sp_DM_Kostenbaum_Laden(IN IN_ChannelID INT, IN IN_KNr INT)
BEGIN
  SELECT Merkmal, Wert, Erlaubt FROM ds_DM_Kostenbaum WHERE ChannelID = IN_ChannelID AND KNr = IN_KNr;
END;;

-- The settings of the hotel's widget with that GUID, or without a GUID of its first widget of that type.
CREATE PROCEDURE sp_WD_Instanz_Laden(IN IN_WidgetID CHAR(36), IN IN_WidgetTyp INT, IN IN_KNr INT)
BEGIN
  SELECT s.`Key`, s.Value, s.Sprache FROM ds_WD_Settings s
  WHERE s.KNr = IN_KNr AND s.WidgetID = (SELECT i.WidgetID FROM ds_WD_Instanzen i
    WHERE i.KNr = IN_KNr AND (i.WidgetID = IN_WidgetID OR (IN_WidgetID IS NULL AND i.WidgetTyp = IN_WidgetTyp))
    ORDER BY i.GUID LIMIT 1);
END;;
DELIMITER ;
