/*
 * Declares a class with no fields and a constructor that does nothing.
 */
namespace RUNEDITS_NET
{
    public class SQLiteInstance
    {
        public SQLiteInstance()
        {
        }
    }
}
