-- The demo users' passwords: both admin and tech1 sign in with the password 'demo'. Stored the way
-- DGProtectedData (stubs/DG/Encryption.cs) stores them: PBKDF2 with HMAC-SHA256 over the UTF-8
-- password, 16 bytes of salt, 10000 iterations, 32 bytes of hash, salt and hash in Base64.
USE rt_demo;

INSERT INTO ProtectedData (Category, DataKey, Type, Salt, Hash, Iterations, LastUpdate) VALUES
    ('Generic', 'admin', 'Password', 'YSZWF82HRrYoIMIwWHT2fw==', 'bZOIiDpIUrNfKm/DjsWf6K+prVHtXfqS98HoAmIWaNY=', 10000, NOW()),
    ('Generic', 'tech1', 'Password', '2H+gndCMvrs6t32RCKadJQ==', 'XivqFY9Zvkx0639+HEKqr//O6/H+YpMfb8RaCP5Qcrw=', 10000, NOW());
