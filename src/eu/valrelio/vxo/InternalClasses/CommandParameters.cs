/*
 * Carries per-request context to the processors. process hands it unchanged to processCommand, and
 * the letter processor passes User, JobId and HttpSessionId on to file downloads. HttpSessionId
 * also keys OnlineClient's session map, which supplies the server URL. The parameterless
 * constructor leaves every property null.
 */
namespace eu.valrelio.vxo.InternalClasses
{
    public class CommandParameters
    {
        #region constructors
        public CommandParameters()
        {
        }

        public CommandParameters(string Client, string RequestUri, string User, string HttpSessionId, string ServerId, string JobId)
        {
            this.Client = Client;
            this.RequestUri = RequestUri;
            this.User = User;
            this.HttpSessionId = HttpSessionId;
            this.ServerId = ServerId;
            this.JobId = JobId;
        }
        #endregion
        #region getter / setter
        public string Client
        {
            get;
            set;
        }
        public string HttpSessionId
        {
            get;
            set;
        }
        public string RequestUri
        {
            get;
            set;
        }
        public string User
        {
            get;
            set;
        }
        public string ServerId
        {
            get;
            set;
        }
        public string JobId
        {
            get;
            set;
        }
        #endregion
    }
}
