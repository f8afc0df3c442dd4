/*
 * Lists the internal states, each with a fixed numeric value from 0 to 8.
 */
namespace eu.valrelio.vxo.InternalClasses
{
    public enum InternalStates{
        ERROR = 0,
        IMAGE = 1,
        HTML = 2,
        AVAIL = 3,
        SCRIPT = 4,
        LOGOUT = 5,
        Heartbeat = 6,
        StopHttpServer = 7,
        Undefined = 8
    }
}
