namespace Fibers
{
    /// <summary>
    /// Names who advances a fiber. There is no global scheduler: a fiber of either bucket advances
    /// only when its owner steps it.
    /// </summary>
    public enum FiberBucket
    {
        Default,
        Manual
    }
}
