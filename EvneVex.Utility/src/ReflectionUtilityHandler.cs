namespace EvneVex.Utility
{
    /// <summary>
    /// Callback for LoadAndCallFunction to hand things to an assembly running in the main process.
    /// </summary>
    /// <param name="asmFilePath">path to the .NET assembly.</param>
    /// <param name="asm">the loaded assembly.</param>
    /// <param name="args">the args passed to LoadAndCall</param>
    /// <returns>the results of the callback</returns>
    public delegate object ReflectionUtilityHandler(string asmFilePath, System.Reflection.Assembly asm, object args);
}
