/*
 * Declares an internal callback that takes one state object, with the same shape as a timer
 * callback.
 */
namespace SolmeLix.DataSources
{
    internal delegate void TimerCallback(object state);
}
