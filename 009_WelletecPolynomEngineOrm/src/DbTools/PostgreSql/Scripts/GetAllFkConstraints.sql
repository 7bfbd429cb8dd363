-- Table and name of every foreign key of a schema.
SELECT quote_ident(n.nspname) || '.' || quote_ident(t.relname), quote_ident(c.conname)
FROM pg_constraint c JOIN pg_class t ON t.oid = c.conrelid JOIN pg_namespace n ON n.oid = t.relnamespace
WHERE c.contype = 'f' AND n.nspname = @schema;
