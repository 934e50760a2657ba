/*
 * Poses a Spine skeleton, in the editor and in play, at the point of one animation chosen by fill.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

[RequireComponent(typeof(SkeletonRenderer))]
[ExecuteInEditMode]
public class SpineAnimPreview : MonoBehaviour
{
	[Range(0f, 1f)]
	public float fill;

	[SpineAnimation("", "")]
	public string fillAnimationName;

	private Spine.Animation fillAnimation;

	private SkeletonRenderer skeletonRenderer;

	private void Start()
	{
		skeletonRenderer = GetComponent<SkeletonRenderer>();
	}

	private void Update()
	{
		Skeleton skeleton = skeletonRenderer.skeleton;
		if (skeleton == null)
		{
			return;
		}
		// The animation is found by name once and cached; while the name is missing, the lookup is
		// retried every frame.
		if (fillAnimation == null)
		{
			fillAnimation = skeleton.Data.FindAnimation(fillAnimationName);
			if (fillAnimation == null)
			{
				return;
			}
		}
		// Fill scales the duration, e.g. 0.5 of a 2-second animation applies the pose at 1 second.
		fillAnimation.Apply(skeleton, 0f, fillAnimation.Duration * fill, false, null);
		skeleton.Update(Time.deltaTime);
		skeleton.UpdateWorldTransform();
	}
}
