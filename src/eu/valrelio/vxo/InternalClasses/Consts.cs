/*
 * Numeric message ids for client errors; the serial letter and serial documents processors raise
 * CP_COMMAND_DATA_INVALID_ERROR when command data or its text document is missing.
 */
namespace eu.valrelio.vxo.InternalClasses
{
    public class Consts
    {
        #region client messages
        public enum MessageID : int
        {
            // VXO Ids
            CP_PROCESSOR_NOT_SUPPORTED_ERROR = 0,
            CP_PROCESSING_COMMAND_ERROR = 1,
            CP_COMMAND_DATA_INVALID_ERROR = 2,
            LOGIN_VERSION_CONFLICT_ERROR = 3,
        }
    }
    #endregion
}
