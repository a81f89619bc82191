-- The settings of Globals.Configuration that no table of the application's SQL holds, in the
-- demo company database.
USE rt_demo;

-- Company-wide switches, read by name; the names are the keys the client configuration sends
-- (ConfigurationController). EautoOverAllocationSetting is the e-automate over-allocation policy
-- (Configuration.OverAllocationSettings: 0 Prevent, 1 Warn, 2 Cancel, 3 UsePreOrder).
INSERT INTO RTCoOptions (Name, Value) VALUES
    ('EnableMeters', '1'),
    ('EnableHelpDesk', '0'),
    ('EautoOverAllocationSetting', '1'),
    ('ServiceableItemsEnabled', '0'),
    ('AutoInvoiceFromRTEnabled', '1'),
    ('FaxTestEnabled', '0');

-- Call-list colour (RRGGBB) of each priority; the bill-code colours are RTFeatureOptions rows of
-- feature 21 (UseCustomListConfig), added on the feature page.
CREATE TABLE RTPriorityColors (
    PriorityID INT NOT NULL PRIMARY KEY,
    Color VARCHAR(6) NOT NULL
);
INSERT INTO RTPriorityColors (PriorityID, Color) VALUES (1, 'FF0000'), (2, '00A000');

-- Barcode-scanner apps the client opens by URL, chosen by the client's user agent (a regular
-- expression). The app returns to the page it is given, putting the code where AppPlaceholder is.
-- ios-bc and android-bcs are built in (the feature page neither edits nor deletes them, nor
-- switches ios-bc off).
CREATE TABLE RTBarcodeSettings (
    AppID VARCHAR(50) NOT NULL PRIMARY KEY,
    AppUrl VARCHAR(1000) NOT NULL DEFAULT '',
    AppPlaceholder VARCHAR(50) NOT NULL DEFAULT '',
    UserAgentPattern VARCHAR(255) NOT NULL DEFAULT '',
    Enabled TINYINT(1) NOT NULL DEFAULT 0
);
INSERT INTO RTBarcodeSettings (AppID, AppUrl, AppPlaceholder, UserAgentPattern, Enabled) VALUES
    ('ios-bc', 'pic2shop://scan?callback=', 'EAN', 'iPhone|iPad|iPod', 1),
    ('android-bcs', 'zxing://scan/?ret=', '{CODE}', 'Android', 1);
