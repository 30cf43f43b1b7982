/*
 * A TcpClient subclass that connects to the given host and port during construction.
 */
using System.Net.Sockets;

namespace Ralrevex.CodeSiteLogging
{
    public class CodeSiteTcpClient : TcpClient
    {
        public CodeSiteTcpClient(string hostname, int port)
            : base(hostname, port)
        {
        }
    }
}
