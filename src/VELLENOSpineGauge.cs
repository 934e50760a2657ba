using System;
using UnityEngine;
using Spine;

/// <summary>
/// Meter driven by a Spine.AnimationState.
/// </summary>
///
[ExecuteInEditMode]
[RequireComponent(typeof(SkeletonRenderer))]
public class VELLENOSpineGauge : MonoBehaviour
{

    #region Inspector

    /// <summary>
    /// The name of the fill animation to drive the gauge meter.
    /// </summary>
    [SpineAnimation]
    public string fillAnimationName;

    [Range(0, 1)]
    public float fill;

    #endregion

    Spine.Animation fillAnimation;
    SkeletonRenderer skeletonRenderer;

    void Start()
    {
        skeletonRenderer = GetComponent<SkeletonRenderer>();
    }

    void Update()
    {
        Skeleton skeleton = skeletonRenderer.skeleton;
        if (skeleton == null)
            return;

        if (fillAnimation == null)
        {
            // The animation is looked up once and cached. A missing name is retried every frame.
            fillAnimation = skeleton.Data.FindAnimation(fillAnimationName);
            if (fillAnimation == null) return; // Animation doesn't exist.
        }

        // Fill 0..1 maps to animation time, so 0.5 on a 2 s animation poses the skeleton at 1 s.
        // The world transform is updated after so bones show that pose.
        fillAnimation.Apply(skeleton, 0, fillAnimation.Duration * fill, false, null);
        skeleton.Update(Time.deltaTime);
        skeleton.UpdateWorldTransform();
    }
}
