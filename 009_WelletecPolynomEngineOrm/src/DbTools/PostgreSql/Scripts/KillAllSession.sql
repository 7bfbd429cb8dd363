-- Ends every other session of the database, so that it can be dropped.
SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname = @NAME AND pid <> pg_backend_pid();
