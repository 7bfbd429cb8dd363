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

-- Run state of each task (TaskRunState: -1 saved, 2 running, 5 completed, 10 will not be done: its every result is 10)
-- and its place in a composite task.
CREATE OR REPLACE VIEW public.task_runstate AS
    SELECT t.id AS taskid, c.composite_id, c.composite_status, c.stepnum,
           (SELECT count(*) FROM public.composite s WHERE s.composite_id = c.composite_id) AS stepcount,
           CASE WHEN NOT EXISTS (SELECT 1 FROM public.task_result r WHERE r.taskid = t.id AND r.status <> -1) THEN -1
                WHEN EXISTS (SELECT 1 FROM public.task_result r WHERE r.taskid = t.id AND r.status IN (0, 1, 2, 3)) THEN 2
                WHEN NOT EXISTS (SELECT 1 FROM public.task_result r WHERE r.taskid = t.id AND r.status <> 10) THEN 10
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

-- Installed software: what the monitor writes (host_instproduct, host_instpatch, host_instproduct_feature)
-- carried into what the console reads. The console's start-up migration (InstalledMigrationAsync) and the
-- monitor, after it stores a host's products, call fill_installed(), installed_migration() and
-- refresh_installed() in turn; each waits for the one running before it.

-- The hash a host_instproduct row's product is kept under in installed (installed_hash): its code, name,
-- version, bitness and language, positive as the console's product conditions expect.
CREATE OR REPLACE FUNCTION public.installed_hash(p public.host_instproduct)
RETURNS bigint LANGUAGE sql IMMUTABLE AS $$
    SELECT public.compute_hash(concat_ws('|', p.productcode, p.productname, p.productversion, p.isx64, p.language)) & 9223372036854775807
$$;

-- Adds to installed each product of host_instproduct it does not hold yet; returns how many it holds.
CREATE OR REPLACE FUNCTION public.fill_installed()
RETURNS integer LANGUAGE plpgsql AS $$
BEGIN
    PERFORM pg_advisory_xact_lock(hashtext('installed'));
    INSERT INTO public.installed (installed_hash, productcode, upgradecode, packagecode, productname, productversion, isx64, language,
                                  versionmajor, versionminor, versionbuild, versionrevision, iswelletecproduct)
    SELECT DISTINCT ON (public.installed_hash(p)) public.installed_hash(p), NULLIF(p.productcode, '')::uuid, NULLIF(p.upgradecode, '')::uuid,
           NULLIF(p.packagecode, '')::uuid, p.productname, p.productversion, p.isx64, p.language,
           p.versionmajor, p.versionminor, p.versionbuild, p.versionrevision, p.iswelletecproduct
    FROM public.host_instproduct p
    WHERE NOT EXISTS (SELECT 1 FROM public.installed i WHERE i.installed_hash = public.installed_hash(p))
    ORDER BY public.installed_hash(p), p.id;
    RETURN (SELECT count(*) FROM public.installed);
END
$$;

-- The products, patches and features of every host that has rows in host_instproduct, as host_installed_*
-- rows over installed (new patches and features of a product are added to installed_patch / installed_feature;
-- feature_on: the hashes of the features installed locally, from source or by default), and the patch and
-- feature counts of installed.
CREATE OR REPLACE FUNCTION public.installed_migration()
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    PERFORM pg_advisory_xact_lock(hashtext('installed'));
    DELETE FROM public.host_installed_product WHERE hostid IN (SELECT hostid FROM public.host_instproduct);
    DELETE FROM public.host_installed_patch WHERE hostid IN (SELECT hostid FROM public.host_instproduct);
    DELETE FROM public.host_installed_feature WHERE hostid IN (SELECT hostid FROM public.host_instproduct);

    INSERT INTO public.host_installed_product (hostid, installed_id, installdate, installlocation, installsource, localpackage, managedby,
                                               obtainedat, installer, quiet_uninstall, installforuser, registrypath)
    SELECT DISTINCT ON (p.hostid, i.id) p.hostid, i.id, p.installdate, p.installlocation, p.installsource, p.localpackage, p.managedby,
           p.obtainedat, p.installer, p.quiet_uninstall, p.installforuser, p.registrypath
    FROM public.host_instproduct p JOIN public.installed i ON i.installed_hash = public.installed_hash(p)
    ORDER BY p.hostid, i.id, p.id;

    INSERT INTO public.installed_patch (installed_id, patch_hash, patchcode, displayname, isobsoleted, issuperseded)
    SELECT DISTINCT ON (i.id, public.compute_hash(pa.patchcode)) i.id, public.compute_hash(pa.patchcode), NULLIF(pa.patchcode, '')::uuid,
           pa.displayname, pa.isobsoleted, pa.issuperseded
    FROM public.host_instpatch pa JOIN public.host_instproduct p ON p.id = pa.productid
         JOIN public.installed i ON i.installed_hash = public.installed_hash(p)
    WHERE NOT EXISTS (SELECT 1 FROM public.installed_patch x WHERE x.installed_id = i.id AND x.patch_hash = public.compute_hash(pa.patchcode))
    ORDER BY i.id, public.compute_hash(pa.patchcode), pa.id;

    INSERT INTO public.host_installed_patch (hostid, installed_id, installed_patch_id, patch_hash, patchcode, installdate, localpackage, state)
    SELECT pa.hostid, i.id, ip.id, ip.patch_hash, ip.patchcode, pa.installdate, pa.localpackage, pa.state
    FROM public.host_instpatch pa JOIN public.host_instproduct p ON p.id = pa.productid
         JOIN public.installed i ON i.installed_hash = public.installed_hash(p)
         JOIN public.installed_patch ip ON ip.installed_id = i.id AND ip.patch_hash = public.compute_hash(pa.patchcode);

    INSERT INTO public.installed_feature (installed_id, feature_hash, name, display, parentname)
    SELECT DISTINCT ON (i.id, public.compute_hash(f.name)) i.id, public.compute_hash(f.name), f.name, f.display, f.parentname
    FROM public.host_instproduct_feature f JOIN public.host_instproduct p ON p.id = f.productid
         JOIN public.installed i ON i.installed_hash = public.installed_hash(p)
    WHERE NOT EXISTS (SELECT 1 FROM public.installed_feature x WHERE x.installed_id = i.id AND x.feature_hash = public.compute_hash(f.name))
    ORDER BY i.id, public.compute_hash(f.name), f.id;

    INSERT INTO public.host_installed_feature (hostid, installed_id, feature_on)
    SELECT f.hostid, i.id, COALESCE(array_agg(DISTINCT public.compute_hash(f.name)) FILTER (WHERE f.installstate IN (3, 4, 5)), '{}')
    FROM public.host_instproduct_feature f JOIN public.host_instproduct p ON p.id = f.productid
         JOIN public.installed i ON i.installed_hash = public.installed_hash(p)
    GROUP BY f.hostid, i.id;

    UPDATE public.installed i
    SET patchcount = (SELECT count(*) FROM public.installed_patch x WHERE x.installed_id = i.id),
        featurecount = (SELECT count(*) FROM public.installed_feature x WHERE x.installed_id = i.id);
END
$$;

-- installed_total_table anew: the products some host has, one row for each name, version, bitness and language.
CREATE OR REPLACE FUNCTION public.refresh_installed()
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    PERFORM pg_advisory_xact_lock(hashtext('installed'));
    DELETE FROM public.installed_total_table;
    INSERT INTO public.installed_total_table (ids, hashes, productname, productcode, upgradecode, versionmajor, versionminor, versionbuild,
                versionrevision, version_major_minor, productversion, isx64, language, isunix, manylang, featurecount, patchcount,
                iswelletecproduct, installer, quiet_uninstall, one_productcode_for_mm, one_productcode_for_isx64)
    SELECT array_agg(i.id ORDER BY i.id), array_agg(i.installed_hash ORDER BY i.id), i.productname, min(i.productcode::text),
           min(i.upgradecode::text), i.versionmajor, i.versionminor, i.versionbuild, i.versionrevision, i.versionmajor || '.' || i.versionminor,
           i.productversion, i.isx64, i.language, bool_or(h.isunix), false, max(i.featurecount), max(i.patchcount), bool_or(i.iswelletecproduct),
           min(h.installer), bool_or(h.quiet_uninstall), false, false
    FROM public.installed i
         JOIN (SELECT hip.installed_id, bool_or(host.platformid >= 4) AS isunix, min(hip.installer) AS installer, bool_or(hip.quiet_uninstall) AS quiet_uninstall
               FROM public.host_installed_product hip JOIN public.host ON host.id = hip.hostid GROUP BY hip.installed_id) h ON h.installed_id = i.id
    GROUP BY i.productname, i.productversion, i.isx64, i.language, i.versionmajor, i.versionminor, i.versionbuild, i.versionrevision;

    -- manylang: the product is there in other languages too; one_productcode_for_*: its code stands for other
    -- major.minor versions / the other bitness too.
    UPDATE public.installed_total_table t
    SET manylang = EXISTS (SELECT 1 FROM public.installed_total_table o WHERE o.productname = t.productname
                           AND o.productversion = t.productversion AND o.isx64 = t.isx64 AND o.language <> t.language),
        one_productcode_for_mm = EXISTS (SELECT 1 FROM public.installed_total_table o WHERE o.productcode = t.productcode
                                         AND o.version_major_minor <> t.version_major_minor),
        one_productcode_for_isx64 = EXISTS (SELECT 1 FROM public.installed_total_table o WHERE o.productcode = t.productcode AND o.isx64 <> t.isx64);
END
$$;

-- One pg_health row from PostgreSQL's own statistics of this database: the share of blocks read from the
-- cache, of dead rows in the user tables, of max_connections in use, and whether the oldest unfrozen
-- transaction id is older than autovacuum_freeze_max_age. health_score: 100 less the found problems
-- (alerts) weigh.
CREATE OR REPLACE FUNCTION public.collect_pg_health_metrics()
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    hit double precision;
    dead double precision;
    used double precision;
    tx_old boolean;
    score integer := 100;
    problems text[] := '{}';
BEGIN
    SELECT COALESCE(round(100.0 * blks_hit / NULLIF(blks_hit + blks_read, 0), 2), 100) INTO hit
    FROM pg_stat_database WHERE datname = current_database();
    SELECT COALESCE(round(100.0 * sum(n_dead_tup) / NULLIF(sum(n_live_tup + n_dead_tup), 0), 2), 0) INTO dead FROM pg_stat_user_tables;
    SELECT round(100.0 * count(*) / current_setting('max_connections')::integer, 2) INTO used FROM pg_stat_activity;
    SELECT age(datfrozenxid) > current_setting('autovacuum_freeze_max_age')::bigint INTO tx_old
    FROM pg_database WHERE datname = current_database();
    IF hit < 90 THEN
        score := score - 30;
        problems := problems || format('Доля чтений из кэша %s%% (меньше 90%%)', hit);
    END IF;
    IF dead > 20 THEN
        score := score - 20;
        problems := problems || format('Доля мёртвых строк %s%% (больше 20%%): нужен VACUUM', dead);
    END IF;
    IF used > 80 THEN
        score := score - 20;
        problems := problems || format('Занято %s%% подключений (больше 80%%)', used);
    END IF;
    IF tx_old THEN
        score := score - 30;
        problems := problems || 'Возраст транзакций больше autovacuum_freeze_max_age: нужен VACUUM FREEZE'::text;
    END IF;
    INSERT INTO public.pg_health (check_time, health_score, cache_hit_ratio, dead_tuples_ratio, connections_usage_percent, tx_age_warning, alerts)
    VALUES (LOCALTIMESTAMP, score, hit, dead, used, COALESCE(tx_old, false), problems);
END
$$;

-- Task totals. recalc_task (the monitor runs it on task_recount, the console after it sets a host's state) counts
-- again, for the tasks whose results changed (recount; every task with p_all), the task's state command_state
-- (TaskState: -1 saved while no host has it yet; 2 running while a host runs it, else 0 sent, 1 not answered yet,
-- 3 scheduled, 7 unblocked before its result; 10 will not be done once every host's result is 10, else 5 completed
-- once every host has its result), state_count, the hosts
-- by their result as TaskInfo.ParseTaskInfo reads them (0 all, 1 completed 5, 2 faulted 4, 3 with warning 6, 4 no
-- answer yet 1, 5 scheduled 3, 6 not read, 7 running 2, 8 cancelled 9, 9 will not be done 10), and percento, the
-- share of its hosts done.
CREATE OR REPLACE FUNCTION public.recalc_task(p_all boolean)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    ids integer[];
BEGIN
    WITH r AS (UPDATE public.task SET recount = false WHERE recount RETURNING id) SELECT array_agg(id) INTO ids FROM r;
    UPDATE public.task t SET command_state = s.state, state_count = s.state_count, percento = s.percento
    FROM (SELECT taskid,
                 CASE WHEN bool_and(status = -1) THEN -1 WHEN bool_or(status = 2) THEN 2 WHEN bool_or(status = 0) THEN 0
                      WHEN bool_or(status = 1) THEN 1 WHEN bool_or(status = 3) THEN 3 WHEN bool_or(status = 7) THEN 7
                      WHEN bool_and(status = 10) THEN 10 ELSE 5 END AS state,
                 ARRAY[count(*), count(*) FILTER (WHERE status = 5), count(*) FILTER (WHERE status = 4), count(*) FILTER (WHERE status = 6),
                       count(*) FILTER (WHERE status = 1), count(*) FILTER (WHERE status = 3), 0, count(*) FILTER (WHERE status = 2),
                       count(*) FILTER (WHERE status = 9), count(*) FILTER (WHERE status = 10)]::integer[] AS state_count,
                 count(*) FILTER (WHERE status IN (4, 5, 6)) * 100.0 / count(*) AS percento
          FROM public.task_result WHERE p_all OR taskid = ANY (ids) GROUP BY taskid) s
    WHERE s.taskid = t.id AND (t.command_state IS DISTINCT FROM s.state OR t.state_count IS DISTINCT FROM s.state_count
                               OR t.percento IS DISTINCT FROM s.percento);
END
$$;

-- The notices the console and the monitor LISTEN to. A host's task_result row added, removed or given another status
-- marks its task for recalc_task and wakes the monitor (task_recount '<taskid>'); the console's task launcher and host
-- list take the host's new state from task_result_status '<hostid> <taskid> <status>'; a host's task cancelled (9) or
-- hopeless (10) lets the monitor send that host's scheduled tasks (task_result_cancelled / task_result_hopeless
-- '<taskid> <hostid>'). A composite task's status follows its steps: running (2) once a host has its first step (the
-- result leaves -1, saved), completed (5) once every host has the result of every step (4, 5, 6, 9, 10). As a step's
-- results come in, its next_step_enabled (the monitor's composite ruler lets hosts go on to the next step only when it is
-- true) is whether at least next_step_enable_percento % of its hosts completed it successfully or with warning (5, 6);
-- once every host has its result and that share is not reached, no host goes on: the later steps' waiting results
-- become 10 (will not be done).
CREATE OR REPLACE FUNCTION public.task_result_notify()
RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    IF TG_OP = 'DELETE' THEN
        UPDATE public.task SET recount = true WHERE id = OLD.taskid AND NOT recount;
        PERFORM pg_notify('task_recount', OLD.taskid::text);
    ELSIF TG_OP = 'INSERT' OR NEW.status IS DISTINCT FROM OLD.status THEN
        UPDATE public.task SET recount = true WHERE id = NEW.taskid AND NOT recount;
        PERFORM pg_notify('task_recount', NEW.taskid::text);
        PERFORM pg_notify('task_result_status', concat_ws(' ', NEW.hostid, NEW.taskid, NEW.status));
        UPDATE public.composite c SET composite_status = CASE c.composite_status WHEN -1 THEN 2 ELSE 5 END
        WHERE c.composite_id = (SELECT composite_id FROM public.composite WHERE taskid = NEW.taskid)
          AND (c.composite_status = -1 AND NEW.status <> -1 AND NEW.taskid = c.composite_id
               OR c.composite_status IN (2, 3) AND NOT EXISTS (SELECT 1 FROM public.composite s JOIN public.task_result r ON r.taskid = s.taskid
                                                               WHERE s.composite_id = c.composite_id AND r.status NOT IN (4, 5, 6, 9, 10)));
        IF TG_OP = 'UPDATE' AND NEW.status IN (9, 10) THEN
            PERFORM pg_notify(CASE NEW.status WHEN 9 THEN 'task_result_cancelled' ELSE 'task_result_hopeless' END, concat_ws(' ', NEW.taskid, NEW.hostid));
        END IF;
        IF NEW.status IN (4, 5, 6, 9, 10) AND EXISTS (SELECT 1 FROM public.composite WHERE taskid = NEW.taskid) THEN
            UPDATE public.task t SET next_step_enabled = s.ok * 100 >= COALESCE(t.next_step_enable_percento, 0) * s.total
            FROM (SELECT count(*) AS total, count(*) FILTER (WHERE status IN (5, 6)) AS ok FROM public.task_result WHERE taskid = NEW.taskid) s
            WHERE t.id = NEW.taskid;
            UPDATE public.task_result r SET status = 10
            FROM public.composite c JOIN public.composite n ON n.composite_id = c.composite_id AND n.stepnum > c.stepnum
            WHERE c.taskid = NEW.taskid AND r.taskid = n.taskid AND r.status IN (-1, 3, 100)
              AND NOT (SELECT COALESCE(next_step_enabled, false) FROM public.task WHERE id = NEW.taskid)
              AND NOT EXISTS (SELECT 1 FROM public.task_result x WHERE x.taskid = NEW.taskid AND x.status NOT IN (4, 5, 6, 9, 10));
        END IF;
    END IF;
    RETURN NULL;
END
$$;
CREATE OR REPLACE TRIGGER task_result_notify AFTER INSERT OR DELETE OR UPDATE OF status ON public.task_result
    FOR EACH ROW EXECUTE FUNCTION public.task_result_notify();

-- task_command_state '<taskid> <command_state>' whenever command_state is written (recalc_task, the console's save).
CREATE OR REPLACE FUNCTION public.task_command_state_notify()
RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    PERFORM pg_notify('task_command_state', concat_ws(' ', NEW.id, NEW.command_state));
    RETURN NULL;
END
$$;
CREATE OR REPLACE TRIGGER task_command_state AFTER UPDATE OF command_state ON public.task
    FOR EACH ROW EXECUTE FUNCTION public.task_command_state_notify();

-- host_insert (a host added) and host_state (its state changed): '<hostid> <state>'; the console's host list reads
-- the host again.
CREATE OR REPLACE FUNCTION public.host_notify()
RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    PERFORM pg_notify(CASE TG_OP WHEN 'INSERT' THEN 'host_insert' ELSE 'host_state' END, concat_ws(' ', NEW.id, COALESCE(NEW.state, 0)));
    RETURN NULL;
END
$$;
CREATE OR REPLACE TRIGGER host_insert AFTER INSERT ON public.host FOR EACH ROW EXECUTE FUNCTION public.host_notify();
CREATE OR REPLACE TRIGGER host_state AFTER UPDATE OF state ON public.host
    FOR EACH ROW WHEN (NEW.state IS DISTINCT FROM OLD.state) EXECUTE FUNCTION public.host_notify();

-- Composite tasks. The launcher's "+" saves the next step as a new task whose prev_id is the step before it.
-- composite_chain(task) walks prev_id to the chain the task belongs to: each step's task id, the chain's head (its first
-- step, the task with no step before it) and the step's number from 1; a plain task (no step before or after it) has none.
CREATE OR REPLACE FUNCTION public.composite_chain(p_task_id integer)
RETURNS TABLE(id integer, head integer, step integer) LANGUAGE sql STABLE AS $$
    WITH RECURSIVE up AS (
        SELECT t.id, t.prev_id FROM public.task t WHERE t.id = p_task_id
        UNION
        SELECT t.id, t.prev_id FROM public.task t JOIN up ON t.id = up.prev_id
    ), chain AS (
        SELECT up.id, up.id AS head, 1 AS step FROM up WHERE NOT EXISTS (SELECT 1 FROM public.task p WHERE p.id = up.prev_id)
        UNION ALL
        SELECT t.id, chain.head, chain.step + 1 FROM public.task t JOIN chain ON t.prev_id = chain.id
    )
    SELECT chain.id, chain.head, chain.step FROM chain WHERE EXISTS (SELECT 1 FROM chain c WHERE c.step = 2)
$$;

-- composite holds the chains: a row for each step (composite_id the head, stepnum), the chain's composite_status
-- (TaskRunState: -1 saved, 2 running, 5 completed; the console sets 14 to stop it, 2 to resume it) on each of them.
-- composite_fill lays out again the chain a task belongs to, keeping the chain's status.
CREATE OR REPLACE FUNCTION public.composite_fill(p_task_id integer)
RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    h integer;
    st integer;
BEGIN
    h := (SELECT head FROM public.composite_chain(p_task_id) LIMIT 1);
    st := COALESCE((SELECT composite_status FROM public.composite WHERE composite_id = h ORDER BY stepnum LIMIT 1),
                   (SELECT composite_status FROM public.composite WHERE taskid = p_task_id), -1);
    DELETE FROM public.composite WHERE taskid = p_task_id OR composite_id = h OR taskid IN (SELECT id FROM public.composite_chain(p_task_id));
    INSERT INTO public.composite (composite_id, taskid, stepnum, composite_status)
    SELECT head, id, step, st FROM public.composite_chain(p_task_id);
END
$$;

-- A step saved after another (INSERT, or prev_id changed: a deleted step's next one is linked to the one before it) and
-- the last step deleted lay its chain out again (a lone head is a plain task again); task_next_step_enabled '<taskid>'
-- when a step's next_step_enabled changes.
CREATE OR REPLACE FUNCTION public.task_composite()
RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    IF TG_OP = 'DELETE' THEN
        IF NOT EXISTS (SELECT 1 FROM public.task WHERE prev_id = OLD.id) THEN
            PERFORM public.composite_fill(OLD.prev_id);
        END IF;
    ELSIF TG_OP = 'INSERT' THEN
        PERFORM public.composite_fill(NEW.id);
    ELSE
        IF NEW.next_step_enabled IS DISTINCT FROM OLD.next_step_enabled THEN
            PERFORM pg_notify('task_next_step_enabled', NEW.id::text);
        END IF;
        IF NEW.prev_id IS DISTINCT FROM OLD.prev_id THEN
            PERFORM public.composite_fill(OLD.prev_id);
            PERFORM public.composite_fill(NEW.id);
        END IF;
    END IF;
    RETURN NULL;
END
$$;
CREATE OR REPLACE TRIGGER task_composite AFTER INSERT OR DELETE OR UPDATE OF prev_id, next_step_enabled ON public.task
    FOR EACH ROW EXECUTE FUNCTION public.task_composite();

-- A status set on one step's row is set on its whole chain; task_composite_status '<head> <composite_status>', or
-- task_composite_restart when the chain runs (2) again after it was stopped (13, 14).
CREATE OR REPLACE FUNCTION public.composite_status_notify()
RETURNS trigger LANGUAGE plpgsql AS $$
BEGIN
    UPDATE public.composite SET composite_status = NEW.composite_status
    WHERE composite_id = NEW.composite_id AND composite_status IS DISTINCT FROM NEW.composite_status;
    PERFORM pg_notify(CASE WHEN NEW.composite_status = 2 AND OLD.composite_status IN (13, 14) THEN 'task_composite_restart' ELSE 'task_composite_status' END,
                      concat_ws(' ', NEW.composite_id, NEW.composite_status));
    RETURN NULL;
END
$$;
CREATE OR REPLACE TRIGGER composite_status AFTER UPDATE OF composite_status ON public.composite
    FOR EACH ROW WHEN (NEW.composite_status IS DISTINCT FROM OLD.composite_status) EXECUTE FUNCTION public.composite_status_notify();

-- Chains saved before composite was filled.
SELECT public.composite_fill(t.id) FROM public.task t
WHERE COALESCE(t.prev_id, 0) <> 0 AND NOT EXISTS (SELECT 1 FROM public.composite c WHERE c.taskid = t.id);
