namespace Game
{
    /// <summary>
    /// What a lookup or check does when it fails: Catch logs it and goes on with a fallback value,
    /// Rethrow lets the exception reach the caller, RethrowExceptFinal rethrows from the inner
    /// checks but catches at the outermost one.
    /// </summary>
    public enum ExceptionMode
    {
        Catch,
        Rethrow,
        RethrowExceptFinal,
    }
}
