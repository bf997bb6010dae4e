/*
 * Hosts a pooled 3D model under a UI rect. LoadModel asks ModelPool.Pop for an instance, and in
 * the callback it parents the instance under CachedTran at the local origin, activates it, takes
 * its Animation and applies sorting. Sorting given to SetEffectSortingLayer is stored and applied
 * again when a model arrives. If no sorting was given, the layer and order come from the nearest
 * parent DorsaVelCanvas. The loaded callback must be registered before LoadModel if it is to run.
 * DoTweenMoveTo needs a loaded model and a speed from SetSpeed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using DG.Tweening;

namespace DorsaVel
{
    /// <summary>
    /// 3d模型物体 
    /// </summary>
    public class DorsaVelModel : DorsaVelRect
    {
        [NonSerialized]
        private GameObject m_ModelCachedObj;

        [NonSerialized]
        private Transform m_ModelCachedTransform;

        [NonSerialized]
        private Animation m_Animation;

        [NonSerialized]
        private bool m_SkeletonIsGray = false;

        [NonSerialized]
        private string m_sortingLayerName;

        [NonSerialized]
        private int m_sortingOrder;

        [NonSerialized]
        private Action<DorsaVelModel, Transform> m_onModelLoaded;

        [NonSerialized]
        private float m_Speed = 0;

        /// <summary>
        /// addSize is ignored; the rect always gets a zero sizeDelta and a fixed scale of 100 on
        /// every axis.
        /// </summary>
        public override void SetFullSize(int addSize = 0)
        {
            CachedTran.sizeDelta = Vector2.zero;
            CachedTran.localScale = Vector3.one * 100;
        }

        public override void SetNativeSize()
        {
            // Gives the same result as SetFullSize, so a model host has no separate native size.
            SetFullSize(0);
        }

        public void DestroyEffect()
        {
            // Removes this host from ModelPool first, then destroys the model object at once
            // rather than at the end of the frame.
            ModelPool.Remove(this);
            if (m_ModelCachedObj != null)
            {
                GameObject.DestroyImmediate(m_ModelCachedObj);
            }
        }

        internal override void OnToMoudleEditor()
        {
            if (m_ModelCachedObj != null) GameObject.DestroyImmediate(m_ModelCachedObj.gameObject);
        }

        internal override void OnToMoudleResources()
        {
            base.OnToMoudleResources();

            if (m_ModelCachedObj != null) GameObject.DestroyImmediate(m_ModelCachedObj.gameObject);
        }

        public override void DestroyChildren()
        {
            ModelPool.Remove(this);
            base.DestroyChildren();
        }

        /// <summary>
        /// Divides playTime by the longest startDelay plus startLifetime among the particles, so a
        /// playTime of 2 s over a longest 4 s gives 0.5. An empty array or a longest time of zero
        /// gives 0.
        /// </summary>
        private float GetTimeScale(ParticleSystem[] particles, float playTime)
        {
            if (particles.Length == 0) return 0;

            float maxTime = 0;
            foreach (var particle in particles)
            {
                float time = particle.main.startDelayMultiplier + particle.main.startLifetimeMultiplier;
                if (time > maxTime) maxTime = time;
            }

            if (maxTime > 0) return playTime / maxTime;

            return 0;
        }

        private void updateLayerSorting()
        {
            // Passing true includes inactive children, so parts enabled later already carry the
            // sorting.
            Renderer[] renderers = m_ModelCachedObj.GetComponentsInChildren<Renderer>(true);
            if (renderers != null && renderers.Length > 0)
            {
                for (int i = 0, imax = renderers.Length; i < imax; ++i)
                {
                    renderers[i].sortingLayerName = m_sortingLayerName;
                    renderers[i].sortingOrder = m_sortingOrder;
                }
            }

            Canvas[] canvases = m_ModelCachedObj.GetComponentsInChildren<Canvas>(true);
            if (canvases != null && canvases.Length > 0)
            {
                for (int i = 0, imax = canvases.Length; i < imax; ++i)
                {
                    // overrideSorting makes nested canvases use this layer and order instead of
                    // their parent's.
                    canvases[i].overrideSorting = true;
                    canvases[i].sortingLayerName = m_sortingLayerName;
                    canvases[i].sortingOrder = m_sortingOrder;
                }
            }
        }

        public void SetEffectSortingLayer(string sortingLayerName, int sortingOrder)
        {
            m_sortingLayerName = sortingLayerName;
            m_sortingOrder = sortingOrder;
            // Before a model has loaded, the values are only stored, and LoadModel applies them
            // later.
            if (m_ModelCachedObj != null) updateLayerSorting();
        }

        public void SetSpeed(float speed)
        {
            m_Speed = speed;
        }


        public void DoTweenMoveTo(float x, float y, Action<DorsaVelModel> onMoveComplet)
        {

            // Plays a clip by a fixed name, so the model's Animation must contain a clip called
            // man_walk.
            m_Animation.Play("man_walk");

            Vector2 target = new Vector2(x, y);

            var direction = target - new Vector2(m_ModelCachedTransform.localPosition.x, m_ModelCachedTransform.localPosition.y);
            // Atan2 gives the heading in degrees measured from +x; for example, a direction of
            // (0,1) gives 90.
            Turn(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);

            float distance = Vector2.Distance(target, m_ModelCachedTransform.localPosition);
            // Duration is distance divided by m_Speed, so 300 units at speed 100 takes 3 s. With
            // the linear ease, this keeps the speed constant.
            float duration = Mathf.Abs(distance) / m_Speed;

            m_ModelCachedTransform
                .DOLocalMove(new Vector3(target.x, target.y, m_ModelCachedTransform.localPosition.z), duration)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    if (onMoveComplet != null)
                        onMoveComplet(this);
                });
        }

        public void Play(string animationName)
        {
            // Killing the tweens stops any DoTweenMoveTo in progress without running its
            // completion callback.
            m_ModelCachedTransform.DOKill();

            m_Animation.Play(animationName);
        }

        public void Turn(float angle)
        {
            // Maps the planar heading to a yaw around world up: a heading of 0° (toward +x) gives
            // 90°, and 90° (toward +y) gives 0°. This sets the world rotation, not the local one.
            m_ModelCachedTransform.rotation = Quaternion.AngleAxis(90 - angle, Vector3.up);
        }

        public void SetOnModelLoadedBeforeLoad(Action<DorsaVelModel, Transform> onLoaded)
        {
            m_onModelLoaded = onLoaded;
        }

        /// <summary>
        /// 通过参数modelName 构建一个模型
        /// </summary>
        /// <param name="modelName">模型名称</param>
        public void LoadModel(string modelName)
        {
            ModelPool.Pop(modelName, this, (GameObject obj) =>
            {
                // If the host object is gone, the pooled object is neither stored nor passed to
                // the loaded callback.
                if (m_CachedObj == null) return;
                m_ModelCachedObj = obj;
                if (m_ModelCachedObj != null)
                {
                    m_ModelCachedTransform = m_ModelCachedObj.transform;
                    DorsaVelManager.ChangeParent(m_ModelCachedTransform, this.CachedTran);
                    m_ModelCachedTransform.localPosition = Vector3.zero;
                    m_ModelCachedObj.SetActive(true);

                    m_Animation = m_ModelCachedObj.GetComponent<Animation>();

                    // With no explicit layer, the model takes the nearest DorsaVelCanvas's layer
                    // and order. If there is no such canvas, the renderers keep their own sorting.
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
                    // A failed load still reports, with a null transform.
                    if (m_ModelCachedObj != null) m_onModelLoaded(this, m_ModelCachedTransform);
                    else m_onModelLoaded(this, null);
                }
            });
        }
    }
}
