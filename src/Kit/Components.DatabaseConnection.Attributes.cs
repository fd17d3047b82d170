/*
 * Attribute carrying a database connection component's id, display name and description.
 */
using System;

namespace Carbon.Kit.Components.DatabaseConnection.Attributes;

public class DatabaseConnectionComponentAttribute(string id, string name, string description) : Attribute
{
    public string Id => id;
    public string Name => name;
    public string Description => description;
}
