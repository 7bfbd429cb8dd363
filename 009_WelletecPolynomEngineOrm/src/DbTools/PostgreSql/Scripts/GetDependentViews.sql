-- Views that read the table.
SELECT DISTINCT v.relname AS viewname, pg_get_viewdef(v.oid) AS view_definition
FROM pg_depend d
JOIN pg_rewrite r ON r.oid = d.objid
JOIN pg_class v ON v.oid = r.ev_class AND v.relkind = 'v'
JOIN pg_class t ON t.oid = d.refobjid
JOIN pg_namespace n ON n.oid = t.relnamespace
WHERE n.nspname = @schemaName AND t.relname = @tableName AND v.oid <> t.oid;
