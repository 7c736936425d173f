/*
 * Holds one shared static Milliseconds value that starts at zero.
 */
namespace PolyLib
{
    public static class Time
    {
        public static double Milliseconds = 0;
    }
}
