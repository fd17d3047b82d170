/*
 * Immutable records modelling a schema as tables, each with an owner, a name and a list of column
 * names and types.
 */
using System.Collections.Generic;

namespace Carbon.Kit.Models.DatabaseSchemaModel;

public record DatabaseSchema(List<DatabaseTable> Tables);

public record DatabaseTable(string SchemaOwner, string Name, List<DatabaseColumn> Columns);

public record DatabaseColumn(string Name, string TypeName);
