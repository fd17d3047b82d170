/*
 * Lists the type categories that database type names are mapped onto.
 */
namespace Carbon.Kit.Definition;

public enum DynamicType
{
    Unknown, String, Int32, Long, Double, Decimal, Bit, Binary, DateTime, TimeSpan, Guid,
}
