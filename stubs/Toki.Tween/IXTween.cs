// Stand-in for the XTween library (Toki.Tween): the tween handle that XTween.To and ToColor return. It is
// declared in the global namespace, where the scripts find it without importing Toki.Tween.
using System;

public interface IXTween
{
    /// <summary>
    /// Progress of the current run, 0 at its start and 1 at its end, in either direction.
    /// </summary>
    float Position { get; }

    bool IsPlaying { get; }

    /// <summary>
    /// A flag the caller sets to mark that it started this tween; the tween itself never changes it.
    /// </summary>
    bool IsLaunched { get; }

    IXTween Play();

    /// <summary>
    /// Plays from the given progress of the run (0 restarts it).
    /// </summary>
    IXTween Play(float position);

    /// <summary>
    /// Stops where it is; Position keeps the progress reached.
    /// </summary>
    void Stop();

    /// <summary>
    /// Keeps the tween for reuse after it completes; every tween here is reusable, so it only returns it.
    /// </summary>
    IXTween SetLock();

    /// <summary>
    /// Flips the direction of the next runs: a reversed run plays the forward run backwards in time.
    /// </summary>
    IXTween SetReverse();

    /// <summary>
    /// Waits delay seconds before moving and endDelay seconds after the end before completing.
    /// </summary>
    IXTween SetDelay(float delay, float endDelay);

    IXTween SetLaunched(bool launched);

    /// <summary>
    /// Called every frame the tween moves, after the values are set.
    /// </summary>
    IXTween AddOnUpdate(Action action);

    IXTween AddOnComplete(Action action);
}
