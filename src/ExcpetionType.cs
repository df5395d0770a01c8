/// <summary>
/// Lists two failure kinds: an unimplemented method and an unsupported input type.
/// </summary>
public enum ExcpetionType
{
    MethodNotImplemented,
    UnsopportedInputType   
}
