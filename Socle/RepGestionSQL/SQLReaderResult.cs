using System.Data;

namespace RepGestionSQL
{
    /// <summary>
    /// Une ligne lue : le lecteur est déjà placé dessus
    /// </summary>
    public class SQLReaderResult
    {
        public IDataReader DataReader { get; }

        public SQLReaderResult(IDataReader DataReader)
        {
            this.DataReader = DataReader;
        }
    }
}
