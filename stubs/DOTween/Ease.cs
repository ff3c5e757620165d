// Stand-in for DOTween's enums and easing equations (DOTween package, not available here).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, OutQuad, InCubic
    }

    public enum RotateMode { Fast, FastBeyond360 }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Full3D, TopDown2D }

    public enum LogBehaviour { Verbose }

    /// <summary>The easing equations: each maps a time fraction 0..1 to a value fraction.</summary>
    internal static class Easing
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InCubic: return In(t, 3);
                default: return Out(t, 2);
            }
        }

        static float In(float t, int n) { return Pow(t, n); }
        static float Out(float t, int n) { return 1f - Pow(1f - t, n); }

        static float Pow(float a, float b) { return (float)Math.Pow(a, b); }
    }
}
