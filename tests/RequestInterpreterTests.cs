/*
 * Checks how RequestInterpreter turns a request path into a ClientResponse: the heartbeat, stop
 * and dummy paths are answered at once with their own states, and a path with the wrong number of
 * segments gives a SCRIPT response with an error text.
 */
using eu.valrelio.vxo.Communication;
using eu.valrelio.vxo.InternalClasses;
using Xunit;

public class RequestInterpreterTests
{
    [Fact]
    public void AnswersHeartbeatStopAndDummyScriptAtOnce()
    {
        RequestInterpreter interpreter = new RequestInterpreter();
        Assert.Equal(InternalStates.Heartbeat, interpreter.interprets("/js/Heartbeat/u").getState());
        Assert.Equal(InternalStates.StopHttpServer, interpreter.interprets("/js/StopHttpServer/u").getState());
        ClientResponse dummy = interpreter.interprets("/js/DummyScript/u");
        Assert.Equal(InternalStates.Undefined, dummy.getState());
        Assert.Equal("var anyValue = null;", dummy.getResponseText());
    }

    [Fact]
    public void RejectsAWrongPathDepth()
    {
        // The path has two segments, and the error text lists the depths that are accepted.
        ClientResponse response = new RequestInterpreter().interprets("/js/Heartbeat");
        Assert.Equal(InternalStates.SCRIPT, response.getState());
        Assert.StartsWith("Invalid URI: Expected path-depth = 3, 6, 8 or 10. Yours is 2", response.getResponseText());
    }
}
