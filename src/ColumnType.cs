/*
 * Two column kinds, integer and string, stored as 0 and 1.
 */
namespace RUNEDITS_NET
{
    public enum ColumnType
    {
        Int = 0,
        String = 1
    }
}
