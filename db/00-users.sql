-- The application's login (web.config SqlUser / SqlPassword). The anonymous ''@'localhost'
-- account would shadow 'rt'@'%' for local logins, so the user exists @'localhost' too.
CREATE USER IF NOT EXISTS 'rt'@'localhost' IDENTIFIED BY 'rt-demo';
CREATE USER IF NOT EXISTS 'rt'@'%' IDENTIFIED BY 'rt-demo';
GRANT ALL PRIVILEGES ON *.* TO 'rt'@'localhost';
GRANT ALL PRIVILEGES ON *.* TO 'rt'@'%';
