// Stand-in for DOTween (DG.Tweening): enums and delegates the game names.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear, InSine, InQuad, OutQuad, OutCubic, InExpo, OutExpo, InOutCirc,
        OutElastic, InBack, OutBack, InOutBack, OutBounce
    }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public enum PathType { Linear, CatmullRom }

    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum DOTweenAnimationType { Scale }
}

// The game imports these namespaces without naming anything in them.
namespace DG.Tweening.Plugins
{
    public static class PluginsMarker { }
}

namespace DG.Tweening.Plugins.Options
{
    public static class OptionsMarker { }
}
