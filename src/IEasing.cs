/// <summary>
/// Contract for easing curves: one Calculate method taking four floats, returning one.
/// </summary>
public interface IEasing
{
    float Calculate(float t, float b, float c, float d);

}
