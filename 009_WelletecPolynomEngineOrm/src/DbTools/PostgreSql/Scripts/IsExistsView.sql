SELECT view_definition AS "VIEW_DEFINITION" FROM information_schema.views WHERE table_schema = @schemaName AND table_name = @viewName;
