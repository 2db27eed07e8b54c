/*
 * Declares two public compile-time boolean constants, both set to false.
 */
namespace XMLPrinter.DOM
{
    public sealed class CustomBuild
    {
        public const bool DRARATIA = false;
        public const bool EVVEBEX = false;
    }
}
