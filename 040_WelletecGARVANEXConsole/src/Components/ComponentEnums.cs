/*
 * Explicitly numbered enums for alert button actions (1–4) and log source (0–2).
 */
namespace Welletec.GARVANEX.Console.Components;

public enum ALERT_BUTTON
{
    httpsOn = 1,
    httpsOff = 2,
    addHttpsEndpoint = 3,
    deleteHttpsEndpoint = 4
}

public enum LOG_APP
{
    Console = 0,
    Monitor = 1,
    Agent = 2
}
