using DG.Tweening;
using System.Collections.Generic;

namespace IxlaLia {
  /// <summary>
  /// What every tutorial hint shares: the finger it plays on and the callbacks it runs. Play builds
  /// the hint's tweens, then sets the finger's clip. Every tween takes tParams(), so its start, update,
  /// step and end run the callbacks, and its natural end calls Complete.
  /// </summary>
  public abstract class TutorialPrimitiveBase<T> where T : TutorialPrimitiveBase<T> {
    protected bool _isParentAvaliable;
    protected Finger _finger;
    protected float _duration;
    protected List<TweenCallback> _onStartCallbacks = new List<TweenCallback>();
    protected List<TweenCallback> _onCompleteCallbacks = new List<TweenCallback>();
    protected List<TweenCallback> _onStepCompleteCallbacks = new List<TweenCallback>();
    protected List<TweenCallback> _onUpdateCallbacks = new List<TweenCallback>();

    protected TweenParams tParams() {
      return new TweenParams()
        .SetEase(Ease.Linear)
        .SetUpdate(false)
        .OnStart(() => StartCallbacks(_onStartCallbacks))
        .OnUpdate(() => StartCallbacks(_onUpdateCallbacks))
        .OnStepComplete(() => StartCallbacks(_onStepCompleteCallbacks))
        .OnComplete(Complete);
    }

    /// <summary>
    /// Runs a copy of the list, so a callback may add callbacks.
    /// </summary>
    protected void StartCallbacks(List<TweenCallback> callbacks) {
      foreach(TweenCallback callback in FingerUtils.Copy(callbacks)) {
        if(callback != null) {
          callback();
        }
      }
    }

    protected virtual void CreateTweens() {
    }

    protected virtual void DefineAnimation() {
    }

    public virtual void Play() {
      CreateTweens();
      DefineAnimation();
    }

    public abstract void Kill();

    public abstract void Pause();

    public abstract void Complete();

    public T SetFinger(Finger finger) {
      _finger = finger;
      return (T)this;
    }

    public T _OnStartPrimitive(TweenCallback callback) {
      _onStartCallbacks.Add(callback);
      return (T)this;
    }

    public T _OnCompletePrimitive(TweenCallback callback) {
      _onCompleteCallbacks.Add(callback);
      return (T)this;
    }

    public T _OnUpdatePrimitive(TweenCallback callback) {
      _onUpdateCallbacks.Add(callback);
      return (T)this;
    }
  }
}
