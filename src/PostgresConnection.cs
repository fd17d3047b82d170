/*
 * Adapts the component framework's database connection to PostgreSQL through Npgsql. The
 * constructor registers the Npgsql factory under the "Npgsql" provider name, so the base class and
 * the schema extractor can open connections by that name. Connection strings move both ways: a
 * parameter dictionary is turned into an Npgsql builder, and a string is turned back into a
 * dictionary keyed by builder property names. Column type names map onto the framework's dynamic
 * types.
 */
using Carbon.Kit.Components.Attributes;
using Carbon.Kit.Components.DatabaseConnection;
using Carbon.Kit.Components.DatabaseConnection.Attributes;
using Carbon.Kit.Data;
using Carbon.Kit.Data.Ports;
using Carbon.Kit.Data.Utils;
using Carbon.Kit.Definition;
using Carbon.Kit.Models.DatabaseSchemaModel;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Carbon.Feature.Components.Postgres.DatabaseConnection;

[DatabaseConnectionComponent(ComponentGuidString, "Postgres Database Connection", "Postgres Database Connection")]
[ComponentParameter("DEFAULT_SCHEMA", typeof(string), "Default Schema", false, null)]
[ComponentParameter("SEARCH_PATH", typeof(string), "Search Path", false, null)]
public class PostgresConnection : DbProviderDatabaseConnectionComponent<PostgresConnection>
{
    public const string ComponentGuidString = "0841add2-99c6-414d-8ad9-1ee330799ff8";

    /// <summary>
    /// Registration happens on every construction, and each one stores the same factory under the
    /// same name.
    /// </summary>
    public PostgresConnection() => DbProviderFactories.RegisterFactory(Provider, NpgsqlFactory.Instance);

    public override string Provider => "Npgsql";

    /// <summary>
    /// Schema extraction looks up the provider by name, so it relies on the constructor's
    /// registration.
    /// </summary>
    public override DatabaseSchema GetSchema(string? schemaOwner = null)
        => DatabaseSchemaUtils.ExtractSchema(Provider, ConnectionString, schemaOwner);

    /// <summary>
    /// Input is lowercased first, so "BIGINT" maps to Long just as "bigint" does. Names not listed,
    /// such as "text", yield Unknown.
    /// </summary>
    public override DynamicType StringTypeToDynamicType(string type)
        => type.ToLower() switch
        {
            "bigint" or "bigserial" => DynamicType.Long,
            "bit" or "boolean" => DynamicType.Bit,
            "bytea" => DynamicType.Binary,
            "character" => DynamicType.String,
            "date" => DynamicType.DateTime,
            "double precision" or "real" => DynamicType.Double,
            "int4" or "integer" => DynamicType.Int32,
            "smallint" or "serial" => DynamicType.Int32,
            "money" or "numeric" => DynamicType.Decimal,
            "time" => DynamicType.TimeSpan,
            "uuid" => DynamicType.Guid,
            _ => DynamicType.Unknown,
        };

    protected override bool PingCore(ref List<string> errors)
    {
        // A null or DBNull result reports failure without adding to errors.
        var result = ExecuteScalar(CommandType.Text, "SELECT 1");
        return (result != null && result != DBNull.Value) && Convert.ToInt32(result) == 1;
    }

    public override DbConnectionStringBuilder BuildConnectionString(Dictionary<string, string?> parameters)
    {
        var builder = new NpgsqlConnectionStringBuilder();

        foreach (var parameter in parameters)
        {
            // Null or empty values are skipped, so those settings keep the builder's defaults.
            if (!string.IsNullOrEmpty(parameter.Value))
            {
                // The key must match a property name exactly, such as "Host", because GetProperty
                // is case-sensitive by default.
                var prop = builder.GetType().GetProperty(parameter.Key);
                builder[prop!.Name] = parameter.Value;
            }
        }
        return builder;
    }

    public override Dictionary<string, string> ConvertConnectionString(string connectionString)
    {
        var map = new Dictionary<string, string>();

        try
        {
            var builder = new NpgsqlConnectionStringBuilder(connectionString);
            var properties = builder.GetType().GetProperties();

            foreach (var key in builder.Keys)
            {
                // Keys are matched to property names ignoring case, and keys with no matching
                // property are dropped from the map.
                var prop = properties.Where(prop => string.Equals(prop.Name, key.ToString(), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (prop != null)
                {
                    map.Add(prop.Name, builder[prop.Name.ToLower()].ToString());
                }
            }
        }
        catch (ArgumentException)
        {
        }
        return map;
    }
}
