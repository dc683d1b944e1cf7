// Stand-in (working replacement) for DOTween: enums and delegates, holding only members the game's scripts call.
namespace DG.Tweening
{
    /// <summary>Easing curves the game uses; OutQuad is the default when none is set.</summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine, OutSine, InOutSine,
        OutQuad, InOutQuad,
        OutQuint,
        OutCirc,
        OutBack, InOutBack,
        Flash,
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
