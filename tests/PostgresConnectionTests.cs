/*
 * Tests the PostgreSQL component's connection-string conversion, type mapping, pinging and schema
 * reading. The pinging and schema tests need a live local server that accepts the Live
 * credentials.
 */
using Carbon.Feature.Components.Postgres.DatabaseConnection;
using Carbon.Kit.Definition;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;
using static Xunit.Assert;

namespace Carbon.Feature.Components.Postgres.Tests;

public class PostgresConnectionTests
{
    private const string Live = "Host=localhost;Username=postgres;Password=postgres";

    private readonly PostgresConnection connection = new() { ConnectionString = Live };

    [Fact]
    public void BuildConnectionStringSkipsEmptyValuesAndParsesEnums()
        => Equal("Host=localhost;SSL Mode=Require", connection.BuildConnectionString(new() { ["Host"] = "localhost", ["Port"] = "", ["SslMode"] = "Require" }).ConnectionString);

    [Fact]
    public void ConvertConnectionStringRoundTripsAndFailsEmpty()
    {
        Equal(Live, connection.BuildConnectionString(connection.ConvertConnectionString(Live)!).ConnectionString);
        // A string without any key=value pair yields an empty map.
        Empty(connection.ConvertConnectionString("Host"));
    }

    [Fact]
    public void PingFailsWithMessageWhereNothingListens()
    {
        List<string> errors = [];
        True(connection.Ping(ref errors));
        // Port 1 has no listener, so this ping fails; the earlier success added nothing, which
        // leaves exactly one message.
        connection.ConnectionString += ";Port=1";
        False(connection.Ping(ref errors));
        Single(errors);
    }

    [Fact]
    public void StringTypeToDynamicTypeIgnoresCase()
        => Equal([DynamicType.Long, DynamicType.Unknown], new[] { "BigInt", "text" }.Select(connection.StringTypeToDynamicType));

    [Fact]
    public void GetSchemaReadsTablesAndColumns()
    {
        // Dropping and recreating kit_test makes every run start from the same single table.
        connection.ExecuteScalar(CommandType.Text, "DROP SCHEMA IF EXISTS kit_test CASCADE; CREATE SCHEMA kit_test; CREATE TABLE kit_test.item (id integer, code uuid, name character)");
        var table = Single(connection.GetSchema("kit_test").Tables);
        Equal(["kit_test.item", "id integer Int32", "code uuid Guid", "name character String"],
            table.Columns.Select(column => $"{column.Name} {column.TypeName} {connection.StringTypeToDynamicType(column.TypeName)}").Prepend($"{table.SchemaOwner}.{table.Name}"));
    }
}
