/*
 * Declares shared enums, interfaces, delegates and small data types across several namespaces,
 * with no executable logic of its own. Other code implements these interfaces, raises these
 * delegates, or switches on these enums. Enum members without explicit values are numbered from 0
 * in declaration order, so reordering or inserting a member changes what any stored or cast
 * integer means.
 */
#region DEFINES
using FenveFen;
#endregion

namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

    public enum NativeAdType
    {
        CustomTemplate
    }
}

namespace Spine
{
    public enum BlendMode
    {
        Normal,
        Additive,
        Multiply,
        Screen
    }

    public interface IHasRendererObject
    {

        object RendererObject { get; }

    }

    public enum MixDirection
    {
        In,
        Out
    }

    public enum MixPose
    {
        Setup,
        Current,
        CurrentLayered
    }

    public enum PositionMode
    {
        Fixed,
        Percent
    }

    public enum RotateMode
    {
        Tangent,
        Chain,
        ChainScale
    }

    public enum SpacingMode
    {
        Length,
        Fixed,
        Percent
    }

    public enum TextureWrap
    {
        MirroredRepeat,
        ClampToEdge,
        Repeat
    }

    /// <summary>
    /// The values overlap as bits. OnlyTranslation is 7 (1|2|4) and NoScaleOrReflection is 6 (2|4),
    /// so HasFlag(NoScale) is true for both. HasFlag(Normal) is true for any value because Normal
    /// is 0. Bit 4 has no name of its own.
    /// </summary>
    [System.Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6
    }

    public interface TextureLoader
    {

        void Load(AtlasPage page, string path);

        void Unload(object texture);
    }

    public interface IUpdatable
    {
        void Update();
    }

    /// <summary>
    /// Implementers get Update from IUpdatable and add an integer Order.
    /// </summary>
    public interface IConstraint : IUpdatable
    {

        int Order { get; }

    }
}

namespace Spine.Unity
{
    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public interface ISkeletonAnimation
    {
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateWorld;
        event UpdateBonesDelegate UpdateComplete;
        Skeleton Skeleton { get; }
    }


    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
        Skeleton Skeleton { get; }
    }


    public interface ISkeletonDataAssetComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }
    }
}

namespace IxlaLia
{
    /// <summary>
    /// Values are implicit from 0, so Tap_Down is 0 and None is 28. A field left at its default
    /// therefore reads as Tap_Down, not None.
    /// </summary>
    public enum FingerAnimations { Tap_Down, Tap, Tap_Up, Tap_Down_Idle, Idle, Zoom_In, Zoom_Out,
        Double_Tap, Tap_Scaling, Point_Up, Point_Down, Point_Left, Point_Right,
        Swipe_Up, Swipe_Down, Swipe_Left, Swipe_Right, Swipe_Up_Stationary, Swipe_Down_Stationary, Swipe_Left_Stationary,
        Swipe_Right_Stationary, Twist_ClockWise, Twist_AntiClockWise,
        Shake, Clean, Wipe, Circle_ClockWise, Circle_CounterClockWise, None
    };

    public enum Directions { Up, Down, Left, Right }

    
}

namespace FenveFen
{


    public enum AdNetwork
    {
        NeatPlug,
        GoogleAds,
        HomeAds,
        MobFox,
        Kidoz,
        MidGAD,
        HighGAD
    }
    /// <summary>
    /// Keys are grouped per network. Kidoz takes a publisher ID and a security token instead of
    /// banner and interstitial IDs.
    /// </summary>
    public enum ProviderParams
    {
        HOMEADS_BANNER_ID,
        HOMEADS_INTERSTITIAL_ID,
        HOMEADS_NATIVE_ID,
        HOMEADS_REWARDED_ID,
        NEATPLUG_BANNER_ID,
        NEATPLUG_INTERSTITIAL_ID,
        GOOGLEADS_BANNER_ID,
        GOOGLEADS_INTERSTITIAL_ID,
        GOOGLEADS_NATIVE_ID,
        GOOGLEADS_REWARDED_ID,
        MOBFOX_BANNER_ID,
        MOBFOX_INTERSTITIAL_ID,
        KIDOZ_PUB_ID,
        KIDOZ_SECURITY_TOKEN,
        MIDGAD_BANNER_ID,
        MIDGAD_INTERSTITIAL_ID,
        HIGHGAD_BANNER_ID,
        HIGHGAD_INTERSTITIAL_ID,
    }

    public enum AnalyticsEvents
    {
        StartApplication,
        CloseApplication,
        LogScreen,
        BannerClicked,
        InterstitialClicked,
        OpenPub,
        OpenPromo,
        Custom,
        NeatPlugError,
        HomeAdsError,
        
        LevelComplete
    }


    /// <summary>
    /// Values are positional: InitScene is 0 and CashRegister is 26. Adding a member mid-list
    /// shifts every later value.
    /// </summary>
    public enum Scenes
    {
        InitScene,
        MainMenu,
        PurchaseMe,
        OBTAVEL_Splash,
        Push,
        RateMeScene,
        NewAdsDemo,
        StartScene,
        Map,
        Dishes,
        Dragon,
        Feast,
        IkebanaFlowers,
        JapaneseTable,
        MakeFan,
        MakeIkebana,
        Masks,
        Roles,
        UnloadingCar,
        Wardrobe,
        House,
        RoadToShopping,
        CarScene,
        CarTrunkScene,
        BuyingFlowers,
        LastScene,
        CashRegister
    }
}

namespace FenveFen.IAP
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    /// <summary>
    /// Empty is 0, so an unset Products field reads as Empty.
    /// </summary>
    public enum Products
    {
        Empty,
        SKU_ADMOB

    }

    public delegate void PurchaseCallback(ProductProperties prop);
}
#region DATA TYPES

/// <summary>
/// Declared outside any namespace, so it is usable from every file without a using directive.
/// </summary>
public enum ZoomType
{
    In,
    Out
}

namespace Spine.Unity
{
    /// <summary>
    /// Because this is a struct, a copy duplicates vertexCount and the array references. The arrays
    /// themselves stay shared, so writes through a copy's buffers are visible through the original.
    /// </summary>
    public struct MeshGeneratorBuffers
    {
        public int vertexCount;
        public UnityEngine.Vector3[] vertexBuffer;
        public UnityEngine.Vector2[] uvBuffer;
        public UnityEngine.Color32[] colorBuffer;
        public MeshGenerator meshGenerator;
    }

    public delegate void MeshGeneratorDelegate(MeshGeneratorBuffers buffers);

    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);
}
#endregion DATA_TYPES

#region INTERFACES
namespace FenveFen
{
    public interface IExternalLinkBuilder
    {
        void CreateLink();
        void DestroyLink();
    }
    public interface IExternalLinkView
    {
        bool IsStatic { get; }
        void Show(bool param);
    }
    /// <summary>
    /// Adds no members. Implementers must supply IsStatic, Show, CreateLink and DestroyLink.
    /// </summary>
    public interface IExternalLink : IExternalLinkView, IExternalLinkBuilder
    {
    }
}
namespace IxlaLia
{
    /// <summary>
    /// The underscore methods take DOTween TweenCallback delegates to run when a primitive starts,
    /// completes or updates.
    /// </summary>
    public interface ITutorialPrimitive
    {
        void Play();
        void Kill();
        void Pause();
        void Complete();
        void SetFinger(Finger finger);

        void _OnStartPrimitive(DG.Tweening.TweenCallback callback);
        void _OnCompletePrimitive(DG.Tweening.TweenCallback callback);
        void _OnUpdatePrimitive(DG.Tweening.TweenCallback callback);
    }
}
#endregion INTERFACES

#region PROVIDERS
namespace FenveFen
{
    /// <summary>
    /// Adds SetHomeAdsIDs, which pairs one ProviderParams key with an array of ID strings.
    /// </summary>
    public interface IHomeAdsProvider : IAdProvider
    {
        void SetHomeAdsIDs(ProviderParams param, string[] ids);
    }
}
#endregion PROVIDERS
