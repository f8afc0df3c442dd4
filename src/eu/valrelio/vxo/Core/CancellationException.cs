using System;

namespace eu.valrelio.vxo.Core
{
    /// <summary>
    /// The user cancelled a dialog (template or scanner selection).
    /// </summary>
    public class CancellationException : Exception
    {
        public CancellationException(String message) : base(message) {}
    }
}
