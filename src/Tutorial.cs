/*
 * Tutorial gesture primitives that drive a shared Finger: Point, Shake, Swipe, Tap, TapNHold,
 * Twist, Wipe and Zoom. Each stores a world position taken from a Vector3 or a Transform when it
 * is built. In CreateTweens it places the finger, kills its previous tween and makes a new one. In
 * most primitives that tween is an empty 0-to-1 float that only measures the clip length and
 * carries the shared tParams() settings; an interval Swipe uses DOMove instead. DefineAnimation
 * picks the Spine clip, Complete kills the tween and runs the completion callbacks, and the
 * explicit interface members forward to the base class.
 */
using DG.Tweening;
using IxlaLia;
using UnityEngine;

public class Point : TutorialPrimitiveBase<Point>, ITutorialPrimitive {
  private Tween tween;
  private Vector3 pointPosition;
  private Transform parent;
  private Directions direction;
  private float _angle;

  /// <summary>
  /// The angle is set as a rotation about Z, so 90 gives Euler angles (0, 0, 90).
  /// </summary>
  public Point(Vector3 pointPosition, Directions pointDirection = Directions.Right, float angle = 0 /* The angle of point relative to global 'up' vector*/) {
    _isParentAvaliable = true; // Because pointPosition is a raw point
    this.pointPosition = pointPosition;
    direction = pointDirection;
    _angle = angle;
  }

  /// <summary>
  /// Only the Transform's position at build time is stored; later movement of the Transform is not
  /// followed.
  /// </summary>
  public Point(Transform pointTransform, Directions direction = Directions.Right, float angle = 0) : this(pointTransform.position, direction, angle) {

  }

  public override void Kill() {
    tween.KillAndClear();
  }

  protected override void CreateTweens() {
    base.CreateTweens();

    // Kill runs before the new tween is made, so replaying the primitive does not leave two tweens
    // running.
    Kill();
    _finger.transform.eulerAngles = Vector3.forward * _angle; // Adjusting angle
    _finger.transform.position = pointPosition;
    // Empty float tween lasting POINT_ANIM_LENGTH; its only job is to time the step, and SetAs
    // applies the shared parameters from tParams().
    tween =
    DOVirtual
      .Float(0, 1, FingerUtils.POINT_ANIM_LENGTH, a => { })
      .SetAs(tParams())
      .SetUpdate(false);
  }

  protected override void DefineAnimation() {
    base.DefineAnimation();

    // The clip name is built from the enum, so Directions.Right gives "Point_Right"; every
    // direction needs a clip with that name.
    _finger.SetAnimation("Point_" + direction.ToString(), "");
  }

  public override void Pause() {
    _finger.Pause();
  }

  public override void Complete() {
    Kill();

    StartCallbacks(_onCompleteCallbacks);

  }

  // Use to Create Interface Functions
  void ITutorialPrimitive.SetFinger(Finger finger) => SetFinger(finger);
  void ITutorialPrimitive._OnStartPrimitive(TweenCallback callback) => _OnStartPrimitive(callback);
  void ITutorialPrimitive._OnCompletePrimitive(TweenCallback callback) => _OnCompletePrimitive(callback);
  void ITutorialPrimitive._OnUpdatePrimitive(TweenCallback callback) => _OnUpdatePrimitive(callback);
}



/// <summary>
/// Plays the Shake clip at a fixed position, timed by SHAKE_ANIM_LENGTH.
/// </summary>
public class Shake : TutorialPrimitiveBase<Shake>, ITutorialPrimitive {
  private Tween tween;
  private Vector3 shakePosition;
  private ZoomType type;
  private Transform parent;
  public Shake(Vector3 shakePosition) {
    _isParentAvaliable = true; // Because shakePosition is a raw position
    this.shakePosition = shakePosition;
  }

  public Shake(Transform shakeTransform) : this(shakeTransform.position) {

  }

  public override void Kill() {
    tween.KillAndClear();
  }

  protected override void CreateTweens() {
    base.CreateTweens();

    _finger.transform.position = shakePosition;
    Kill();
    tween =
    DOVirtual
      .Float(0, 1, FingerUtils.SHAKE_ANIM_LENGTH, a => { })
      .SetAs(tParams())
      .SetUpdate(false);


  }

  protected override void DefineAnimation() {
    base.DefineAnimation();

    _finger.SetAnimation(FingerAnimations.Shake, FingerAnimations.None);
  }


  public override void Pause() {
    _finger.Pause();
  }


  public override void Complete() {
    Kill();

    StartCallbacks(_onCompleteCallbacks);
    // Clears the field after the tween has been killed.
    tween = null;
  }

  // Use to Create Interface Functions
  void ITutorialPrimitive.SetFinger(Finger finger) => SetFinger(finger);
  void ITutorialPrimitive._OnStartPrimitive(TweenCallback callback) => _OnStartPrimitive(callback);
  void ITutorialPrimitive._OnCompletePrimitive(TweenCallback callback) => _OnCompletePrimitive(callback);
  void ITutorialPrimitive._OnUpdatePrimitive(TweenCallback callback) => _OnUpdatePrimitive(callback);
}




/// <summary>
/// Has two modes. In Position mode, the finger plays a directional swipe clip in place, rotated by
/// an angle. In Interval mode, a stationary swipe clip plays while the finger moves from a start
/// point to an end point.
/// </summary>
public class Swipe : TutorialPrimitiveBase<Swipe>, ITutorialPrimitive {
  enum SwipeType { Position, Interval }
  private float _angle;
  private Tween _tween;
  private Vector3 _position;
  private Vector3 _startPosition;
  private Vector3 _endPosition;
  private Directions _direction;
  private SwipeType _swipeType;
  private FingerAnimations _swipeAnimation;

  public Swipe(Vector3 swipePosition, Directions swipeDirection, float angle = 0 /* The angle of swipe relative to global 'up' vector*/) {
    _isParentAvaliable = true; // Because swipePosition is a raw position
    _direction = swipeDirection;
    _position = swipePosition;
    _swipeType = SwipeType.Position;
    _angle = angle;
  }


  
  public Swipe(Transform swipeTransform, Directions swipeDirection, float angle = 0) : this(swipeTransform.position, swipeDirection, angle) { }

  /// <summary>
  /// Interval constructor: the clip is chosen later from the two points, and _position stays at its
  /// default because CreateIntervalSwipe moves the finger to _startPosition.
  /// </summary>
  public Swipe(Vector3 start, Vector3 end) {
    _startPosition = start;
    _endPosition = end;
    _swipeType = SwipeType.Interval;
  }





  public Swipe(Transform start, Transform end) : this(start.position, end.position) {

  }

  /// <summary>
  /// DefineAnimation is called again here because, in Interval mode, it only chooses
  /// _swipeAnimation and does not play it.
  /// </summary>
  private void CreateIntervalSwipe() {
    DefineAnimation();
    _finger.SetAnimation(_swipeAnimation, FingerAnimations.None);
    _finger.transform.position = _startPosition;
    // The move lasts SWIPE_ANIM_LEENGTH, so the travel matches one swipe clip.
    _tween = _finger.transform.DOMove(_endPosition, FingerUtils.SWIPE_ANIM_LEENGTH).SetAs(tParams());
  }

  protected override void DefineAnimation() {
    base.DefineAnimation();
    if(_swipeType == SwipeType.Interval) {
      //Find out animation type
      if(Mathf.Abs(_startPosition.y - _endPosition.y) > Mathf.Abs(_startPosition.x - _endPosition.x)) { // if y is greater
        if(_startPosition.y > _endPosition.y) { // DOWN

          _swipeAnimation = FingerAnimations.Swipe_Down_Stationary;
        } else {
          _swipeAnimation = FingerAnimations.Swipe_Up_Stationary;
        }
      } else {
        if(_startPosition.x > _endPosition.x) {
          _swipeAnimation = FingerAnimations.Swipe_Left_Stationary;
        } else {
          _swipeAnimation = FingerAnimations.Swipe_Right_Stationary;
        }
      }
    } else {
      // Position mode builds the name from the direction, for example "Swipe_Left".
      _finger.SetAnimation("Swipe_" + _direction.ToString(), "");
    }

  }

  private void CreatePositionSwipe() {
    _tween.KillAndClear();
    _tween =
    DOVirtual
      .Float(0, 1, FingerUtils.SWIPE_ANIM_LEENGTH, a => { })
      .SetAs(tParams())
      .SetUpdate(false);
  }

  protected override void CreateTweens() {
    base.CreateTweens();
    _finger.transform.position = _position;

    // Kill resets the rotation to zero, so the angle has to be applied after this call.
    Kill();

    _finger.transform.eulerAngles = Vector3.forward * _angle;

    if(_swipeType == SwipeType.Interval) {
      CreateIntervalSwipe();
    } else {
      CreatePositionSwipe();
    }

  }

  public override void Complete() {
    Kill();
    StartCallbacks(_onCompleteCallbacks);
  }

  public override void Play() {
    base.Play();

  }
  /// <summary>
  /// Resets the finger's rotation because the swipe angle stays on the shared finger otherwise.
  /// </summary>
  public override void Kill() {
    _finger.transform.eulerAngles = Vector3.zero;
    _tween.KillAndClear();
  }

  public override void Pause() {
    // Pauses the tween as well as the finger, because an interval swipe's tween is what moves the
    // finger.
    _tween.Pause();
    _finger.Pause();
  }
  // Use to Create Interface Functions
  void ITutorialPrimitive.SetFinger(Finger finger) => SetFinger(finger);
  void ITutorialPrimitive._OnStartPrimitive(TweenCallback callback) => _OnStartPrimitive(callback);
  void ITutorialPrimitive._OnCompletePrimitive(TweenCallback callback) => _OnCompletePrimitive(callback);
  void ITutorialPrimitive._OnUpdatePrimitive(TweenCallback callback) => _OnUpdatePrimitive(callback);
}

/// <summary>
/// Plays a single tap at a position, using the scaling tap clip when scaleWhileTap is set.
/// </summary>
public class Tap : TutorialPrimitiveBase<Tap>, ITutorialPrimitive {
  private Tween _tween;
  private Vector3 _tapPosition;
  private Transform _parent;
  private bool _scaleWhileTap;

  public Tap(Vector3 tapPosition, bool scaleWhileTap = false) {
    _isParentAvaliable = true; // Because tapPosition is a raw position
    _tapPosition = tapPosition;
    _scaleWhileTap = scaleWhileTap;
  }

  public Tap(Transform tapTransform, bool scaleWhileTap = false) : this(tapTransform.position, scaleWhileTap) {

  }

  public override void Kill() {
    _tween.KillAndClear();
  }

  protected override void CreateTweens() {
    base.CreateTweens();
    Kill();
    _finger.transform.position = _tapPosition;

    _tween =
    DOVirtual
      .Float(0, 1, FingerUtils.TAP_ANIM_LENGTH, a => { })
      .SetAs(tParams())
      .SetUpdate(false);
  }

  protected override void DefineAnimation() {
    base.DefineAnimation();
    if(_scaleWhileTap) {
      _finger.SetAnimation(FingerAnimations.Tap_Scaling, FingerAnimations.None);
    } else {
      _finger.SetAnimation(FingerAnimations.Tap, FingerAnimations.None);
    }

  }


  public override void Pause() {
    _finger.Pause();
  }

  public override void Complete() {
    Kill();

    StartCallbacks(_onCompleteCallbacks);
  }

  // Use to Create Interface Functions
  void ITutorialPrimitive.SetFinger(Finger finger) => SetFinger(finger);
  void ITutorialPrimitive._OnStartPrimitive(TweenCallback callback) => _OnStartPrimitive(callback);
  void ITutorialPrimitive._OnCompletePrimitive(TweenCallback callback) => _OnCompletePrimitive(callback);
  void ITutorialPrimitive._OnUpdatePrimitive(TweenCallback callback) => _OnUpdatePrimitive(callback);
}

/// <summary>
/// Presses and holds at a position. A negative duration becomes FingerUtils.INFINITY (1000 s) when
/// the tweens are built.
/// </summary>
public class TapNHold : TutorialPrimitiveBase<TapNHold>, ITutorialPrimitive {
  private Tween tween;
  private Vector3 tapPosition;
  private Transform parent;
  public TapNHold(Vector3 tapPosition, float duration = -1) {
    _isParentAvaliable = true; // Because tapPosition is a raw position
    _duration = duration;
    this.tapPosition = tapPosition;
    // On each step complete, the press clip plays again and then the idle hold, so a looping hold
    // restarts with a fresh press.
    _onStepCompleteCallbacks.Add(() => {
      _finger.SetAnimation(FingerAnimations.Tap_Down, FingerAnimations.Tap_Down_Idle);
    });
  }

  public TapNHold(Transform tapTransform, float duration = -1) : this(tapTransform.position, duration) {

  }

  public override void Kill() {
    tween.KillAndClear();
  }

  protected override void CreateTweens() {
    base.CreateTweens();
    _finger.transform.position = tapPosition;
    Kill();
    // The replacement is written back into _duration, so later rebuilds keep the 1000 s value.
    if(_duration < 0) {
      _duration = FingerUtils.INFINITY;
    }
    Debug.Log(_duration);
    tween =
    DOVirtual
      .Float(0, 1, _duration, a => { })
      .SetUpdate(false)
      .SetAs(tParams());


  }

  protected override void DefineAnimation() {
    base.DefineAnimation();

    // Tap_Down plays once and Tap_Down_Idle is then queued to loop, keeping the finger pressed.
    _finger.SetAnimation(FingerAnimations.Tap_Down, FingerAnimations.Tap_Down_Idle);
    if(parent != null) {
      _finger.transform.parent = parent;
    }
  }

  public override void Pause() {
    _finger.Pause();
  }

  public override void Complete() {
    Kill();

    StartCallbacks(_onCompleteCallbacks);
  }

  // Use to Create Interface Functions
  void ITutorialPrimitive.SetFinger(Finger finger) => SetFinger(finger);
  void ITutorialPrimitive._OnStartPrimitive(TweenCallback callback) => _OnStartPrimitive(callback);
  void ITutorialPrimitive._OnCompletePrimitive(TweenCallback callback) => _OnCompletePrimitive(callback);
  void ITutorialPrimitive._OnUpdatePrimitive(TweenCallback callback) => _OnUpdatePrimitive(callback);
}

/// <summary>
/// Plays a clockwise or counter-clockwise twist clip at a position, with optional parenting and
/// update callbacks.
/// </summary>
public class Twist : TutorialPrimitiveBase<Twist>, ITutorialPrimitive {
  private Tween tween;
  private Vector3 twistPosition;
  private RotationType rotationType;

  public Twist(Vector3 twistPosition, RotationType rotationType) {
    this.rotationType = rotationType;
    this.twistPosition = twistPosition;
  }

  public Twist(Transform twistTransform, RotationType rotationType) : this(twistTransform.position, rotationType) {

  }

  public override void Kill() {
    tween.KillAndClear();
  }

  protected override void CreateTweens() {
    base.CreateTweens();
    _finger.transform.position = twistPosition;
    Kill();
    tween =
    DOVirtual
      .Float(0, 1, FingerUtils.TWIST_ANIM_LENGTH, a => { })
      .SetUpdate(false)
      .SetAs(tParams());
  }

  protected override void DefineAnimation() {
    base.DefineAnimation();

    // The clip name comes from the enum, "Twist_" plus the RotationType name.
    _finger.SetAnimation("Twist_" + rotationType.ToString(), "");
  }

  public override void Pause() {
    _finger.Pause();
  }

  public override void Complete() {
    Kill();

    StartCallbacks(_onCompleteCallbacks);
  }

  /// <summary>
  /// Needs _finger to be set already. It reparents the finger and adds an update callback that
  /// copies the parent's position every update, so the finger follows the parent.
  /// </summary>
  public Twist SetParent(Transform parent) {
    _finger.transform.parent = parent;
    _onUpdateCallbacks.Add(() => { _finger.transform.position = parent.position; });
    return this;
  }

  public Twist OnUpdate(TweenCallback callback) {
    _onUpdateCallbacks.Add(callback);
    return this;
  }

  // Use to Create Interface Functions
  void ITutorialPrimitive.SetFinger(Finger finger) => SetFinger(finger);
  void ITutorialPrimitive._OnStartPrimitive(TweenCallback callback) => _OnStartPrimitive(callback);
  void ITutorialPrimitive._OnCompletePrimitive(TweenCallback callback) => _OnCompletePrimitive(callback);
  void ITutorialPrimitive._OnUpdatePrimitive(TweenCallback callback) => _OnUpdatePrimitive(callback);
}

/// <summary>
/// Plays the Wipe clip at a fixed position for WIPE_ANIM_LENGTH.
/// </summary>
public class Wipe : TutorialPrimitiveBase<Wipe>, ITutorialPrimitive {
  private Tween tween;
  private Vector3 cleanPosition;
  private Transform parent;

  public Wipe(Vector3 cleanPosition) {
    _isParentAvaliable = true; // Because cleanPosition is a raw position
    this.cleanPosition = cleanPosition;
  }

  public Wipe(Transform cleanTransform) : this(cleanTransform.position) {
  }

  public override void Kill() {
    tween.KillAndClear();
  }

  protected override void CreateTweens() {
    base.CreateTweens();
    _finger.transform.position = cleanPosition;
    Kill();
    tween =
    DOVirtual
      .Float(0, 1, FingerUtils.WIPE_ANIM_LENGTH, a => { })
      .SetUpdate(false)
      .SetAs(tParams());
  }

  protected override void DefineAnimation() {
    base.DefineAnimation();

    _finger.SetAnimation(FingerAnimations.Wipe, FingerAnimations.None);
  }


  public override void Pause() {
    _finger.Pause();
  }


  public override void Complete() {
    Kill();
    StartCallbacks(_onCompleteCallbacks);
  }


  // Use to Create Interface Functions
  void ITutorialPrimitive.SetFinger(Finger finger) => SetFinger(finger);
  void ITutorialPrimitive._OnStartPrimitive(TweenCallback callback) => _OnStartPrimitive(callback);
  void ITutorialPrimitive._OnCompletePrimitive(TweenCallback callback) => _OnCompletePrimitive(callback);
  void ITutorialPrimitive._OnUpdatePrimitive(TweenCallback callback) => _OnUpdatePrimitive(callback);
}

/// <summary>
/// Plays a zoom clip named from the ZoomType at a position, with chainable OnComplete, SetParent
/// and OnUpdate.
/// </summary>
public class Zoom : TutorialPrimitiveBase<Zoom>, ITutorialPrimitive {
  private Tween tween;
  private Vector3 tapPosition;
  private ZoomType type;

  public Zoom(Vector3 tapPosition, ZoomType zoomType) {
    type = zoomType;
    this.tapPosition = tapPosition;
  }

  public Zoom(Transform tapTransform, ZoomType zoomType) : this(tapTransform.position, zoomType) {

  }

  public override void Kill() {
    tween.KillAndClear();
  }

  protected override void CreateTweens() {
    base.CreateTweens();
    _finger.transform.position = tapPosition;
    Kill();

    // Each call to CreateTweens adds another logging callback, so rebuilding the primitive logs
    // several times per step.
    _onStepCompleteCallbacks.Add(() => { Debug.Log("Step Complete"); });

    tween =
    DOVirtual
      .Float(0, 1, FingerUtils.ZOOM_ANIM_LENGTH, a => { })
      .SetUpdate(false)
      .SetAs(tParams());

  }

  protected override void DefineAnimation() {
    base.DefineAnimation();
    _finger.SetAnimation("Zoom_" + type.ToString(), "");
  }

  public override void Pause() {
    _finger.Pause();
  }

  public override void Complete() {
    Kill();
    StartCallbacks(_onCompleteCallbacks);
    tween = null;
  }

  /// <summary>
  /// The callbacks added here are run by Complete through StartCallbacks.
  /// </summary>
  public Zoom OnComplete(TweenCallback callback) {
    _onCompleteCallbacks.Add(callback);
    return this;
  }

  /// <summary>
  /// Only reparents the finger; unlike Twist.SetParent, it adds no per-update position copy.
  /// </summary>
  public Zoom SetParent(Transform parent) {
    _finger.transform.parent = parent;
    return this;
  }

  public Zoom OnUpdate(TweenCallback callback) {
    _onUpdateCallbacks.Add(callback);
    return this;
  }

  // Use to Create Interface Functions
  void ITutorialPrimitive.SetFinger(Finger finger) => SetFinger(finger);
  void ITutorialPrimitive._OnStartPrimitive(TweenCallback callback) => _OnStartPrimitive(callback);
  void ITutorialPrimitive._OnCompletePrimitive(TweenCallback callback) => _OnCompletePrimitive(callback);
  void ITutorialPrimitive._OnUpdatePrimitive(TweenCallback callback) => _OnUpdatePrimitive(callback);
}
