// Stand-in for spine-unity (not the real library): the renderer components the game's scripts hold, keeping a skeleton
// built from the animations the host lists (no drawing), and the [SpineAnimation] inspector attribute.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour
{
    /// <summary>
    /// Names and lengths (seconds) of the skeleton's animations, set by the host.
    /// </summary>
    public List<string> m_AnimationNames = new List<string>();
    public List<float> m_AnimationDurations = new List<float>();

    Spine.Skeleton m_Skeleton;

    public Spine.Skeleton skeleton
    {
        get
        {
            if (m_Skeleton == null)
            {
                List<Spine.Animation> animations = new List<Spine.Animation>();
                for (int i = 0; i < m_AnimationNames.Count; i++)
                {
                    animations.Add(new Spine.Animation(m_AnimationNames[i], i < m_AnimationDurations.Count ? m_AnimationDurations[i] : 1f));
                }
                m_Skeleton = new Spine.Skeleton(new Spine.SkeletonData(animations));
            }
            return m_Skeleton;
        }
    }
}

public class SkeletonAnimation : SkeletonRenderer
{
}

[AttributeUsage(AttributeTargets.Field)]
public class SpineAnimationAttribute : Attribute
{
    public string StartsWith { get; private set; }
    public string DataField { get; private set; }

    public SpineAnimationAttribute(string startsWith = "", string dataField = "")
    {
        StartsWith = startsWith;
        DataField = dataField;
    }
}
