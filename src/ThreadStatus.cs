/*
 * Worker job states; WaitingForJob has value zero, so a fresh status starts there.
 */
namespace GameStateManagement
{
    enum ThreadStatus
    {
        WaitingForJob,
        Processing,
        DataReady,
    }
}
