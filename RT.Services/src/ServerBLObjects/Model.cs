/*
 * Holds a model's identity, number, description and make as public fields, with ModelID nullable.
 */
using System.Data.SqlClient;

namespace prirorel.ServerBLObjects
{
    public class Model
    {
        public string ResultType;
        public int? ModelID;
        public string ModelNumber;
        public string ModelDescription;
        public string Make;
    }
}
