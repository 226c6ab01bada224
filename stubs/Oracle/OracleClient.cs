// Stand-in for ODP.NET's Oracle.DataAccess.Client, which no registry serves and whose server
// cannot be had here. It holds only what DataTransfer.DAL.Importer calls and hands the work to a
// PostgreSQL server through Npgsql; the connection string goes to Npgsql unchanged.
using System;
using System.Data;
using Npgsql;
using NpgsqlTypes;

namespace Oracle.DataAccess.Client
{
    /// <summary>
    /// Only eight members, where ODP.NET's OracleDbType has many more.
    /// </summary>
    public enum OracleDbType
    {
        Varchar2,
        Char,
        Int16,
        Int32,
        Int64,
        Decimal,
        Double,
        Date
    }

    /// <summary>
    /// Unlike ODP.NET's class, this one derives from no DbConnection and is not disposable.
    /// </summary>
    public class OracleConnection
    {
        private readonly NpgsqlConnection connection;

        public OracleConnection(string connectionString)
        {
            connection = new NpgsqlConnection(connectionString);
        }

        public ConnectionState State
        {
            get { return connection.State; }
        }

        public void Open()
        {
            connection.Open();
        }

        public void Close()
        {
            connection.Close();
        }

        public OracleCommand CreateCommand()
        {
            return new OracleCommand(connection.CreateCommand());
        }
    }

    public class OracleCommand
    {
        private readonly NpgsqlCommand command;

        internal OracleCommand(NpgsqlCommand command)
        {
            this.command = command;
            Parameters = new OracleParameterCollection(command.Parameters);
        }

        public OracleParameterCollection Parameters { get; private set; }

        // With StoredProcedure, Npgsql sends CALL proc("name" := $1, ...), so parameters are
        // bound by name.
        public CommandType CommandType
        {
            get { return command.CommandType; }
            set { command.CommandType = value; }
        }

        public string CommandText
        {
            get { return command.CommandText; }
            set { command.CommandText = value; }
        }

        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }
    }

    public class OracleParameterCollection
    {
        private readonly NpgsqlParameterCollection parameters;

        internal OracleParameterCollection(NpgsqlParameterCollection parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>
        /// Returns an NpgsqlParameter, where ODP.NET returns an OracleParameter.
        /// </summary>
        public NpgsqlParameter Add(string name, OracleDbType type, int size, object value, ParameterDirection direction)
        {
            NpgsqlParameter parameter = parameters.Add(name, ToNpgsqlDbType(type), size);
            parameter.Value = value;
            parameter.Direction = direction;
            return parameter;
        }

        public void Clear()
        {
            parameters.Clear();
        }

        private static NpgsqlDbType ToNpgsqlDbType(OracleDbType type)
        {
            switch (type)
            {
                case OracleDbType.Varchar2: return NpgsqlDbType.Varchar;
                case OracleDbType.Char: return NpgsqlDbType.Char;
                case OracleDbType.Int16: return NpgsqlDbType.Smallint;
                case OracleDbType.Int32: return NpgsqlDbType.Integer;
                case OracleDbType.Int64: return NpgsqlDbType.Bigint;
                case OracleDbType.Decimal: return NpgsqlDbType.Numeric;
                case OracleDbType.Double: return NpgsqlDbType.Double;
                // An Oracle DATE holds the time of day too.
                case OracleDbType.Date: return NpgsqlDbType.Timestamp;
                default: throw new ArgumentOutOfRangeException("type");
            }
        }
    }
}
