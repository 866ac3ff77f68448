// Stand-in for Steamworks.Data.Connection and ConnectionInfo: a networking-sockets connection and its status, as event arguments.
namespace Steamworks.Data
{
    public struct Connection
    {
    }

    public struct ConnectionInfo
    {
    }
}
