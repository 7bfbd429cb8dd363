/*
 * Event codes used inside the console. Members after NOTHING = 0 take consecutive values up to
 * AGENT_MONITOR = 69.
 */
namespace Welletec.GARVANEX.Console.ConsoleCommon;
public enum INTERNAL_EVENT
{
    NOTHING = 0,
    JS_NOTIFY,

    STATE_CHANGED,

    HOST_REMOVED_FROM_GROUP,
    HOST_ADDED_INTO_GROUP,
    HOST_ADDED,
    HOST_REMOVED,
    HOST_LOCKED,
    HOST_AUTOUNLOCKED,

    GROUP_REMOVED,
    GROUP_ADDED,
    GROUP_CHANGED,

    TASK_REMOVED,
    TASK_ADDED,
    TASK_SENDING,
    TASK_SAVED,
    TASK_STATE_CHANGED,

    /// <summary>
    /// VACANTED1–4 occupy 17–20; removing them would shift every later implicit value down by four.
    /// </summary>
    VACANTED1,
    VACANTED2,
    VACANTED3,
    VACANTED4,

    HOST_TASK_RESULT_STATUS_CHANGED,
    HOST_TASK_RESULT_REMOVED,

    CURRENT,
    SELECT,
    SELECT_ALL,
    SEARCH_START,
    SEARCH_FINISH,

    RELOAD,
    DELETE,
    ADD,
    SET,

    LAUNCH_LOCKED,
    LAUNCH_FREE,

    SETTINGS_UPDATED,

    USER_CONNECT,
    USER_DISCONNECT,

    HOST_UPDATED_INFO,

    LOG_EVENT_TRACING_UPDATE,

    LOG_DOWNLOAD,
    LOG_DOWNLOAD_FINISH,
    LOG_DOWNLOAD_ERROR,

    DB_SETTINGS_UPDATED,

    MAIN_WINDOW_FOCUS,

    REPO_UPDATED,
    REPO_ENABLED_CHANGED,
    REPO_ENABLED_DEFINED,
    REPO_REMOVED,
    REPO_ADD,
    REPO_READ,
    CAUSE_ERROR,
    VALUE_SET,

    USER_DELETE,
    USER_PERMISSIONS_CHANGED,

    RESTART_MONITOR,
    RESTART_CONSOLE,

    REPO_MOUNT_WINDOW_OPEN,
    REPO_MOUNT_WINDOW_CLOSE,

    CONSOLECALLBACK,

    RESET_IDLE,

    UPDATE_WIDGET,

    LICENSE_FREE,
    LICENSE_OCCUPY,
    LICENSE_CHANGED,

    NEED_TASK,

    AUTO_TASK_SEND,
    AUTO_TASK_NO_SEND,

    REPO_SERVICE_NOTIFY,

    MONITOR_STATUS,
    AGENT_MONITOR,

    /// <summary>
    /// FILTER_ADD and FILTER_REMOVE are pinned to 72 and 74, leaving 70, 71 and 73 free. Adding
    /// three members before them would give the last implicit one the value 72, the same as
    /// FILTER_ADD.
    /// </summary>
    FILTER_ADD = 72,
    FILTER_REMOVE = 74
};
