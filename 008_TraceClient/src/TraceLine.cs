using System;
using System.Windows.Documents;

namespace TraceClient
{
    /// <summary>
    /// One shown line and the client it came from (null for the window's own lines).
    /// </summary>
    internal sealed class TraceLine
    {
        public TraceLine(Paragraph paragraph, ClientInfo owner)
        {
            Paragraph = paragraph;
            Owner = owner;
        }

        public Paragraph Paragraph { get; }

        public ClientInfo Owner { get; }
    }

    /// <summary>
    /// A sending client, known by the addresses its entries report.
    /// </summary>
    internal sealed class ClientInfo
    {
        private readonly string _publicIPAddress;
        private readonly string _localIPAddress;

        public ClientInfo(string publicIPAddress, string localIPAddress)
        {
            _publicIPAddress = publicIPAddress;
            _localIPAddress = localIPAddress;
            LastActivity = DateTime.Now;
        }

        public DateTime LastActivity { get; set; }

        /// <summary>
        /// "&lt;public&gt; (&lt;local&gt;)": the key the window lists and filters clients by.
        /// </summary>
        public override string ToString() => $"{_publicIPAddress} ({_localIPAddress})";
    }
}
