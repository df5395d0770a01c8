/// <summary>
/// Contract for objects that perform one parameterless action through Execute.
/// </summary>
public interface IExecutable
{
    void Execute();
}
