/*
 * Outcome of starting an animation; Success has value zero, the default.
 */
namespace GameStateManagement
{
    enum StartAnimationResult
    {
        Success,
        FailureCurrentlyInCrossfadeOrQueued,
    }
}
