-- GARVANEX: functions of the base structure and of the structure update
-- (ActualStructure.UpdateActualMetadata runs this after actual_structure_tables.sql).

-- Hosts with their system data, lock, busy state and groups; the column order is the one that
-- the console's HostGetter reads. all_hosts() and group_hosts() return its rows.
CREATE OR REPLACE VIEW public.host_list AS
    SELECT h.id, h.agentid, h.agentversion, h.hostname, h.state, h.statechangedat, h.statechangereason, h.lastreportat,
           h.blockedby, h.blockedat, h.blockedtask, h.platformid, COALESCE(s.osname, '') AS osname,
           COALESCE(s.is64bitos, false) AS is64bitos, COALESCE(s.linuxpacket, 0) AS linuxpacket,
           COALESCE(s.systemdrivefreespace, 0) AS freespace, h.lastloggedonuser, COALESCE(s.problems, '') AS problems,
           EXISTS (SELECT 1 FROM public.task_result r WHERE r.hostid = h.id AND r.status IN (0, 1, 2, 3)) AS busy,
           h.agentarchitecture,
           (SELECT r.status FROM public.task_result r WHERE r.hostid = h.id AND r.taskid = h.blockedtask LIMIT 1) AS blockedtask_status,
           (SELECT array_agg(gh.groupid ORDER BY gh.groupid) FROM public.group_host gh WHERE gh.hostid = h.id) AS groups,
           (SELECT n.preferredip FROM public.host_netsettings n WHERE n.hostid = h.id AND COALESCE(n.preferredip, '') <> '' ORDER BY n.id LIMIT 1) AS ip,
           h.test, h.serverside AS server,
           EXISTS (SELECT 1 FROM public.group_host gh JOIN public."group" g ON g.id = gh.groupid WHERE gh.hostid = h.id AND g.isolated) AS isolated,
           h.sort_array,
           ROW_NUMBER() OVER (ORDER BY h.sort_array, h.hostname, h.id) AS ordernum
    FROM public.host h
    LEFT OUTER JOIN public.host_syssettings s ON s.hostid = h.id;

CREATE OR REPLACE FUNCTION public.all_hosts()
RETURNS SETOF public.host_list LANGUAGE sql STABLE AS $$
    SELECT * FROM public.host_list
$$;

-- The hosts of one group.
CREATE OR REPLACE FUNCTION public.group_hosts(group_id integer)
RETURNS SETOF public.host_list LANGUAGE sql STABLE AS $$
    SELECT l.* FROM public.host_list l WHERE l.id IN (SELECT gh.hostid FROM public.group_host gh WHERE gh.groupid = group_id)
$$;

-- Run state of each task (TaskRunState: -1 saved, 2 running, 5 completed) and its place in a
-- composite task.
CREATE OR REPLACE VIEW public.task_runstate AS
    SELECT t.id AS taskid, c.composite_id, c.composite_status, c.stepnum,
           (SELECT count(*) FROM public.composite s WHERE s.composite_id = c.composite_id) AS stepcount,
           CASE WHEN NOT EXISTS (SELECT 1 FROM public.task_result r WHERE r.taskid = t.id AND r.status <> -1) THEN -1
                WHEN EXISTS (SELECT 1 FROM public.task_result r WHERE r.taskid = t.id AND r.status IN (0, 1, 2, 3)) THEN 2
                ELSE 5 END AS runstate
    FROM public.task t
    LEFT OUTER JOIN public.composite c ON c.taskid = t.id;

-- Applies the imported structure description (actual_structure*): a missing table is created,
-- a missing column added, any other component (function, view, index, trigger) re-created.
-- Every failure is written to actual_structure_report with type 'E'.
CREATE OR REPLACE FUNCTION public.update_db_struct(app_version character varying)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    c record;
    f record;
BEGIN
    DELETE FROM public.actual_structure_report;
    FOR c IN SELECT * FROM public.actual_structure ORDER BY id LOOP
        BEGIN
            IF lower(c.component_type) = 'table' AND to_regclass('public.' || quote_ident(c.table_name)) IS NOT NULL THEN
                FOR f IN SELECT * FROM public.actual_structure_fields WHERE parent_id = c.id LOOP
                    IF NOT EXISTS (SELECT 1 FROM information_schema.columns
                                   WHERE table_schema = 'public' AND table_name = c.table_name AND column_name = f.field_name)
                       AND COALESCE(f.field_sql, '') <> '' THEN
                        EXECUTE f.field_sql;
                        INSERT INTO public.actual_structure_report (app_version, table_name, object_name, object_type, report_type, report_message)
                        VALUES (app_version, c.table_name, f.field_name, 'field', 'I', 'added');
                    END IF;
                END LOOP;
            ELSIF COALESCE(c.component_sql, '') <> '' THEN
                EXECUTE c.component_sql;
                INSERT INTO public.actual_structure_report (app_version, table_name, object_name, object_type, report_type, report_message)
                VALUES (app_version, c.table_name, c.component_name, c.component_type, 'I', 'created');
            END IF;
        EXCEPTION WHEN OTHERS THEN
            INSERT INTO public.actual_structure_report (app_version, table_name, object_name, object_type, report_type, report_message)
            VALUES (app_version, c.table_name, c.component_name, c.component_type, 'E', SQLERRM);
        END;
    END LOOP;
END
$$;

-- Hash of a product name (host_instproduct.hash), as the monitor fills it: the first 64 bits of its md5.
CREATE OR REPLACE FUNCTION public.compute_hash(value text)
RETURNS bigint LANGUAGE sql IMMUTABLE AS $$
    SELECT ('x' || substr(md5(COALESCE(value, '')), 1, 16))::bit(64)::bigint
$$;
