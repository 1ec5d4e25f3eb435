/// <summary>
/// Parameterless callback returning nothing; as a delegate, several handlers can be combined into
/// one.
/// </summary>
public delegate void Notify();
