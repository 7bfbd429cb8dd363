-- GARVANEX: tables of the structure update (ActualStructure.UpdateActualMetadata runs this first).
-- actual_structure / actual_structure_fields hold the imported structure description,
-- actual_structure_report what update_db_struct did (report_type 'E' = error).
CREATE TABLE IF NOT EXISTS public.actual_structure (
    id integer PRIMARY KEY,
    component_type character varying,
    component_name character varying,
    component_signature character varying,
    table_name character varying,
    depend_name character varying,
    component_drop_sql text,
    component_sql text,
    component_md5 character varying,
    start_version double precision
);

CREATE TABLE IF NOT EXISTS public.actual_structure_fields (
    id serial PRIMARY KEY,
    parent_id integer,
    field_name character varying,
    field_type character varying,
    field_length integer,
    field_default character varying,
    field_nullable boolean,
    field_collation character varying,
    field_drop_sql text,
    field_sql text
);

CREATE TABLE IF NOT EXISTS public.actual_structure_report (
    id serial PRIMARY KEY,
    report_date timestamp without time zone DEFAULT LOCALTIMESTAMP,
    app_version character varying,
    table_name character varying,
    object_name character varying,
    object_type character varying,
    report_type character(1),
    report_message text
);

CREATE TABLE IF NOT EXISTS public.actual_version (
    actual_version character varying,
    check_date timestamp without time zone,
    admin character varying,
    environment_mode character varying,
    actual_version_code character(4) COLLATE pg_catalog."C",
    current_version_code character(4) COLLATE pg_catalog."C"
);

-- GARVANEX base structure: the tables that the monitor, agent data and console read and write.
CREATE TABLE IF NOT EXISTS public.host (
    id serial PRIMARY KEY,
    agentid character varying(256) NOT NULL UNIQUE,
    agentversion character varying(64) DEFAULT '',
    hostname character varying(256) DEFAULT '',
    platformid integer DEFAULT 0,
    state integer DEFAULT 0,
    statechangedat timestamp without time zone,
    statechangereason character varying(256) DEFAULT '',
    lastreportat timestamp without time zone,
    lastloggedonuser character varying(256) DEFAULT '',
    blockedby character varying(128) NOT NULL DEFAULT '',
    blockedat timestamp without time zone,
    blockedtask integer NOT NULL DEFAULT 0,
    serverside boolean NOT NULL DEFAULT false,
    test boolean NOT NULL DEFAULT false,
    agentarchitecture integer DEFAULT 0,
    sort_array integer[]
);

CREATE TABLE IF NOT EXISTS public.host_syssettings (
    id serial PRIMARY KEY,
    hostid integer NOT NULL REFERENCES public.host(id) ON DELETE CASCADE,
    osname character varying(256) DEFAULT '',
    osversion character varying(128) DEFAULT '',
    osconfiguration integer DEFAULT 0,
    is64bitos boolean DEFAULT false,
    systemlocale character varying(64) DEFAULT '',
    environment text DEFAULT '',
    linuxpacket integer DEFAULT 0,
    deppolicy integer DEFAULT 0,
    isuacenabled boolean DEFAULT false,
    processorcount integer DEFAULT 0,
    processorscorecount integer DEFAULT 0,
    processorfrequency integer DEFAULT 0,
    totalphysicalmemory bigint DEFAULT 0,
    systemdriveletter character varying(16) DEFAULT '',
    systemdrivetype integer DEFAULT 0,
    systemdrivefreespace bigint DEFAULT 0,
    planneddriveforinstallletter character varying(16) DEFAULT '',
    planneddriveforinstallfreespace bigint DEFAULT 0,
    dotnetversion character varying(128) DEFAULT '',
    aspnetcoreversions text DEFAULT '',
    netcoreversions text DEFAULT '',
    windowsdesktopversions text DEFAULT '',
    obtainedat timestamp without time zone,
    aux text DEFAULT '',
    problems text DEFAULT ''
);

CREATE TABLE IF NOT EXISTS public.host_netsettings (
    id serial PRIMARY KEY,
    hostid integer NOT NULL REFERENCES public.host(id) ON DELETE CASCADE,
    description character varying(256) DEFAULT '',
    logonserver character varying(256) DEFAULT '',
    preferredip character varying(64) DEFAULT '',
    subnetmask character varying(64) DEFAULT '',
    defaultgateway character varying(64) DEFAULT '',
    dhcpenabled boolean DEFAULT false,
    dhcpserver character varying(64) DEFAULT '',
    dhcpleaseobtained timestamp without time zone,
    dhcpleaseexpires timestamp without time zone,
    dnsprimaryserver character varying(64) DEFAULT '',
    dnssecondaryserver character varying(64) DEFAULT '',
    winsprimaryserver character varying(64) DEFAULT '',
    nbtotcpip boolean DEFAULT false,
    obtainedat timestamp without time zone,
    status integer DEFAULT 0,
    speed bigint DEFAULT 0,
    bandwith bigint DEFAULT 0,
    mac character varying(64) DEFAULT ''
);

CREATE TABLE IF NOT EXISTS public.host_videosettings (
    id serial PRIMARY KEY,
    hostid integer NOT NULL REFERENCES public.host(id) ON DELETE CASCADE,
    adaptercompatibility character varying(256) DEFAULT '',
    adapterdactype character varying(256) DEFAULT '',
    adapterram bigint DEFAULT 0,
    availability integer DEFAULT 0,
    configmanagererrorcode integer DEFAULT 0,
    caption character varying(256) DEFAULT '',
    currenthorizontalresolution integer DEFAULT 0,
    currentverticalresolution integer DEFAULT 0,
    deviceid character varying(256) DEFAULT '',
    driverdate timestamp without time zone,
    driverversion character varying(128) DEFAULT '',
    installeddisplaydrivers text DEFAULT '',
    name character varying(256) DEFAULT '',
    videoarchitecture integer DEFAULT 0,
    videomemorytype integer DEFAULT 0,
    obtainedat timestamp without time zone
);

CREATE TABLE IF NOT EXISTS public.host_event (
    id serial PRIMARY KEY,
    hostid integer REFERENCES public.host(id) ON DELETE CASCADE,
    eventsource integer DEFAULT 0,
    eventlevel integer DEFAULT 0,
    message text DEFAULT '',
    eventat timestamp without time zone DEFAULT LOCALTIMESTAMP,
    solved boolean NOT NULL DEFAULT false
);

-- Installed software as the agents report it (host_instproduct / host_instpatch /
-- host_instproduct_feature, which the monitor writes) and its normalized form (installed* plus
-- host_installed_* and installed_total_table, which the console reads), carried over by
-- fill_installed(), installed_migration() and refresh_installed().
CREATE TABLE IF NOT EXISTS public.host_instproduct (
    id serial PRIMARY KEY,
    hostid integer NOT NULL REFERENCES public.host(id) ON DELETE CASCADE,
    productcode character varying(64) DEFAULT '',
    upgradecode character varying(64) DEFAULT '',
    packagecode character varying(64) DEFAULT '',
    productname character varying(512) DEFAULT '',
    productversion character varying(64) DEFAULT '',
    isx64 boolean DEFAULT false,
    installdate timestamp without time zone,
    language integer DEFAULT 0,
    installlocation text DEFAULT '',
    installsource text DEFAULT '',
    localpackage text DEFAULT '',
    versionmajor integer DEFAULT 0,
    versionminor integer DEFAULT 0,
    versionbuild integer DEFAULT 0,
    versionrevision integer DEFAULT 0,
    iswelletecproduct boolean DEFAULT false,
    managedby character varying(256) DEFAULT '',
    obtainedat timestamp without time zone,
    installer integer DEFAULT 0,
    quiet_uninstall boolean DEFAULT false,
    installforuser character varying(256) DEFAULT '',
    registrypath text DEFAULT '',
    hash bigint
);

CREATE TABLE IF NOT EXISTS public.host_instpatch (
    id serial PRIMARY KEY,
    hostid integer NOT NULL REFERENCES public.host(id) ON DELETE CASCADE,
    productid integer REFERENCES public.host_instproduct(id) ON DELETE CASCADE,
    productcode character varying(64) DEFAULT '',
    patchcode character varying(64) DEFAULT '',
    displayname character varying(512) DEFAULT '',
    installdate timestamp without time zone,
    localpackage text DEFAULT '',
    state integer DEFAULT 0,
    isobsoleted boolean DEFAULT false,
    issuperseded boolean DEFAULT false
);

CREATE TABLE IF NOT EXISTS public.host_instproduct_feature (
    id serial PRIMARY KEY,
    hostid integer NOT NULL REFERENCES public.host(id) ON DELETE CASCADE,
    productid integer REFERENCES public.host_instproduct(id) ON DELETE CASCADE,
    name character varying(256) DEFAULT '',
    display character varying(512) DEFAULT '',
    parentname character varying(256) DEFAULT '',
    installstate integer DEFAULT 0
);

CREATE TABLE IF NOT EXISTS public.installed (
    id serial PRIMARY KEY,
    installed_hash bigint,
    productcode uuid,
    upgradecode uuid,
    packagecode uuid,
    productname character varying(512) DEFAULT '',
    productversion character varying(64) DEFAULT '',
    isx64 boolean DEFAULT false,
    language integer DEFAULT 0,
    versionmajor integer DEFAULT 0,
    versionminor integer DEFAULT 0,
    versionbuild integer DEFAULT 0,
    versionrevision integer DEFAULT 0,
    iswelletecproduct boolean DEFAULT false,
    isasconproduct boolean DEFAULT false,
    patchcount integer DEFAULT 0,
    featurecount integer DEFAULT 0
);

CREATE TABLE IF NOT EXISTS public.installed_patch (
    id serial PRIMARY KEY,
    installed_id integer REFERENCES public.installed(id) ON DELETE CASCADE,
    patch_hash bigint,
    patchcode uuid,
    displayname character varying(512) DEFAULT '',
    isobsoleted boolean DEFAULT false,
    issuperseded boolean DEFAULT false
);

CREATE TABLE IF NOT EXISTS public.installed_feature (
    id serial PRIMARY KEY,
    installed_id integer REFERENCES public.installed(id) ON DELETE CASCADE,
    feature_hash bigint,
    name character varying(256) DEFAULT '',
    display character varying(512) DEFAULT '',
    parentname character varying(256) DEFAULT ''
);

CREATE TABLE IF NOT EXISTS public.host_installed_product (
    id serial PRIMARY KEY,
    hostid integer NOT NULL REFERENCES public.host(id) ON DELETE CASCADE,
    installed_id integer NOT NULL REFERENCES public.installed(id) ON DELETE CASCADE,
    installdate timestamp without time zone,
    installlocation text DEFAULT '',
    installsource text DEFAULT '',
    localpackage text DEFAULT '',
    managedby character varying(256) DEFAULT '',
    obtainedat timestamp without time zone,
    installer integer DEFAULT 0,
    quiet_uninstall boolean DEFAULT false,
    installforuser character varying(256) DEFAULT '',
    registrypath text DEFAULT ''
);

CREATE TABLE IF NOT EXISTS public.host_installed_patch (
    id serial PRIMARY KEY,
    hostid integer NOT NULL REFERENCES public.host(id) ON DELETE CASCADE,
    installed_id integer REFERENCES public.installed(id) ON DELETE CASCADE,
    installed_patch_id integer REFERENCES public.installed_patch(id) ON DELETE CASCADE,
    patch_hash bigint,
    patchcode uuid,
    installdate timestamp without time zone,
    localpackage text DEFAULT '',
    state integer DEFAULT 0
);

CREATE TABLE IF NOT EXISTS public.host_installed_feature (
    id serial PRIMARY KEY,
    hostid integer NOT NULL REFERENCES public.host(id) ON DELETE CASCADE,
    installed_id integer REFERENCES public.installed(id) ON DELETE CASCADE,
    installed_feature_id integer REFERENCES public.installed_feature(id) ON DELETE CASCADE,
    installstate integer DEFAULT 0,
    feature_on bigint[]
);

-- The console's product tree: installed products grouped by name, version, bitness and language
-- (ids / hashes: their installed rows), rebuilt by refresh_installed().
CREATE TABLE IF NOT EXISTS public.installed_total_table (
    ids integer[],
    hashes bigint[],
    productname character varying(512),
    productcode text,
    upgradecode text,
    versionmajor integer,
    versionminor integer,
    versionbuild integer,
    versionrevision integer,
    version_major_minor text,
    productversion character varying(64),
    isx64 boolean,
    language integer,
    isunix boolean,
    manylang boolean,
    featurecount integer,
    patchcount integer,
    iswelletecproduct boolean,
    installer integer,
    quiet_uninstall boolean,
    one_productcode_for_mm boolean,
    one_productcode_for_isx64 boolean
);

-- Tasks: task is one command for many hosts, task_result its state per host
-- (status -1 saved, 0 sending ... 5 completed, 9 cancelled, 10 hopeless: TaskCommandState).
-- recount: a result of the task changed since recalc_task last counted command_state, state_count and percento.
CREATE TABLE IF NOT EXISTS public.task (
    id serial PRIMARY KEY,
    commandid integer DEFAULT 0,
    commandtype integer DEFAULT 0,
    platformid integer,
    displayname character varying(256) DEFAULT '',
    parameters text DEFAULT '',
    immediately boolean DEFAULT true,
    startat timestamp without time zone,
    really_started timestamp without time zone,
    hide_gray boolean DEFAULT false,
    hide_inapplicable boolean DEFAULT false,
    adminname character varying(64) DEFAULT '',
    comments text DEFAULT '',
    command_state integer DEFAULT -1,
    prev_id integer DEFAULT 0,
    sample boolean DEFAULT false,
    state_count integer[],
    percento double precision DEFAULT 0,
    next_step_enable_status integer[],
    next_step_enable_percento integer DEFAULT 0,
    next_step_time_offset integer DEFAULT 0,
    next_step_enabled boolean DEFAULT false,
    recount boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS public.task_result (
    id serial PRIMARY KEY,
    taskid integer NOT NULL REFERENCES public.task(id) ON DELETE CASCADE,
    hostid integer NOT NULL REFERENCES public.host(id) ON DELETE CASCADE,
    status integer NOT NULL DEFAULT -1,
    requestat timestamp without time zone,
    executiontime double precision DEFAULT 0,
    result text,
    task_sent boolean NOT NULL DEFAULT false
);
CREATE INDEX IF NOT EXISTS task_result_taskid_idx ON public.task_result (taskid);
CREATE INDEX IF NOT EXISTS task_result_hostid_idx ON public.task_result (hostid);

-- A composite task: its steps are tasks (stepnum), composite_id is the first task of the chain.
CREATE TABLE IF NOT EXISTS public.composite (
    id serial PRIMARY KEY,
    composite_id integer,
    taskid integer REFERENCES public.task(id) ON DELETE CASCADE,
    stepnum integer DEFAULT 0,
    composite_status integer DEFAULT 0,
    path integer[]
);

CREATE TABLE IF NOT EXISTS public."group" (
    id serial PRIMARY KEY,
    name character varying(256) NOT NULL DEFAULT '',
    domain character varying(256) DEFAULT '',
    description text DEFAULT '',
    author character varying(64) DEFAULT '',
    personal boolean DEFAULT false,
    who_fixed character varying(64)[],
    filter text DEFAULT '',
    isolated boolean DEFAULT false
);

CREATE TABLE IF NOT EXISTS public.group_host (
    id serial PRIMARY KEY,
    groupid integer NOT NULL REFERENCES public."group"(id) ON DELETE CASCADE,
    hostid integer NOT NULL REFERENCES public.host(id) ON DELETE CASCADE,
    UNIQUE (groupid, hostid)
);

CREATE TABLE IF NOT EXISTS public.console_users (
    id bigint PRIMARY KEY,
    username character varying(64) NOT NULL UNIQUE,
    blocked boolean DEFAULT false,
    connected timestamp without time zone,
    legalized boolean DEFAULT false,
    empowerment integer DEFAULT 0,
    launch_address character varying(256) DEFAULT '',
    signin_time timestamp without time zone,
    signout_time timestamp without time zone
);

CREATE TABLE IF NOT EXISTS public.console_settings (
    id serial PRIMARY KEY,
    parameter character varying(128) NOT NULL,
    parametervalue text DEFAULT '',
    selectable boolean DEFAULT false,
    clearable boolean DEFAULT false,
    select_source text DEFAULT '',
    typedesc character varying(64) DEFAULT '',
    displayname character varying(256) DEFAULT '',
    description text DEFAULT '',
    changeusername character varying(64) DEFAULT '',
    changedate timestamp without time zone,
    personal boolean DEFAULT false,
    username character varying(64) DEFAULT '',
    superuseronly boolean DEFAULT false,
    invisible boolean DEFAULT false,
    platformid integer
);

CREATE TABLE IF NOT EXISTS public.console_events (
    id integer PRIMARY KEY,
    event_name character varying(128) DEFAULT '',
    event_desc text DEFAULT '',
    trace boolean DEFAULT false
);

CREATE TABLE IF NOT EXISTS public.console_log (
    id serial PRIMARY KEY,
    eventid integer REFERENCES public.console_events(id) ON DELETE CASCADE,
    logdate timestamp without time zone DEFAULT LOCALTIMESTAMP,
    logtext text DEFAULT '',
    eventdata text DEFAULT '',
    username character varying(64) DEFAULT ''
);

CREATE TABLE IF NOT EXISTS public.console_searchqueries (
    id serial PRIMARY KEY,
    username character varying(64) DEFAULT '',
    name character varying(256) DEFAULT '',
    query text DEFAULT '',
    personal boolean DEFAULT true,
    changedate timestamp without time zone DEFAULT LOCALTIMESTAMP
);

CREATE TABLE IF NOT EXISTS public.repos (
    id serial PRIMARY KEY,
    name character varying(256) DEFAULT '',
    repotype integer DEFAULT 0,
    unixdata boolean DEFAULT false,
    parameters text DEFAULT '',
    use boolean DEFAULT true,
    black_label boolean NOT NULL DEFAULT false,
    configdata text DEFAULT '',
    notes text DEFAULT ''
);

CREATE TABLE IF NOT EXISTS public.perfomance_history (
    id serial PRIMARY KEY,
    perfomance_app character varying(128) DEFAULT '',
    period_year integer,
    period_month integer,
    period_day integer,
    memory_min bigint DEFAULT 0,
    memory_max bigint DEFAULT 0,
    memory_avg bigint DEFAULT 0
);

CREATE TABLE IF NOT EXISTS public.perfomance_actual (
    id serial PRIMARY KEY,
    perfomance_app character varying(128) DEFAULT '',
    period_id integer,
    snap_time timestamp without time zone DEFAULT LOCALTIMESTAMP,
    memory_size bigint DEFAULT 0,
    virtual_memory_size bigint DEFAULT 0,
    memory_avg bigint DEFAULT 0,
    delta_avg bigint DEFAULT 0,
    increase_counter integer DEFAULT 0
);

CREATE TABLE IF NOT EXISTS public.performance_test (
    id serial PRIMARY KEY,
    username character varying(64) DEFAULT '',
    start_time timestamp with time zone,
    stop_time timestamp with time zone
);

CREATE TABLE IF NOT EXISTS public.performance_test_event (
    id serial PRIMARY KEY,
    testid integer REFERENCES public.performance_test(id) ON DELETE CASCADE,
    event_time timestamp with time zone,
    appname character varying(128) DEFAULT '',
    test_event character varying(256) DEFAULT '',
    memory bigint DEFAULT 0,
    total_connection_error integer DEFAULT 0,
    variables text DEFAULT ''
);

-- PostgreSQL's state as collect_pg_health_metrics() finds it (PgHealthMonitor, /console/performance).
CREATE TABLE IF NOT EXISTS public.pg_health (
    id serial PRIMARY KEY,
    check_time timestamp without time zone NOT NULL DEFAULT LOCALTIMESTAMP,
    health_score integer NOT NULL,
    cache_hit_ratio double precision NOT NULL,
    dead_tuples_ratio double precision NOT NULL,
    connections_usage_percent double precision NOT NULL,
    tx_age_warning boolean NOT NULL,
    alerts text[]
);

-- table_status: false while a table is being rebuilt (see ExecuteScript callers).
CREATE TABLE IF NOT EXISTS public.table_status (
    table_name character varying(128) PRIMARY KEY,
    table_status boolean NOT NULL DEFAULT true
);

CREATE TABLE IF NOT EXISTS public.updates (
    id serial PRIMARY KEY,
    name character varying(256) DEFAULT '',
    version character varying(64) DEFAULT '',
    datebuild timestamp without time zone
);
