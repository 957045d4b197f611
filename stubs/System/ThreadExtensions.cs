// Stand-in for the Xbox 360's Thread.SetProcessorAffinity (the .NET Compact Framework on the console), written
// for this project: the hardware threads of the console are not here, so the call is accepted and does nothing.
namespace System.Threading
{
    public static class ThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, int[] processorNumbers) { }
    }
}
