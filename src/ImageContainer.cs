/*
 * Component exposing a serialized list of textures, set in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ImageContainer : MonoBehaviour {

    public List<Texture> m_Images;

}
