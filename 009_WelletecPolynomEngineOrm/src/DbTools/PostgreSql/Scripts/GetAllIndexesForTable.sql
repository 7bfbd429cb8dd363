-- One row per index column, in key order; PostgreSQL has no clustered or compressed indexes.
SELECT i.relname AS "Index", a.attname AS "Column", x.indisprimary AS "PK", x.indisunique AS "Unique",
       'NONCLUSTERED'::text AS "Type", NULL::text AS "Compression"
FROM pg_index x
JOIN pg_class t ON t.oid = x.indrelid
JOIN pg_class i ON i.oid = x.indexrelid
JOIN pg_namespace n ON n.oid = t.relnamespace
JOIN LATERAL unnest(x.indkey) WITH ORDINALITY AS k(attnum, position) ON true
JOIN pg_attribute a ON a.attrelid = t.oid AND a.attnum = k.attnum
WHERE n.nspname = @schemaName AND t.relname = @tableName
ORDER BY i.relname, k.position;
