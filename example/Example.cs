/*
 * Runs a PostgreSQL connection component from the command line. It prints the component's name and
 * parameter names, parses args[0] into a key/value map and rebuilds the connection string from
 * that map. It then pings the server and lists each table with its columns' type names and mapped
 * types.
 */
#:project ../src/Carbon.Feature.Components.Postgres.csproj
using Carbon.Feature.Components.Postgres.DatabaseConnection;
using Carbon.Kit.Components.Attributes;
using Carbon.Kit.Components.DatabaseConnection.Attributes;
using System.Reflection;
using static System.Console;

var component = new PostgresConnection();
var type = component.GetType();
WriteLine($"{type.GetCustomAttribute<DatabaseConnectionComponentAttribute>()!.Name}: {string.Join(", ", type.GetCustomAttributes<ComponentParameterAttribute>().Select(parameter => parameter.Name))}");
var map = component.ConvertConnectionString(args[0]);
WriteLine(string.Join(", ", map));
component.ConnectionString = component.BuildConnectionString(map!).ConnectionString;
var errors = new List<string>();
// On failure the collected messages are printed and the process exits with 1.
if (!component.Ping(ref errors))
{
    WriteLine(string.Join("\n", errors));
    return 1;
}
// A missing second argument passes null as the schema owner.
WriteLine(string.Join("\n", component.GetSchema(args.ElementAtOrDefault(1)).Tables.Select(table =>
    $"{table.SchemaOwner}.{table.Name}: " + string.Join(", ", table.Columns.Select(column => $"{column.Name} {column.TypeName} {component.StringTypeToDynamicType(column.TypeName)}")))));
return 0;
