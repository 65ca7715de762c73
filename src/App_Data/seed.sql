-- Demo data: hotel 1001 (Hotel Seeblick) with channels (each under its BMID), rooms, rates for the
-- coming 30 days, labels in German (1) and English (2), its distribution accounts and its hotel-finder
-- widgets; hotel 1002 has no channel.
USE dbo;
INSERT INTO ds_Hotels VALUES (1001, 'Hotel Seeblick', 'EUR'), (1002, 'Pension Waldrand', 'CHF');

INSERT INTO ds_Channels VALUES (5, 1001, TRUE), (6, 1001, TRUE), (7, 1001, TRUE);
INSERT INTO ds_ChannelConfig VALUES
  (5, 'KNr', '1001'), (5, 'VNr', '1001'), (5, 'BMID', '5'), (5, 'Version', '1'), (5, 'Verzeichnis', 'seeblick'), (5, 'Channel', 'www.hotel-seeblick.example'),
  (6, 'KNr', '1001'), (6, 'VNr', '1001'), (6, 'BMID', '6'), (6, 'Version', '2'), (6, 'Verzeichnis', 'seeblick-yield'), (6, 'Channel', 'www.hotel-seeblick.example'),
  (7, 'KNr', '1001'), (7, 'VNr', '1001'), (7, 'BMID', '7'), (7, 'Version', '4'), (7, 'Verzeichnis', 'seeblick-v4'), (7, 'Channel', 'www.hotel-seeblick.example/buchen');

INSERT INTO ds_Zimmer VALUES (1, 1001, 1, TRUE), (2, 1001, 2, TRUE), (3, 1001, 4, TRUE);

-- Per day: single room 80 (standard occupancy 1), double room 100 and a cheaper non-standard rate 90,
-- and on every other day an apartment at 95 that is sold out.
INSERT INTO ds_IBE_Verfuegbarkeit (BMID, KNr, KontID, Datum, ZID, ZTyp, Kapazitaet, Preis, MinNaechte, Uebernaechte, RatenID, IstD21Standard, StandardBelegung, SumKapazitaet)
SELECT 5, 1001, 1, CURDATE() + INTERVAL seq DAY, 1, 1, 3, 80, 1, 1, 1, TRUE, 1, 3 FROM seq_0_to_29
UNION ALL SELECT 5, 1001, 1, CURDATE() + INTERVAL seq DAY, 2, 2, 2, 100, 1, 1, 1, TRUE, 2, 2 FROM seq_0_to_29
UNION ALL SELECT 5, 1001, 1, CURDATE() + INTERVAL seq DAY, 2, 2, 2, 90, 1, 1, 2, FALSE, 2, 2 FROM seq_0_to_29
UNION ALL SELECT 5, 1001, 1, CURDATE() + INTERVAL seq DAY, 3, 4, 0, 95, 1, 1, 1, TRUE, 4, 0 FROM seq_0_to_29 WHERE seq % 2 = 0;

INSERT INTO ds_LORLAZO_CF_Feldbeschriftung VALUES
  ('txtQuickBookHeader', 1, 'Jetzt buchen'), ('txtQuickBookHeader', 2, 'Book now'),
  ('lblArrival', 1, 'Anreise'), ('lblArrival', 2, 'Arrival'),
  ('lblDeparture', 1, 'Abreise'), ('lblDeparture', 2, 'Departure'),
  ('lblperson', 1, 'Personen'), ('lblperson', 2, 'Persons'),
  ('lblroom', 1, 'Zimmer'), ('lblroom', 2, 'Rooms'),
  ('btQuickBookSearch', 1, 'Suchen'), ('btQuickBookSearch', 2, 'Search'),
  ('lblPackages', 1, 'Angebote'), ('lblPackages', 2, 'Packages'),
  ('lblCancelRebook', 1, 'Stornieren / Umbuchen'), ('lblCancelRebook', 2, 'Cancel / rebook'),
  ('txtCompanyInfo', 1, 'Firmenbuchung'), ('txtCompanyInfo', 2, 'Company booking'),
  ('txtHotelFinderButton', 1, 'Direkt buchen'), ('txtHotelFinderButton', 2, 'Book direct'),
  ('lblEZ', 1, 'Einzelzimmer'), ('lblEZ', 2, 'Single room'),
  ('lblDZ', 1, 'Doppelzimmer'), ('lblDZ', 2, 'Double room'),
  ('lblMZ', 1, 'Mehrbettzimmer'), ('lblMZ', 2, 'Multi-bed room'),
  ('lblAPT', 1, 'Apartment'), ('lblAPT', 2, 'Apartment'),
  ('lblSU', 1, 'Suite'), ('lblSU', 2, 'Suite'),
  ('lblFW', 1, 'Ferienwohnung'), ('lblFW', 2, 'Holiday flat');

-- Channels: 36 GoogleFreeBooking (15 %), 30 Trivago (its cost tree), 38 TripAdvisor (no fee), 37 Idealo (inactive);
-- fee types: 0 fixed, 1 percentage.
INSERT INTO ds_DM_HotelIDs VALUES
  ('0b7e3c51-6f1e-4d59-9a51-2a0c4c1e1001', 1001, 36, 'G-1001', 'Hotel Seeblick', 5, TRUE, 15, 1, NOW()),
  ('0b7e3c51-6f1e-4d59-9a51-2a0c4c1e1002', 1001, 30, 'T-1001', 'Hotel Seeblick', 5, TRUE, 1, 0, NOW()),
  ('0b7e3c51-6f1e-4d59-9a51-2a0c4c1e1003', 1001, 38, 'A-1001', 'Hotel Seeblick', 5, TRUE, NULL, NULL, NOW()),
  ('0b7e3c51-6f1e-4d59-9a51-2a0c4c1e1004', 1001, 37, 'I-1001', 'Hotel Seeblick', 5, FALSE, 5, 0, NOW());
INSERT INTO ds_DM_Kostenbaum VALUES (30, 1001, NULL, 1.50, TRUE), (30, 1001, 'DE', 2.00, TRUE), (30, 1001, 'AT', 2.50, FALSE);

-- Hotel-finder widgets of hotel 1001: Trivago inline, TripAdvisor redirect, Idealo inactive, Google Hotel
-- Finder redirect to the page's own URL.
INSERT INTO ds_WD_Instanzen VALUES
  ('5a0d1c7e-0000-4000-8000-000000000001', '109d6969-52d4-4c0f-89e7-e953707c4fef', 1, 1001),
  ('5a0d1c7e-0000-4000-8000-000000000002', '89977b55-33c8-4a1d-b985-7dcdbbd5cb88', 1, 1001),
  ('5a0d1c7e-0000-4000-8000-000000000003', 'fd12cf79-f547-41f2-aa04-c8ddb859f490', 1, 1001),
  ('5a0d1c7e-0000-4000-8000-000000000004', 'f12e10f2-bebe-4b2b-b550-b99d29dbd45c', 1, 1001);
INSERT INTO ds_WD_Data VALUES
  ('6b1e2d8f-0000-4000-8000-000000000001', '5a0d1c7e-0000-4000-8000-000000000001'),
  ('6b1e2d8f-0000-4000-8000-000000000002', '5a0d1c7e-0000-4000-8000-000000000002'),
  ('6b1e2d8f-0000-4000-8000-000000000003', '5a0d1c7e-0000-4000-8000-000000000003'),
  ('6b1e2d8f-0000-4000-8000-000000000004', '5a0d1c7e-0000-4000-8000-000000000004');
INSERT INTO ds_WD_Settings VALUES
  (UUID(), '109d6969-52d4-4c0f-89e7-e953707c4fef', 1001, 'Mode', 'Inline', NULL),
  (UUID(), '109d6969-52d4-4c0f-89e7-e953707c4fef', 1001, 'Label', 'Direkt beim Hotel buchen', 1),
  (UUID(), '109d6969-52d4-4c0f-89e7-e953707c4fef', 1001, 'Label', 'Book with the hotel', 2),
  (UUID(), '109d6969-52d4-4c0f-89e7-e953707c4fef', 1001, 'StyleColor', '#c0392b', NULL),
  (UUID(), '109d6969-52d4-4c0f-89e7-e953707c4fef', 1001, 'StyleTop', '40%', NULL),
  (UUID(), '89977b55-33c8-4a1d-b985-7dcdbbd5cb88', 1001, 'Mode', 'Redirect', NULL),
  (UUID(), '89977b55-33c8-4a1d-b985-7dcdbbd5cb88', 1001, 'Url', 'https://www.hotel-seeblick.example/tripadvisor', NULL),
  (UUID(), 'fd12cf79-f547-41f2-aa04-c8ddb859f490', 1001, 'Mode', 'Inactive', NULL),
  (UUID(), 'f12e10f2-bebe-4b2b-b550-b99d29dbd45c', 1001, 'Mode', 'Redirect', NULL),
  (UUID(), 'f12e10f2-bebe-4b2b-b550-b99d29dbd45c', 1001, 'Url', '', NULL);
