/*
 * Base class for database connection components. Subclasses supply the provider name, schema
 * reading, type mapping and connection-string conversion. The base holds the connection string and
 * offers pinging and scalar queries through a newly opened provider connection.
 */
using Carbon.Kit.Data.Utils;
using Carbon.Kit.Definition;
using Carbon.Kit.Models.DatabaseSchemaModel;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Carbon.Kit.Components.DatabaseConnection;

public abstract class DbProviderDatabaseConnectionComponent<T>
{
    public abstract string Provider { get; }

    public string ConnectionString { get; set; } = "";

    public abstract DatabaseSchema GetSchema(string? schemaOwner = null);

    public abstract DynamicType StringTypeToDynamicType(string type);

    public abstract DbConnectionStringBuilder BuildConnectionString(Dictionary<string, string?> parameters);

    public abstract Dictionary<string, string> ConvertConnectionString(string connectionString);

    protected abstract bool PingCore(ref List<string> errors);

    /// <summary>
    /// Only DbException is caught, turned into an appended message and a false result; other
    /// exceptions propagate.
    /// </summary>
    public bool Ping(ref List<string> errors)
    {
        try
        {
            return PingCore(ref errors);
        }
        catch (DbException exception)
        {
            errors.Add(exception.Message);
            return false;
        }
    }

    /// <summary>
    /// Opens a new connection on each call and disposes it on return; yields the first column of
    /// the first row.
    /// </summary>
    public object? ExecuteScalar(CommandType commandType, string commandText)
    {
        using var connection = DatabaseSchemaUtils.OpenConnection(Provider, ConnectionString);
        using var command = connection.CreateCommand();
        command.CommandType = commandType;
        command.CommandText = commandText;
        return command.ExecuteScalar();
    }
}
