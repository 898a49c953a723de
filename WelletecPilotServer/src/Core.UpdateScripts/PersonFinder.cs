using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;
using Welletec.Pilot.DataClasses;
using Welletec.Pilot.Server;

namespace Welletec.Pilot.Core.UpdateScripts
{
    /// <summary>
    /// Finds one person by id together with the icon stored with it; both are null when no person
    /// has the id.
    /// </summary>
    public class PersonFinder : SelectorBase
    {
        private readonly SQLiteParameter _id;

        public PersonFinder(ConnectionPool pool) : base(pool, "SELECT [id], [login], [display_name], [icon] FROM [people] WHERE [id] = @id")
        {
            _id = AddParameter("@id", DbType.Int32);
        }

        public async Task<(DPerson person, byte[] icon)> SelectAsync(int id)
        {
            _id.Value = id;
            var rows = await ReadAllAsync(r => (PersonSelector.Read(r), r[3] as byte[]));
            return rows.FirstOrDefault();
        }
    }
}
