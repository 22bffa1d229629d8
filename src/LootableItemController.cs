/*
 * Runs the life of a dropped loot item. Init stores the item and a dispose callback, StartDropping
 * flies the item along a parabola to its end point, and it then waits on the floor as clickable. A
 * click (loot) or a floor timeout (disappear) plays the end effects, and then End hands the game
 * object back through the callback. Effect clips are borrowed from the FX manager onto this
 * object's Animation component, and one-shot clips register a callback that Update fires once the
 * clip stops.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A non-generic base, so callers can start drops and forward clicks without knowing the loot item
/// type.
/// </summary>
public abstract class ILootableItemController : MonoBehaviour
{
    public abstract void StartDropping(Vector3 startPosition, Vector3 endPosition, float duration, float gravity);
    public abstract void OnItemClicked();
}

/// <summary>
/// Static members exist per closed type, so LootableItemController&lt;FoodToken&gt; and
/// LootableItemController&lt;PowerCard&gt; each have their own OnItemClickable subscribers and
/// LootCanDisappear flag.
/// </summary>
public abstract class LootableItemController<T> : ILootableItemController where T : LootItem
{
    public delegate void ItemDelegate(ILootableItemController item);
    public static event ItemDelegate OnItemClickable;

    /// <summary>
    /// The normal flow is Idle, Dropping, Clickable, then BeeingLooted or Disappear, and back to
    /// Idle in End.
    /// </summary>
    protected enum ItemState { Idle, Dropping, Clickable, BeeingLooted, Disappear }
    protected ItemState _currentState = ItemState.Idle;
    private Pool.DisposeCallback _endCallback;

    /// <summary>
    /// Holds one-shot animations waiting to finish, each with the action Update runs once its clip
    /// stops playing; Init creates it.
    /// </summary>
    private Dictionary<Animation, System.Action> _animAndCallbackToDo;

    protected Vector3 _startPosition;
    protected Vector3 _endPosition;
    protected T _itemToLoot;

    protected float _droppingDuration;
    private float _verticalVelocity;
    private float _gravity = 9.81f;

    [SerializeField]
    private float _onFloorDuration = 10;

    /// <summary>
    /// A shared clock that counts flight time while Dropping and floor time while Clickable; it is
    /// reset on entering each state.
    /// </summary>
    private float _timer;

    private static bool _lootCanDisappear = true;

    [SerializeField]
    private GameObject _droppingRotationAnimPrefab;
    private Animation _droppingRotationAnim;

    [SerializeField]
    private GameObject _idleAnimationPrefab;
    private Animation _animIdle;

    [SerializeField]
    private GameObject _disappearFxPrefab;
    private Animation _disappearAnim;
    private bool _lastFxEnded;

    [SerializeField]
    private GameObject _lootFxPrefab;
    private SimpleFx _lootFx;
    protected bool _waitCodeFx;



    /// <summary>
    /// Gets a pooled instance of the prefab only to borrow its clip. The clip is added to this
    /// object's Animation component, the instance is disposed at once, and anim is pointed at that
    /// component and played. If the FX manager or the instance is missing, anim is left as it was
    /// and no callback is registered.
    /// </summary>
    private void PlayAnimFromFxManager(GameObject prefab, ref Animation anim, WrapMode mode, System.Action callback, string animName)
    {
        if (CavemenSingleton.FXManagerInstance == null)
            return;

        var animFx = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(prefab);
        if (animFx != null)
        {
            anim = gameObject.GetComponent<Animation>();
            if (anim == null)
            {
                Debug.LogError("[LootableItemContoller] Anim to copy is null ! " + animName);
                animFx.GetComponent<AutoDisposablePooledObject>().AutoDispose();
                return;
            }
            if (animFx.GetComponent<Animation>() == null)
            {
                Debug.LogError("[LootableItemContoller] Copy Anim is null ! " + animFx.name);
                animFx.GetComponent<AutoDisposablePooledObject>().AutoDispose();
                return;
            }

            CopyAnimationComponent(anim, animFx.GetComponent<Animation>());
            animFx.GetComponent<AutoDisposablePooledObject>().AutoDispose();
            anim.wrapMode = mode;
            anim.Play(anim.clip.name);

            // A looping clip never stops, so its callback would never fire; it is reported and not
            // registered.
            if (mode == WrapMode.Loop && callback != null)
            {
                Debug.LogError("[LootableItemController] Can't have a callback and being loop ! ");
            }
            else if (callback != null)
            {
                _animAndCallbackToDo.Add(anim, callback);
            }
        }
    }

    private void CopyAnimationComponent(Animation newAnim, Animation copyAnim)
    {
        newAnim.clip = copyAnim.clip;
        newAnim.AddClip(copyAnim.clip, copyAnim.clip.name);
    }

    /// <summary>
    /// Returns true only when the instance has a SimpleFx. The instance is moved to this item, and
    /// when the effect ends it is disposed and callback is invoked.
    /// </summary>
    private bool StartFxFromFxManager(GameObject prefab, SimpleFx simpleFx, System.Action callback)
    {
        GameObject newFx = CavemenSingleton.FXManagerInstance.GetInstanceByPrefab(prefab);


        if (newFx != null && newFx.GetComponent<SimpleFx>() != null)
        {
            newFx.transform.position = transform.position;
            simpleFx = newFx.GetComponent<SimpleFx>();
            simpleFx.StartFx(delegate (GameObject fx)
            {
                fx.GetComponent<AutoDisposablePooledObject>().AutoDispose();

                if (callback != null)
                    callback();
            }
            );
            return true;
        }
        return false;
    }

    public Vector3 GetPosition()
    {
        return _endPosition;
    }

    /// <summary>
    /// Must run before the first in-game Update, which reads the dictionary created here.
    /// </summary>
    public void Init(T item, Pool.DisposeCallback disposeCallback)
    {
        _itemToLoot = item;
        _endCallback = disposeCallback;
        _animAndCallbackToDo = new Dictionary<Animation, System.Action>();
    }

    public override void StartDropping(Vector3 startPosition, Vector3 endPosition, float duration, float gravity)
    {
        _startPosition = startPosition;
        _endPosition = endPosition;
        _droppingDuration = duration;
        _gravity = gravity;
        // With altitude v·t − ½g·t², setting v = ½g·d brings the height back to zero at t = d. For
        // example, g = 10 and d = 1 give v = 5 and a peak of 1.25 at t = 0.5.
        _verticalVelocity = 0.5f * _gravity * duration;
        _currentState = ItemState.Dropping;
        _timer = 0.0f;
        PlayAnimFromFxManager(_droppingRotationAnimPrefab, ref _droppingRotationAnim, WrapMode.Once, RemoveAnimDrop, "_droppingRotationAnim");
    }



    private void RemoveAnimDrop()
    {
        RemoveAnim(ref _droppingRotationAnim);
    }

    private void RemoveAnim(ref Animation anim)
    {
        if (anim != null)
        {
            anim.RemoveClip(anim.clip.name);

            if (_animAndCallbackToDo.ContainsKey(anim))
                _animAndCallbackToDo.Remove(anim);

            anim = null;
        }
    }

    private float ComputeAltitude(float t)
    {
        return _verticalVelocity * t - 0.5f * _gravity * t * t;
    }

    private void UpdateDropping()
    {
        _timer += Time.deltaTime;

        bool hasToBeDropped = _timer > _droppingDuration;

        if (hasToBeDropped)
        {
            transform.position = _endPosition;
            ToClickable();
        }
        else
        {
            var newPosition = Vector3.Lerp(_startPosition, _endPosition, _timer / _droppingDuration);
            var verticalPos = ComputeAltitude(_timer);
            // Height comes only from the parabola, which starts and ends at zero, so the y of the
            // start and end points is replaced during flight; the final snap restores the end
            // point's y.
            newPosition.y = verticalPos;
            transform.position = newPosition;
        }
    }

    public float OnFloorDuration { get { return _onFloorDuration; } }

    protected virtual void ToClickable()
    {
        _currentState = ItemState.Clickable;
        PlayAnimFromFxManager(_idleAnimationPrefab, ref _animIdle, WrapMode.Loop, null, "_animIdle");
        _timer = 0.0f;

        if (OnItemClickable != null)
            OnItemClickable(this);
    }

    /// <summary>
    /// Turning this off freezes the floor timer of every clickable item of this loot type, so none
    /// of them disappear.
    /// </summary>
    public static bool LootCanDisappear { get { return _lootCanDisappear; } set { _lootCanDisappear = value; } }

    private void UpdateClickable()
    {
        if (!_lootCanDisappear)
            return;

        _timer += Time.deltaTime;

        if (_timer > _onFloorDuration)
        {
            ToDisappear();
        }
    }

    public override void OnItemClicked()
    {
        if (_currentState != ItemState.Clickable)
            return;

        if (_animIdle != null)
        {
            _animIdle.Stop();
            RemoveAnim(ref _animIdle);
        }

        OnSpecificItemClicked();

        ToBeeingLooted();
    }

    protected abstract void OnSpecificItemClicked();

    /// <summary>
    /// Card controllers override this and raise their event after the base call, by which time End
    /// may already have run.
    /// </summary>
    public virtual void ToDisappear()
    {
        _currentState = ItemState.Disappear;
        if (_animIdle != null)
        {
            RemoveAnim(ref _animIdle);
        }

        PlayAnimFromFxManager(_disappearFxPrefab, ref _disappearAnim, WrapMode.Once, LastFxHasEnded, "_disappearAnim");
        // With no disappear animation to wait for, the item ends at once.
        if (_disappearAnim == null || !_animAndCallbackToDo.ContainsKey(_disappearAnim))
            LastFxHasEnded();
    }

    /// <summary>
    /// Reached from the disappear clip callback or called directly; while code FX are pending, End
    /// is left to EndLootCodeFx.
    /// </summary>
    public void LastFxHasEnded()
    {
        if (!_waitCodeFx)
            End();

        _lastFxEnded = true;
    }

    /// <summary>
    /// _lastFxEnded stays false only if the loot FX started and the disappear animation waits to
    /// end. Otherwise, with no code FX pending, End is reached right away.
    /// </summary>
    private void ToBeeingLooted()
    {
        _currentState = ItemState.BeeingLooted;
        _lastFxEnded = true;
        PlayAnimFromFxManager(_disappearFxPrefab, ref _disappearAnim, WrapMode.Once, LastFxHasEnded, "_disappearAnim");
        if (StartFxFromFxManager(_lootFxPrefab, _lootFx, null) && _disappearAnim != null && _animAndCallbackToDo.ContainsKey(_disappearAnim))
        {
            _lastFxEnded = false;
        }
        else
        {
            if (!_waitCodeFx)
                LastFxHasEnded();
        }
    }

    /// <summary>
    /// Ends the item now if its effects are already done; otherwise it only clears the wait, so the
    /// later LastFxHasEnded ends it.
    /// </summary>
    public void EndLootCodeFx()
    {
        if (_lastFxEnded)
            End();

        _waitCodeFx = false;
    }

    public void StartCodeFx()
    {
        _waitCodeFx = true;
    }

    /// <summary>
    /// Clears leftover clips, lets the subclass reset, hands the game object to the dispose
    /// callback, and only then returns to Idle.
    /// </summary>
    private void End()
    {
        if (_animIdle != null)
        {
            RemoveAnim(ref _animIdle);
        }
        if (_disappearAnim != null)
        {
            RemoveAnim(ref _disappearAnim);
        }


        SpecificReset();

        if (_endCallback != null)
        {
            _endCallback(this.gameObject);
        }
        _currentState = ItemState.Idle;
    }

    protected virtual void SpecificReset()
    {

    }

    /// <summary>
    /// PlayAnimFromFxManager fetches this component through GetComponent, and every animation field
    /// ends up referring to it.
    /// </summary>
    private void Awake()
    {
        Animation anim = gameObject.AddComponent<Animation>();
        if(anim == null)
        {
            Debug.LogError("Problem with Animation component création !!");
        }
    }

    private void Update()
    {
        if (!CavemenSingleton.InGameFlow.InGame)
            return;

        switch (_currentState)
        {
            case ItemState.Dropping:
                UpdateDropping();
                break;
            case ItemState.Clickable:
                UpdateClickable();
                break;
        }

        if (_animAndCallbackToDo.Count != 0)
        {
            // Finished entries are gathered first because removal, whether by this loop or by the
            // callbacks, cannot happen while the dictionary's keys are being enumerated.
            var animAndCallbackToRemove = new Dictionary<Animation, System.Action>();

            foreach (var animAndCallback in _animAndCallbackToDo.Keys)
            {
                if (animAndCallback != null && !animAndCallback.IsPlaying(animAndCallback.clip.name))
                    animAndCallbackToRemove.Add(animAndCallback, _animAndCallbackToDo[animAndCallback]);
            }

            foreach (var animAndCallback in animAndCallbackToRemove.Keys)
            {
                animAndCallbackToRemove[animAndCallback]();
                // Remove does nothing if the callback already removed this entry, as
                // RemoveAnimDrop does.
                _animAndCallbackToDo.Remove(animAndCallback);
            }
        }


        DoSpecificUpdate();
    }

    protected virtual void DoSpecificUpdate()
    {

    }
}
