/*
 * Keeps one process-wide, thread-safe map from HTTP session id to authentication parameters, from
 * which CommandUtils gets the server URL for a request. AddSession must have run for an id before
 * getServerUrl returns anything but null. TryAdd ignores a second add for the same id and keeps
 * the first parameters, and removing an unknown id does nothing. A null id throws
 * ArgumentNullException in all three methods.
 */
using System;
using System.Dynamic;
using System.Collections.Concurrent;

using de.c1.valrelio.gwc.common.impl;

namespace eu.valrelio.vxo.InternalClasses
{
    public class OnlineClient
    {
        private static ConcurrentDictionary<string, AuthParamsImpl> sessionMap = new ConcurrentDictionary<string, AuthParamsImpl>();

        private static ConcurrentDictionary<string, AuthParamsImpl> SessionMap
        {
            get
            {
                return sessionMap;
            }
            set
            {
                sessionMap = value;
            }
        }

        public static String getServerUrl( string httpSessionId )
        {
            AuthParamsImpl authParams = null;
            SessionMap.TryGetValue( httpSessionId, out authParams );
            if ( authParams == null )
            {
                return null;
            }
            return authParams.getServerUrl();
        }

        internal static void AddSession( string httpSessionId, AuthParamsImpl authParams )
        {
            SessionMap.TryAdd( httpSessionId, authParams );
        }

        internal static void RemoveSession( string httpSessionId )
        {
            AuthParamsImpl authParams = null;
            SessionMap.TryRemove( httpSessionId, out authParams );
            authParams = null;
        }
    }
}
