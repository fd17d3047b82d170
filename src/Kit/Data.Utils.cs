/*
 * Helpers that open provider connections by invariant name and build a schema model from the
 * provider's Columns metadata.
 */
using Carbon.Kit.Models.DatabaseSchemaModel;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Carbon.Kit.Data.Utils;

public static class DatabaseSchemaUtils
{
    /// <summary>
    /// The returned connection is already open, and the caller must dispose it.
    /// </summary>
    public static DbConnection OpenConnection(string provider, string connectionString)
    {
        var connection = DbProviderFactories.GetFactory(provider).CreateConnection()!;
        connection.ConnectionString = connectionString;
        connection.Open();
        return connection;
    }

    public static DatabaseSchema ExtractSchema(string provider, string connectionString, string? schemaOwner)
    {
        using var connection = OpenConnection(provider, connectionString);
        // Restrictions are catalog, then schema owner, and a null owner leaves owners unfiltered.
        // Rows are grouped by schema and table, so rows (s,a,id), (s,a,name) and (s,b,x) give
        // table a with two columns and table b with one.
        return new(connection.GetSchema("Columns", [null, schemaOwner]).Rows.Cast<DataRow>()
            .GroupBy(row => ((string)row["table_schema"], (string)row["table_name"]))
            .Select(table => new DatabaseTable(table.Key.Item1, table.Key.Item2,
                table.Select(row => new DatabaseColumn((string)row["column_name"], (string)row["data_type"])).ToList()))
            .ToList());
    }
}
