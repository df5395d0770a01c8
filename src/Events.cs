/*
 * Declares two pEventBus event structs: a test payload and a map-generation notice.
 */
using pEventBus;
public struct TestEvent : IEvent
{
    public string a;
    public float b;
}

public struct OnMapGenerated:IEvent
{
    public int mapsize;
}
