/// <summary>
/// A menu row's tween and the tween that plays it back.
/// </summary>
public class TweenNode
{
    public IXTween tween;
    public IXTween reverseTween;

    public TweenNode(IXTween tween, IXTween reverseTween)
    {
        this.tween = tween;
        this.reverseTween = reverseTween;
    }
}
