// Stand-in for DOTween's Sequence (DOTween package, not available here).
namespace DG.Tweening
{
    /// <summary>
    /// A tween whose length is the intervals appended to it (nothing is nested in it here); it
    /// animates nothing, so its callbacks are what it is for.
    /// </summary>
    public sealed class Sequence : Tween
    {
        internal Sequence() : base(Ease.Linear) { }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Apply(int loop, float fraction) { }
    }
}
