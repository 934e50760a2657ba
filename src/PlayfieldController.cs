using UnityEngine;

/// <summary>
/// The playfield object (tagged "PlayField") whose children are block layers (BlockController),
/// each centred on its local position with cell (x, row) at x from its left edge and row down
/// from its top edge. m_size is the size a layer takes when it has none of its own.
/// </summary>
public class PlayfieldController : MonoBehaviour
{
    public Vector2 m_size = new Vector2(32, 200);

    /// <summary>
    /// The child layer whose area holds loc (playfield-local), or null. A layer covers x in
    /// [-w/2, w/2) and y in (-h/2, h/2] around its centre, the cells BlockController reads.
    /// </summary>
    public Transform GetBlock(Vector3 loc)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            BlockController layer = t.GetComponent<BlockController>();
            if (layer == null)
                continue;

            Vector2 half = LayerSize(layer) * 0.5f;
            Vector3 d = loc - t.localPosition;
            if (d.x >= -half.x && d.x < half.x && d.y > -half.y && d.y <= half.y)
                return t;
        }
        return null;
    }

    Vector2 LayerSize(BlockController layer)
    {
        // A layer that has not started yet takes the playfield's size, as its Start will.
        Vector2 size = layer.Size;
        return (size.x == 0 || size.y == 0) ? m_size : size;
    }

    /// <summary>
    /// The layer under a world point, and the point relative to that layer's top-left corner
    /// (x to the right, y negative downward).
    /// </summary>
    BlockController GetLayerAt(Vector3 world, out Vector3 corner)
    {
        corner = Vector3.zero;
        Vector3 local = transform.InverseTransformPoint(world);
        Transform t = GetBlock(local);
        if (t == null)
            return null;

        BlockController layer = t.GetComponent<BlockController>();
        Vector2 size = LayerSize(layer);
        corner = local - (t.localPosition + new Vector3(-size.x * 0.5f, size.y * 0.5f, 0f));
        return layer;
    }

    public void DigBlockAtLocation(Vector3 loc)
    {
        Vector3 p;
        BlockController layer = GetLayerAt(loc, out p);
        if (layer != null)
            layer.DigBlockAtLocation(p);
    }

    public bool CheckIsDiggable(Vector3 loc)
    {
        Vector3 p;
        BlockController layer = GetLayerAt(loc, out p);
        return layer != null && layer.CheckIsDiggable(p);
    }

    public void PreDigBlockAtLocation(Vector3 loc)
    {
        Vector3 p;
        BlockController layer = GetLayerAt(loc, out p);
        if (layer != null)
            layer.PreDigBlockAtLocation(p);
    }

    public bool DestroyTilesAtLocation(Vector3 loc)
    {
        Vector3 p;
        BlockController layer = GetLayerAt(loc, out p);
        return layer != null && layer.DestroyTilesAtLocation(p);
    }
}
