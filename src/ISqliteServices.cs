/*
 * Exposes the SQLite database directory as a read-only string property.
 */
using System.Net.Http;

namespace MeldeTia
{
    public interface ISqliteServices
    {
        string DirectoryDB { get;}
    }
}
