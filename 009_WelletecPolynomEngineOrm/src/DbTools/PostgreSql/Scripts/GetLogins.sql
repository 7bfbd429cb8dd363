-- Logins (roles that may log in); PostgreSQL keeps a password for each, none is an OS login.
SELECT rolname AS login, false AS "isWindowsAuthorization", NOT rolcanlogin AS "isDisabled" FROM pg_roles WHERE rolcanlogin AND rolname NOT LIKE 'pg\_%' ORDER BY rolname;
