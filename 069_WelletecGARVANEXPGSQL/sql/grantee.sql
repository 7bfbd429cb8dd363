-- GARVANEX: rights of the console user %username% on the GARVANEX structure.
DO $$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = '%username%') THEN
        CREATE ROLE "%username%" LOGIN;
    END IF;
END
$$;
GRANT USAGE ON SCHEMA public TO "%username%";
GRANT SELECT, INSERT, UPDATE, DELETE ON ALL TABLES IN SCHEMA public TO "%username%";
GRANT USAGE, SELECT ON ALL SEQUENCES IN SCHEMA public TO "%username%";
GRANT EXECUTE ON ALL FUNCTIONS IN SCHEMA public TO "%username%";
