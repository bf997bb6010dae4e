/*
 * Loads a named object from ActorPool, parents it under this rect and keeps it in
 * m_EffectCachedObj, which sorting, the Spine helpers and the destroy methods all use. LoadEffect
 * and LoadModel ask for that object and, inside the pool callback, centre it, turn it on and give
 * its renderers and canvases a sorting layer. If no layer has been set, they take it from the
 * nearest DorsaVelCanvas ancestor, then invoke the callback that was stored before the load. Each
 * Skeleton member looks up the SkeletonGraphic on the loaded object again on every call; when
 * there is none, it logs an error and returns a default. MoveTo, Play and Turn instead act on a
 * model transform the caller passes in, which needs a legacy Animation component.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace DorsaVel
{
    public class DorsaVelActor : DorsaVelRect
    {

        /// <summary>
        /// Both load callbacks overwrite this field, so an effect and a model cannot be held at the
        /// same time. Once the object is destroyed, Unity's null check reports it as null even
        /// though the field is not cleared.
        /// </summary>
        [NonSerialized]
        private GameObject m_EffectCachedObj;
        /// <summary>
        /// An empty value means the next load copies layer and order from the ancestor canvas.
        /// SetEffectSortingLayer fills it ahead of time to skip that lookup.
        /// </summary>
        [NonSerialized]
        private string m_sortingLayerName;
        [NonSerialized]
        private int m_sortingOrder;
        /// <summary>
        /// Only one callback is held; a later registration replaces the earlier one.
        /// </summary>
        [NonSerialized]
        private Action<DorsaVelActor> m_onLoaded;

        [NonSerialized]
        private Action<DorsaVelActor, Transform> m_onModelLoaded;

        /// <summary>
        /// Changes only through the SkeletonIsGray setter while a skeleton is present. LoadEffect
        /// reapplies it to each newly loaded skeleton.
        /// </summary>
        [NonSerialized]
        private bool m_SkeletonIsGray = false;

        /// <summary>
        /// addSize is ignored. A zero sizeDelta keeps the rect at its anchors, and every axis is
        /// scaled by 100 so particle and model units show at UI size.
        /// </summary>
        public override void SetFullSize(int addSize = 0)
        {
            CachedTran.sizeDelta = Vector2.zero;
            CachedTran.localScale = Vector3.one * 100f;
        }

        public override void SetNativeSize()
        {
            SetFullSize(0);
        }

        /// <summary>
        /// The actor is removed from ActorPool before its object is destroyed immediately, so this
        /// also works in edit mode.
        /// </summary>
        public void DestroyEffect()
        {
            ActorPool.Remove(this);
            if (m_EffectCachedObj != null) UnityEngine.Object.DestroyImmediate(m_EffectCachedObj);
        }

        /// <summary>
        /// Unlike DestroyEffect, this neither calls ActorPool.Remove nor runs the base method; it
        /// only destroys the loaded object.
        /// </summary>
        internal override void OnToMoudleEditor()
        {
            if (m_EffectCachedObj != null) UnityEngine.Object.DestroyImmediate(m_EffectCachedObj.gameObject);
        }

        /// <summary>
        /// The base handling runs before the loaded object is destroyed.
        /// </summary>
        internal override void OnToMoudleResources()
        {
            base.OnToMoudleResources();
            if (m_EffectCachedObj != null) UnityEngine.Object.DestroyImmediate(m_EffectCachedObj.gameObject);
        }

        /// <summary>
        /// ActorPool.Remove is called before the base removes the children.
        /// </summary>
        public override void DestroyChildren()
        {
            ActorPool.Remove(this);
            base.DestroyChildren();
        }

        /// <summary>
        /// Must be called before LoadEffect, because the pool callback reads m_onLoaded when it
        /// fires. It fires even when the pool hands back null, but not when this actor's own object
        /// is gone.
        /// </summary>
        public void SetOnLoadedBeforeLoad(Action<DorsaVelActor> onLoaded)
        {
            m_onLoaded = onLoaded;
        }

        /// <summary>
        /// playTime above zero stretches or shrinks the particle timings so that the longest system
        /// ends after about playTime seconds. scalingMode is passed as an int and is only written
        /// when it differs from Local.
        /// </summary>
        public void LoadEffect(string effectName, float playTime = 0, int scalingMode = (int)ParticleSystemScalingMode.Local)
        {
            ActorPool.Pop(effectName, this, (obj) =>
            {
                // If this actor's object was destroyed before the pool answered, the result is
                // dropped: it is not stored, parented or reported.
                if (m_CachedObj == null) return;
                m_EffectCachedObj = obj;
                if (m_EffectCachedObj != null)
                {
                    // The object is reparented before its position is zeroed, so it sits on this
                    // actor's pivot in local space.
                    DorsaVelManager.ChangeParent(m_EffectCachedObj.transform, this.CachedTran);
                    m_EffectCachedObj.transform.localPosition = Vector3.zero;
                    m_EffectCachedObj.SetActive(true);
                    // A skeleton that replaces a gray one is gray as SkeletonIsGray says.
                    if (m_SkeletonIsGray && SkeletonGetGraphic() != null) SkeletonGetGraphic().material = DorsaVelManager.SkeletonGrayMaterial;
                    // If no ancestor DorsaVelCanvas is found, the renderers keep their own sorting
                    // and the name stays empty, so the next load searches again.
                    if (string.IsNullOrEmpty(m_sortingLayerName))
                    {
                        DorsaVelCanvas canvas = DorsaVelManager.GetComponentInParent<DorsaVelCanvas>(this.CachedObj.transform);
                        if (canvas != null)
                        {
                            m_sortingLayerName = canvas.SortingLayerName;
                            m_sortingOrder = canvas.SortingOrder;
                            updateLayerSorting();
                        }
                    }
                    else
                    {
                        updateLayerSorting();
                    }

                    if (playTime > 0)
                    {
                        // The true argument also picks up particle systems on inactive children.
                        var particles = m_EffectCachedObj.GetComponentsInChildren<ParticleSystem>(true);
                        if (particles != null && particles.Length != 0)
                        {
                            // Zero means every system has no delay and no lifetime, so nothing is
                            // rescaled.
                            float timeScale = GetTimeScale(particles, playTime);
                            if (timeScale > 0)
                            {
                                foreach (var p in particles)
                                {
                                    // Each system is stopped first, because Unity does not allow
                                    // duration to change while a system plays. Example: the
                                    // longest delay plus lifetime is 0.5 + 1.5 = 2 and playTime is
                                    // 4, so timeScale is 2 and duration, delay and lifetime all
                                    // double.
                                    p.Stop();
                                    var main = p.main;
                                    main.duration *= timeScale;
                                    main.startDelayMultiplier *= timeScale;
                                    main.startLifetimeMultiplier *= timeScale;
                                    p.Play();
                                }
                            }
                        }
                    }

                    // Local is the default, so systems keep the scaling mode from their own setup
                    // unless another mode is asked for.
                    if (scalingMode != (int)ParticleSystemScalingMode.Local)
                    {
                        var particles = m_EffectCachedObj.GetComponentsInChildren<ParticleSystem>(true);
                        if (particles != null && particles.Length != 0)
                        {
                            foreach (var p in particles)
                            {
                                var main = p.main;
                                main.scalingMode = (ParticleSystemScalingMode)scalingMode;
                            }
                        }
                    }
                }
                if (m_onLoaded != null) m_onLoaded(this);
            });
        }

        /// <summary>
        /// Uses the constant startDelay and startLifetime multipliers, not duration, and takes the
        /// largest sum over all systems. The returned factor is playTime divided by that sum.
        /// </summary>
        private float GetTimeScale(ParticleSystem[] particles, float playTime)
        {
            if (particles.Length != 0)
            {
                float totalTime = 0;
                foreach (var ps in particles)
                {
                    var psTime = ps.main.startDelayMultiplier + ps.main.startLifetimeMultiplier;
                    if (psTime > totalTime) totalTime = psTime;
                }

                if (totalTime > 0)
                {
                    return playTime / totalTime;
                }
            }

            return 0;
        }

        /// <summary>
        /// Callers check m_EffectCachedObj for null before calling. Inactive children are included
        /// so they sort correctly when they are turned on later.
        /// </summary>
        private void updateLayerSorting()
        {
            Renderer[] renderers = m_EffectCachedObj.GetComponentsInChildren<UnityEngine.Renderer>(true);
            if (renderers != null && renderers.Length != 0)
            {
                foreach (var r in renderers)
                {
                    r.sortingLayerName = m_sortingLayerName;
                    r.sortingOrder = m_sortingOrder;
                }
            }

            Canvas[] canvases = m_EffectCachedObj.GetComponentsInChildren<Canvas>(true);
            if (canvases != null && canvases.Length != 0)
            {
                foreach (var r in canvases)
                {
                    // Without overrideSorting a nested canvas follows its parent canvas, and the
                    // layer and order set here would have no effect.
                    r.overrideSorting = true;
                    r.sortingLayerName = m_sortingLayerName;
                    r.sortingOrder = m_sortingOrder;
                }
            }
        }

        /// <summary>
        /// May be called before a load; the stored values are then used instead of the ancestor
        /// canvas. Passing an empty name brings back the ancestor lookup on the next load.
        /// </summary>
        public void SetEffectSortingLayer(string sortingLayerName, int sortingOrder)
        {
            m_sortingLayerName = sortingLayerName;
            m_sortingOrder = sortingOrder;

            if (m_EffectCachedObj != null) updateLayerSorting();
        }

        //骨骼动画
        public Spine.Unity.SkeletonGraphic SkeletonGetGraphic()
        {
            // Only the root of the loaded object is searched, not its children.
            if (m_EffectCachedObj != null)
                return m_EffectCachedObj.GetComponent<Spine.Unity.SkeletonGraphic>();
            else
                return null;
        }

        /// <summary>
        /// An existing follower on target is reused, otherwise one is added. If SetBone fails, the
        /// follower is still returned after the error is logged; null comes back only when there is
        /// no skeleton.
        /// </summary>
        public Spine.Unity.BoneFollowerGraphic SkeletonFollowerGraphic(GameObject target, string boneName, bool followBoneRotation = true, bool followSkeletonFlip = true, bool followLocalScale = false, bool followZPosition = true)
        {
            
            Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
            if (skeletonGraphic != null)
            {
                Spine.Unity.BoneFollowerGraphic follower = target.GetComponent<Spine.Unity.BoneFollowerGraphic>();
                if (follower == null) follower = target.AddComponent<Spine.Unity.BoneFollowerGraphic>();
                follower.SkeletonGraphic = skeletonGraphic;
                if (follower.SetBone(boneName))
                    return follower;
                else
                {
                    Debug.LogError("FollowerGraphic error!! " + this.Name + ", obj:" + target.name);
                    return follower;
                }
            }
            else
            {
                UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
                return null;
            }
        }

        public Spine.TrackEntry SkeletonSetAnimation(string animName, int trackIndex = 0, bool isLoop = true, bool isImmediately = true)
        {
            Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
            if (skeletonGraphic != null)
            {
                // Resetting the pose and clearing every track, not only trackIndex, keeps the new
                // animation from blending with earlier ones. With false, the other tracks keep
                // playing and Spine mixes into the new entry.
                if (isImmediately)
                {
                    skeletonGraphic.Skeleton.SetToSetupPose();
                    skeletonGraphic.AnimationState.ClearTracks();
                }
                return skeletonGraphic.AnimationState.SetAnimation(trackIndex, animName, isLoop);
            }
            else
            {
                UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
                return null;
            }
        }

        public Spine.TrackEntry SkeletonSetEmptyAnimation(float mixDuration, int trackIndex = 0)
        {
            Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
            if (skeletonGraphic != null)
            {
                // Like SkeletonSetAnimation with isImmediately, this clears every track before the
                // empty animation is set on trackIndex.
                skeletonGraphic.Skeleton.SetToSetupPose();
                skeletonGraphic.AnimationState.ClearTracks();
                return skeletonGraphic.AnimationState.SetEmptyAnimation(trackIndex, mixDuration);
            }
            else
            {
                UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
                return null;
            }
        }

        public void SkeletonOnStart(Spine.AnimationState.TrackEntryDelegate trackEntryDelegate)
        {
            Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
            if (skeletonGraphic != null)
            {
                // Handlers are added to the state of the skeleton loaded at call time and are
                // never removed here; registering the same handler twice makes it run twice. The
                // same holds for the other event methods below.
                skeletonGraphic.AnimationState.Start += trackEntryDelegate;
            }
            else
                UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
        }

        public void SkeletonOnComplete(Spine.AnimationState.TrackEntryDelegate trackEntryDelegate)
        {
            Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
            if (skeletonGraphic != null)
            {
                skeletonGraphic.AnimationState.Complete += trackEntryDelegate;
            }
            else
                UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
        }

        public void SkeletonOnInterrupt(Spine.AnimationState.TrackEntryDelegate trackEntryDelegate)
        {
            Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
            if (skeletonGraphic != null)
            {
                skeletonGraphic.AnimationState.Interrupt += trackEntryDelegate;
            }
            else
                UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
        }

        public void SkeletonOnEnd(Spine.AnimationState.TrackEntryDelegate trackEntryDelegate)
        {
            Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
            if (skeletonGraphic != null)
            {
                skeletonGraphic.AnimationState.End += trackEntryDelegate;
            }
            else
                UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
        }

        public void SkeletonOnDispose(Spine.AnimationState.TrackEntryDelegate trackEntryDelegate)
        {
            Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
            if (skeletonGraphic != null)
            {
                skeletonGraphic.AnimationState.Dispose += trackEntryDelegate;
            }
            else
                UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
        }

        public Spine.TrackEntry SkeletonGetAnimation(int trackIndex = 0)
        {
            Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
            if (skeletonGraphic != null)
            {
                // Returns null when trackIndex has no current entry.
                return skeletonGraphic.AnimationState.GetCurrent(trackIndex);
            }
            else
            {
                UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
                return null;
            }
        }

        public void SkeletonChangeSkin(string skinName)
        {
            Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
            if (skeletonGraphic != null)
            {
                // Setting the setup pose after the skin resets the slots so the new skin's
                // attachments show at once.
                skeletonGraphic.Skeleton.SetSkin(skinName);
                skeletonGraphic.Skeleton.SetToSetupPose();
            }
            else
                UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
        }

        public Color SkeletonColor
        {
            get
            {
                Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
                if (skeletonGraphic != null)
                {
                    return skeletonGraphic.color;
                }
                else
                {
                    UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
                    // White is returned when nothing is loaded, while SkeletonAlpha returns 0 in
                    // that case.
                    return Color.white;
                }
            }

            set
            {
                Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
                if (skeletonGraphic != null)
                {
                    skeletonGraphic.color = value;
                }
                else
                    UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
            }
        }

        public float SkeletonAlpha
        {
            get
            {
                Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
                if (skeletonGraphic != null)
                {
                    return skeletonGraphic.color.a;
                }
                else
                {
                    UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
                    return 0;
                }
            }

            set
            {
                Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
                if (skeletonGraphic != null)
                {
                    // Alpha is combined with the graphic color's RGB and written back to it.
                    var c = skeletonGraphic.color;
                    c.a = value;
                    skeletonGraphic.color = c;
                }
                else
                    UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
            }
        }

        /// <summary>
        /// 是否是灰色
        /// </summary>
        public bool SkeletonIsGray
        {
            get
            {
                return m_SkeletonIsGray;
            }
            set
            {
                // The flag is stored only with the material it stands for, so it is unchanged
                // when no skeleton is loaded.
                if (m_SkeletonIsGray != value)
                {
                    Spine.Unity.SkeletonGraphic skeletonGraphic = this.SkeletonGetGraphic();
                    if (skeletonGraphic != null)
                    {
                        m_SkeletonIsGray = value;
                        if (m_SkeletonIsGray)
                        {
                            // Both branches replace the material with one of the manager's shared
                            // materials, so any custom material on the graphic is lost.
                            skeletonGraphic.material = DorsaVelManager.SkeletonGrayMaterial;
                        }
                        else
                        {
                            skeletonGraphic.material = DorsaVelManager.SkeletonMaterial;
                        }
                    }
                    else
                        UnityEngine.Debug.LogError("SkeletonGraphic is Null!!");
                }
            }
        }

        //需要提前加载模型资源
        public void MoveTo(Transform model, float x, float y, float speed, Action<DorsaVelActor> onMoveComplet)
        {
            // Plays the walk clip, faces the target, then tweens linearly at constant speed.
            // Example: from (0,0) to (3,4) at speed 2 the distance is 5, so dur is 2.5 s and the
            // angle is about 53.13°. The z position is kept and is left out of the distance.
            Animation currAnimation = model.GetComponent<Animation>();
            currAnimation.Play("man_walk");

            //物理位置
            Vector2 des = new Vector2(x, y);
            //场景位置
            Vector2 direction = des - new Vector2(model.localPosition.x, model.localPosition.y);
            Turn(model, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
            //根据速度计算出移动的时间
            float distance = Vector2.Distance(des, model.localPosition);
            float dur = Mathf.Abs(distance) / speed;

            // SetTarget(model) ties the tween to the transform so Play can kill it. The completion
            // callback does not stop the walk clip.
            model.DOLocalMove(new Vector3(des.x, des.y, model.localPosition.z), dur).SetEase(Ease.Linear).SetTarget(model).OnComplete(() =>
            {
                if (onMoveComplet != null) onMoveComplet(this);
            });
        }
        //需要提前加载模型资源
        public void Play(Transform model, string animationName)
        {
            // DOKill(false) stops a running MoveTo without completing it, so its onMoveComplet is
            // not called.
            model.DOKill(false);
            Animation animation = model.GetComponent<Animation>();
            animation.Play(animationName);
        }
        public void Turn(Transform model, float angle)
        {
            // Maps a 2D angle, where 0 points along +x and angles grow counterclockwise, to a yaw
            // around world Y: 0° gives 90° and 90° gives 0°. The world rotation is replaced, so
            // any existing tilt is lost.
            model.rotation = Quaternion.AngleAxis(90 - angle, Vector3.up);
        }

        public void SetOnModelLoadedBeforeLoad(Action<DorsaVelActor, Transform> onLoaded)
        {
            m_onModelLoaded = onLoaded;
        }

        /// <summary>
        /// The same path as LoadEffect but without the gray material, time scaling or scaling mode;
        /// playTime is not used. The callback receives the object's transform, or null when the
        /// pool returned nothing.
        /// </summary>
        public void LoadModel(string effectName, float playTime = 0)
        {
            ActorPool.Pop(effectName, this, (obj) =>
            {
                if (m_CachedObj == null) return;
                m_EffectCachedObj = obj;
                if (m_EffectCachedObj != null)
                {
                    DorsaVelManager.ChangeParent(m_EffectCachedObj.transform, this.CachedTran);
                    m_EffectCachedObj.transform.localPosition = Vector3.zero;
                    m_EffectCachedObj.SetActive(true);
                    if (string.IsNullOrEmpty(m_sortingLayerName))
                    {
                        DorsaVelCanvas canvas = DorsaVelManager.GetComponentInParent<DorsaVelCanvas>(this.CachedObj.transform);
                        if (canvas != null)
                        {
                            m_sortingLayerName = canvas.SortingLayerName;
                            m_sortingOrder = canvas.SortingOrder;
                            updateLayerSorting();
                        }
                    }
                    else
                    {
                        updateLayerSorting();
                    }
                }

                if (m_onModelLoaded != null)
                {
                    if (m_EffectCachedObj != null)
                        m_onModelLoaded(this, m_EffectCachedObj.transform);
                    else
                        m_onModelLoaded(this, null);
                }
            });
        }
    }
}
