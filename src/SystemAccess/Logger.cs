/*
 * Write accepts a message and does nothing with it.
 */
namespace Welberex.GameSuite.SystemAccess
{
    public static class Logger
    {
        public static void Write(string message)
        {
        }
    }
}
