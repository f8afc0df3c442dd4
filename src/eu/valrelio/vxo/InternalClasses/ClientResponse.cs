/*
 * Holds the state and script text sent back to the client.
 * AbstractCommandProcessor.setClientResponse sets the state to SCRIPT, and usually the text,
 * before each command runs; the text stays null until set.
 */
namespace eu.valrelio.vxo.InternalClasses
{
    public class ClientResponse
    {
        private InternalStates state;
        private string responseText;

        public ClientResponse( InternalStates state)
        {
            this.state = state;
        }

        public void setResponseText(string responseText)
        {
            this.responseText = responseText;
        }

        public string getResponseText()
        {
            return responseText;
        }

        public void setState(InternalStates state)
        {
            this.state = state;
        }

        public InternalStates getState()
        {
            return state;
        }
    }
}
