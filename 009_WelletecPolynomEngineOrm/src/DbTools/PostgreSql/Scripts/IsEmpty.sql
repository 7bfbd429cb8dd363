-- Returns true when the schema holds a table or a view.
SELECT EXISTS (SELECT 1 FROM information_schema.tables WHERE table_schema = @schemaName);
