/*
 * Manages one rectangular layer of a digging playfield as a grid of cells indexed y * width + x.
 * Each cell is plain dirt, a diggin (a collectable resolved through DigginData and Resources) or
 * an open tunnel. On Start the layer either restores its diggin and tunnel maps from a JSON save
 * or generates them, computes each tunnel's 8-bit neighbour mask (also patching the layer above
 * across the shared edge), then instantiates one prefab per cell. Digging scores the cell through
 * the tagged Inventory, turns it into a tunnel and rewrites neighbour masks, including those in
 * adjacent layers found through the parent PlayfieldController. State is saved on quit, on focus
 * loss and on a countdown in Update.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using System.IO;
using Newtonsoft.Json;

public class BlockController : MonoBehaviour
{
    /// <summary>
    /// Each of the eight neighbour directions owns one bit, so a tunnel's mask is the OR of the
    /// directions in which another tunnel touches it; centre is zero and never changes a mask.
    /// </summary>
    private const int TileCenter    = 0;   //0x00
    private const int TileTopLeft   = 128;	//0x80
    private const int TileTop       = 1;	//0x01
    private const int TileTopRight  = 2;	//0x02
    private const int TileRight     = 4;	//0x04
    private const int TileBottomRight = 8;	//0x08
    private const int TileBottom    = 16;	//0x10
    private const int TileBottomLeft= 32;	//0x20
    private const int TileLeft      = 64;	//0x40

    /// <summary>
    /// Layer width (x) and height (y) in cells; Start copies it from the parent PlayfieldController
    /// when either part is zero, and every index and position formula here depends on it.
    /// </summary>
    private Vector2 m_size = new Vector2();

    /// <summary>
    /// Player position read from the save; Start passes it to the spawner when the level was
    /// restored rather than generated.
    /// </summary>
    private Vector2 m_DiggerLocation = new Vector2();
    private string m_LevelName = null;

    /// <summary>
    /// When true, Start generates fresh content without reading the save; Start also sets it after
    /// a failed load so the player is spawned fresh and the inventory reset.
    /// </summary>
    private bool m_bForceNewLevel = false;

    /// <summary>
    /// Filters which diggins GenDiggins places (entries for this set or "All"); it is written to
    /// and restored from the save.
    /// </summary>
    public string m_DigginSet = "Farm";
    public string m_DigginDataFile = "diggins";

    /// <summary>
    /// Number of tunnel cells requested at generation; GenDiggins skips requested cells that are
    /// already occupied, so fewer may result.
    /// </summary>
    public int m_holeCount = 0;
    /// <summary>
    /// Number of diggin cells requested by GenerateContent; GenDiggins ignores it and uses each
    /// diggin's own min and max.
    /// </summary>
    public int m_digginCount = 0;

    /// <summary>
    /// Set once LoadContents has built the cell objects; it prevents a second build and tells
    /// OnDrawGizmos and neighbouring layers that tunnel objects exist to be replaced.
    /// </summary>
    private bool m_loaded = false;

    /// <summary>
    /// Cell index to the tunnel prefab instance drawn there; UpdateTunnelPrefab replaces an entry
    /// whenever its mask changes.
    /// </summary>
    Dictionary<int,Transform> m_tunnelObjs = new Dictionary<int,Transform>();
    /// <summary>
    /// Cell index to neighbour mask for each open cell. Sorted by index, which is row-major, so
    /// walks from the front meet the top row first and walks from the back meet the bottom row
    /// first; LoadContents and CalculateTunnelMasks rely on that order.
    /// </summary>
    SortedDictionary<int,int> m_tunnels = new SortedDictionary<int,int>();
    /// <summary>
    /// Cell index to diggin ID, which is also the resource path loaded for its prefab. Cells absent
    /// here and from m_tunnels are plain dirt.
    /// </summary>
    Dictionary<int,string> m_diggins = new Dictionary<int,string>();


    /// <summary>
    /// Cell index to the block object standing on a non-tunnel cell, so a dig can destroy it.
    /// </summary>
    Dictionary<int,GameObject> m_blocks = new Dictionary<int, GameObject>();


    /// <summary>
    /// Tunnel prefabs, chosen for a cell by looking its mask up in TunnelTable.
    /// </summary>
    public Transform [] m_TunnelSet;
    public bool showDebugGizmos = true;

    /// <summary>
    /// Chooses GenerateContentStdv over GenerateContent whenever Start has to build a new level.
    /// </summary>
    bool bUseStdv = true;

    /// <summary>
    /// Maps a scan offset to a direction bit: off = (dy + 1) * 3 + (dx + 1), so off 0 is the cell
    /// up-left and off 8 the cell down-right.
    /// </summary>
    readonly int[] TileTable = new int[] {   TileTopLeft,    TileTop,   TileTopRight,
    TileLeft,       TileCenter,
    TileRight,   TileBottomLeft,  TileBottom,  TileBottomRight };

    /// <summary>
    /// Same order as TileTable but each entry is the opposite direction, giving the bit a neighbour
    /// must set to point back at the scanning cell; for off 0 (the neighbour up-left) it is
    /// bottom-right.
    /// </summary>
    readonly int[] FlipTileTable = new int[] { TileBottomRight, TileBottom,   TileBottomLeft,
        TileRight,     TileCenter,
        TileLeft,         TileTopRight,  TileTop,           TileTopLeft };
    /// <summary>
    /// Indexed by a full neighbour mask and yields an index into m_TunnelSet, so different masks
    /// can share one prefab.
    /// </summary>
    public readonly int[] TunnelTable = new int[] {46, 25, 46, 25, 22, 26, 22, 34, 46, 25, 46, 25, 22, 26, 22, 34, 23, 2, 23, 2, 28, 33, 28, 43, 23, 2, 23,
        2, 36, 39, 36, 10, 46, 25, 46, 25, 22, 26, 22, 34, 46, 25, 46, 25, 22, 26, 22, 34, 23, 2, 23, 2, 28, 33, 28, 43, 23, 2,
        23, 2, 36, 39, 36, 10, 24, 27, 24, 27, 1, 31, 1, 38, 24, 27, 24, 27, 1, 31, 1, 38, 29, 32, 29, 32, 30, 11, 30, 13, 29, 32,
        29, 32, 44, 14, 44, 19, 24, 27, 24, 27, 1, 31, 1, 38, 24, 27, 24, 27, 1, 31, 1, 38, 37, 45, 37, 45, 40, 15, 40, 20, 37,
        45, 37, 45, 7, 16, 7, 3, 46, 25, 46, 25, 22, 26, 22, 34, 46, 25, 46, 25, 22, 26, 22, 34, 23, 2, 23, 2, 28, 33, 28, 43, 23,
        2, 23, 2, 36, 39, 36, 10, 46, 25, 46, 25, 22, 26, 22, 34, 46, 25, 46, 25, 22, 26, 22, 34, 23, 2, 23, 2, 28, 33, 28, 43, 23,
        2, 23, 2, 36, 39, 36, 10, 24, 35, 24, 35, 1, 42, 1, 9, 24, 35, 24, 35, 1, 42, 1, 9, 29, 41, 29, 41, 30, 12, 30, 18, 29, 41,
        29, 41, 44, 21, 44, 6, 24, 35, 24, 35, 1, 42, 1, 9, 24, 35, 24, 35, 1, 42, 1, 9, 37, 8, 37, 8, 40, 17, 40, 5, 37, 8, 37, 8,
        7, 4, 7, 0 };
    /// <summary>
    /// Seconds left until Update's next save; reset to saveDelayTime after each save.
    /// </summary>
    public float saveIn = 300f;
    public float saveDelayTime = 300f;
    // Properties
    public Vector2 Size { get { return m_size; } set { m_size = value; } }

    /// <summary>
    /// True for the layer whose centre sits half its height below world y = 0, that is the layer
    /// whose top edge is at 0; its top row is treated as open to the surface. The float comparison
    /// is exact, so the layer must be placed at exactly that value.
    /// </summary>
    bool isRootBlock()
    {
        return transform.position.y == -(m_size.y * 0.5f);
    }

    /// <summary>
    /// Row-major index with no bounds check, so x outside 0..width-1 lands in a neighbouring row:
    /// with width 10, (-1, 3) gives 29, the last cell of row 2. Callers therefore test x or rely on
    /// the index being absent from a map.
    /// </summary>
    int GetIndex(int x, int y)
    {
        int size = (int)m_size.x;
        int idx = y * size + x;
        return idx;
    }

    /// <summary>
    /// Inverse of GetIndex: with width 10, index 37 gives y = 3 and x = 7.
    /// </summary>
    void GetCoord(int idx, out int x, out int y)
    {
        int xsize = (int)m_size.x;
        y = idx / xsize;
        x = idx - (y * xsize);
    }
    /// <summary>
    /// Places a tunnel prefab for grid cell loc (x column, y row from the top) and records it under
    /// the cell index. Example for a 10 x 10 layer, cell (3, 2): loc becomes (3, 8), minus topleft
    /// (5, 5) is (-2, 3), plus half gives local (-1.5, 2.5), the centre of that cell. Add throws if
    /// the index already has an object, so callers must remove the old entry first.
    /// </summary>
    Transform CreateTunnel(Vector3 loc, int flag)
    {
        Vector3 half = new Vector3(0.5f, -0.5f,0f);
        Vector3 topleft = new Vector3(m_size.x * 0.5f,m_size.y * 0.5f, 0f);

        int idx = GetIndex((int)loc.x,(int)loc.y);

        loc.y = m_size.y - (int)loc.y;

        Transform t = Instantiate(m_TunnelSet[TunnelTable[flag]]);
        t.parent = transform;

        t.localPosition = (loc - topleft + half);
        m_tunnelObjs.Add(idx,t);
        return t;
    }

    /// <summary>
    /// Builds one object per cell from m_diggins and m_tunnels, once per layer. It walks the
    /// tunnels in index order and fills each gap before a tunnel with blocks, then fills the rest
    /// after the last tunnel. Example, 2 x 2 layer with a tunnel at 1: block 0, tunnel 1, blocks 2
    /// and 3.
    /// </summary>
    void LoadContents()
    {
        if(m_loaded)
            return;
        m_loaded = true;

        int xsize = (int)m_size.x;
        int ysize = (int)m_size.y;

        Vector3 half = new Vector3(0.5f, -0.5f);
        Vector3 topleft = new Vector3(xsize * 0.5f,ysize * 0.5f, 0f);
        Vector3 off = new Vector3(0, 0);

        // Builds the block for cell n: its diggin prefab if one is recorded, otherwise EmptyBlock.
        // It is positioned with the same centring formula as CreateTunnel, but flips y here
        // itself.
        Func<int,bool> CreateBlock = (n) =>
        {
            // Make Diggins
            int x;
            int y;
            GetCoord(n, out x, out y);

            off.x = x;
            off.y = ysize - y;

            Transform t = null;

            string type = null;
            if (m_diggins.TryGetValue(n, out type))
            {
                UnityEngine.Object prefab = Resources.Load(type);
                if (prefab == null)
                {
                    Debug.Log("Error could not find prefab for diggin [" + type + "]");
                    // The cell is left as plain dirt.
                    m_diggins.Remove(n);
                    prefab = Resources.Load("EmptyBlock");
                }
                GameObject obj = (GameObject)Instantiate(prefab);
                t = obj.transform;
            }
            else
            {
                GameObject obj = Instantiate(Resources.Load("EmptyBlock")) as GameObject;
                t = obj.transform;
            }
            t.parent = transform;
            t.localPosition = (off - topleft  + half);
            m_blocks.Add(n, t.gameObject);
            return true;
        };

        int idx = 0;
        int size = xsize*ysize;

        foreach (KeyValuePair<int,int> kv in m_tunnels)
        {
            for(; idx < kv.Key; idx++)
                CreateBlock(idx);

            // Skip past the tunnel cell itself so the next tunnel's gap loop starts after it.
            idx = kv.Key+1;

            int x;
            int y;
            GetCoord(kv.Key,out x, out y);

            off.x = x;
            // CreateTunnel flips the row itself, so the raw y is passed here, unlike in
            // CreateBlock.
            off.y = y;
            CreateTunnel(off,kv.Value);
        }

        for(; idx < size; idx++)
            CreateBlock(idx);
        Validate();
    }
    void Assert(bool b,string msg)
    {
        if(!b) throw new UnityException(msg);
    }
    void Validate()
    {
    }

    /// <summary>
    /// Takes the cell's column and row directly, not the negated world y that the dig methods take.
    /// </summary>
    public bool IsTunnel(Vector2 loc)
    {
        int idx = GetIndex((int)loc.x,(int)loc.y);
        return m_tunnels.ContainsKey(idx);
    }

    /// <summary>
    /// Rebuilds the prefab for a tunnel after its mask changed. The old object is destroyed and its
    /// entry removed first because CreateTunnel adds the entry with Add. The index must be in
    /// m_tunnels, since its mask is read with the indexer.
    /// </summary>
    public void UpdateTunnelPrefab(int idx)
    {
        Transform obj;
        if(m_tunnelObjs.TryGetValue(idx,out obj))
        {
            Destroy(obj.gameObject);
            m_tunnelObjs.Remove(idx);
        }

        int x;
        int y;
        GetCoord(idx,out x,out y);
        m_tunnelObjs[idx] = CreateTunnel(new Vector3(x,y, 0f), m_tunnels[idx]);
    }

    /// <summary>
    /// Asks the parent PlayfieldController for the layer covering a local position; null if there
    /// is none or it has no BlockController.
    /// </summary>
    public BlockController GetBlock(Vector3 loc)
    {
        PlayfieldController pcc = this.gameObject.GetComponentInParent<PlayfieldController>();
        BlockController block = null;

        Transform t = pcc.GetBlock(loc);
        if(t != null) block = t.GetComponent<BlockController>();

        return block;
    }

    //Break through
    bool DestroyTilesAtIndex(int idx)
    {
        // Turns cell idx into a tunnel and returns false if it already is one. Its block and any
        // diggin record go, then the 3 x 3 neighbourhood is scanned: every neighbouring tunnel
        // gets the bit pointing back here and a rebuilt prefab, and this cell gets the bit toward
        // it. Rows above 0 or below the last row are read from the adjacent layers.
        if (m_tunnels.ContainsKey(idx))
            return false;

        int x,y;
        GetCoord(idx,out x,out y);

        GameObject obj = null;
        if(m_blocks.TryGetValue(idx,out obj))
        {
            Destroy(obj);
            m_blocks.Remove(idx);
            m_diggins.Remove(idx);
        }

        int flag = 0;
        int off = 0;

        Vector3 o = new Vector3(x,y, 0f);
        Vector3 t = transform.localPosition;

        Vector3 v = new Vector3(0f,m_size.y * 0.5f,0f);
        // Points one unit beyond this layer's top and bottom edges, measured from its centre, to
        // find the layers above and below.
        BlockController up = GetBlock(t + v + Vector3.up);
        BlockController dl = GetBlock(t - v + Vector3.down);
     
        for(int v_off = -1; v_off <= 1; v_off++)
        {
            int yy = y + v_off;

            BlockController b = this;

            // Above the top row: with no layer above, the cell is treated as open upward, so the
            // three top bits are set and off skips the row; otherwise the last row of the layer
            // above is scanned.
            if(yy < 0)
            {
                yy = (int)m_size.y - 1;
                if (up == null)
                {
                    flag |= (TileTopLeft | TileTopRight | TileTop);
                    off +=3;
                    continue;
                }
                else
                {
                    b = up;
                }
            }

            // Below the last row: scan row 0 of the layer below; if there is none, b is null and
            // the row adds nothing, though off still advances.
            if(yy >= m_size.y)
            {
                yy = 0;
                b = dl;
            }

            // off advances in the loop header, so the continue for an out-of-range column still
            // keeps off in step with TileTable. The centre (off 4) is this cell, which is not yet
            // in m_tunnels and adds no bit.
            for(int h_off = -1; h_off <= 1; h_off++,off++)
            {
                int xx = x + h_off;
                if(xx < 0 || xx >= m_size.x)
                    continue;

                // Is there a block
                if(b != null)
                {
                    int nidx = b.GetIndex(xx,yy);

                    int nflag = 0;
                    if(b.m_tunnels.TryGetValue(nidx,out nflag))
                    {
                        nflag |= FlipTileTable[off];
                        b.m_tunnels[nidx] = nflag;
                        b.UpdateTunnelPrefab(nidx);
                        flag |= TileTable[off];
                    }
                }
            }
        }
        // Added only after the scan so the cell does not find itself.
        m_tunnels.Add(idx,flag);
        CreateTunnel(o,flag);
        Validate();
        return true;
    }

    /// <summary>
    /// Takes a position whose y is negative going down; row = -(int)loc.y. Cells in the last row
    /// are refused, so the bottom of each layer can't be dug through.
    /// </summary>
    public bool DestroyTilesAtLocation(Vector3 loc)
    {
        int x = (int)loc.x;
        int y = - (int)loc.y;

        if(y >= m_size.y - 1) return false;

        int i = GetIndex(x,y);
        return DestroyTilesAtIndex(i);
    }
    
    /// <summary>
    /// Removes only the block object; the cell stays out of m_tunnels and any diggin record is
    /// kept, so no tunnel prefab appears there.
    /// </summary>
    public bool RemoveTileAtLocation(Vector3 loc)
    {
        int idx = GetIndex((int)loc.x,-(int)loc.y);
        GameObject obj = null;
        if(m_blocks.TryGetValue(idx,out obj))
        {
            Destroy(obj);
            m_blocks.Remove(idx);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Cells below the layer are refused, plain dirt is diggable, and a diggin answers from its
    /// data; a name DigginData does not know counts as not diggable.
    /// </summary>
    public bool CheckIsDiggable(Vector3 loc)
    {
        int x = (int)loc.x;
        int y = - (int)loc.y;

        if(y >= m_size.y) return false;

        int i = GetIndex(x,y);
        string digginName = null;
        if(!m_diggins.TryGetValue(i,out digginName)) return true;

        Diggin diggin = DigginData.GetDigginByName(digginName);
        if(diggin != null)
        {
            return diggin.m_bDiggable;
        }
        return false;
    }

    public void PreDigBlockAtLocation(Vector3 loc)
    {
        
        int x = (int)loc.x;
        int y = - (int)loc.y;

        int i = GetIndex(x,y);
        string digginName = null;
        if(!m_diggins.TryGetValue(i,out digginName))
        {                     
            return;
        }
        return;
    }

    /// <summary>
    /// Must be run with StartCoroutine; breaks the cell after the delay.
    /// </summary>
    IEnumerator DestoryTilesAtIndexWithDelay(int idx, float delay)
    {
        yield return new WaitForSeconds(delay);
        DestroyTilesAtIndex(idx);
    }

    /// <summary>
    /// Adds points and tracks the combo counter kept in the inventory under "bComboDig". A
    /// collected diggin scores 100 x depth x combo, then raises the combo; anything else scores 10
    /// and resets the combo to 1. Example: combo 3 at row 4 gives 1200 and combo 4. Row 0 counts as
    /// depth 1.
    /// </summary>
    public void UpdateScore(bool bIsDiggin, Vector2 location)
    {
        GameObject oInv = GameObject.FindGameObjectWithTag("Inventory");
        Inventory inv = oInv.GetComponent<Inventory>();

        double iComboDig = inv["bComboDig"];

        float depth = Mathf.Max(1.0f, location.y);


        int inc = 0;
        // Dirt, or a diggin refused by full cargo, ends a running combo.
        if (iComboDig > 1 && !bIsDiggin)
        {
            inc = 10;               //Destroy dirt reset combo
            inv.Add("digger_score", inc);    
            inv["bComboDig"] = 1;


            
        }
        else if (iComboDig >= 1 && bIsDiggin)
        {


            inc = (int)(100f * depth * iComboDig);
            inv.Add("digger_score", inc);



            // The high-combo records take the value used for this score, before the increment
            // below.
            double iNowDig = inv["bComboDig"];
            double iHiDigCombo = inv["high_dig_combo"];
            double iRoundHiDigCombo = inv["round_high_dig_combo"];

            if (iNowDig > iHiDigCombo)
                inv["high_dig_combo"] = iNowDig;
            if (iNowDig > iRoundHiDigCombo)
                inv["round_high_dig_combo"] = iNowDig;

            inv.Increment("bComboDig");
        }
        else
        {
            // Reached for dirt while the combo is 1 or lower, and for a diggin while the combo is
            // below 1.
            inc = 10;
            inv.Add("digger_score", inc);            //Reset combo to 1
            inv["bComboDig"] = 1;
        
        }
        double iNewScore = inv["digger_score"];

        double iHiScore = inv["high_score"];
        double iRoundHiScore = inv["round_high_score"];
        if (iNewScore > iRoundHiScore)
            inv["round_high_score"] = iNewScore;

        if (iNewScore > iHiScore)
            inv["high_score"] = iNewScore;

        GameObject oPlayer = GameObject.FindGameObjectWithTag("Player");
        FlairTextSpawner flair = oPlayer.GetComponentInChildren<FlairTextSpawner>();
        flair.SpawnTextFlair("+" + inc);


    }

    /// <summary>
    /// Counts the dig, then for dirt scores and breaks the cell. For a diggin the cell is broken
    /// before the cargo check, so it disappears whether or not the cargo accepts it; a refused
    /// diggin scores as dirt and plays the effect with the not-collected flag.
    /// </summary>
    public void DigBlockAtLocation(Vector3 loc)
    {
        GameObject oInv = GameObject.FindGameObjectWithTag("Inventory");
        Inventory inv = oInv.GetComponent<Inventory>();

        inv.Increment("total_blocks_dug");
        inv.Increment("round_blocks_dug");

        int x = (int)loc.x;
        int y = - (int)loc.y;

        int i = GetIndex(x,y);
        string digginName = null;
        if(!m_diggins.TryGetValue(i,out digginName))
        {
            inv.Increment("kd_Dirt");

            UpdateScore(false, new Vector2(x, y));
            DestroyTilesAtIndex(i);

            return;
        }
        inv["total_diggins_dug"] = inv["total_diggins_dug"] + 1;
        inv["round_diggins_dug"] = inv["round_diggins_dug"] + 1;

        // Making the entire block disappear
        DestroyTilesAtIndex(i);

        //Add Diggin to Cargo!
        Diggin diggin = DigginData.GetDigginByName(digginName);
        // digginName was read before DestroyTilesAtIndex dropped the cell's diggin record, so it
        // still resolves here.
        GameObject oPlayer = GameObject.FindGameObjectWithTag("Player");
        CargoComponent cc = oPlayer.GetComponent<CargoComponent>();
        PlayerController pc = oPlayer.GetComponent<PlayerController>();

        if (cc.AddCargo(diggin.m_ID))
        {
            // New Diggin collected!
            if (inv.Max(diggin.m_ID) <= 0)
            {
                // Get our version of fancy flair text.
                GameObject oDigginFlair = GameObject.FindGameObjectWithTag("NewDigginController");
                NewDigginFlairController digginFlair = oDigginFlair.GetComponent<NewDigginFlairController>();
                digginFlair.OnShowNewDiggin(diggin.m_ID);
            }
            
            // Counted after the first-time check above, so that check sees the count from before
            // this dig.
            inv.Increment(diggin.m_ID);
            SoundSource2D.PlaySound(diggin.m_SoundID);

            UpdateScore(true, new Vector2(x,y));

            //Pop the object to where the block was destroyed
            pc.PlayCollectDigginEffect(loc, digginName, false);


        }
        else
        {
            // Full cargo == not collected

            UpdateScore(false, new Vector2(x, y));

            pc.PlayCollectDigginEffect(loc, digginName, true);
        }
    }

    /// <summary>
    /// Shuffles all cell indices by swapping each slot with a random one, gives the first
    /// m_digginCount of them diggins and the next m_holeCount tunnels, so the two never share a
    /// cell. Counts are clamped to what is left: 100 cells, 30 diggins and 80 holes give 70 holes.
    /// A null diggin leaves its cell as dirt.
    /// </summary>
    void GenerateContent()
    {
        DigginData.LoadDataFile(m_DigginDataFile);

        int xsize = (int)m_size.x;
        int ysize = (int)m_size.y;

        int size = xsize * ysize;
        int [] idxs = new int[size];

        for(int i = 0; i < idxs.Length; i++)
        {
            idxs[i] = i;
        }

        for(int i = 0; i < idxs.Length; i++)
        {
            int idx = UnityEngine.Random.Range(0,idxs.Length);
            int tmp = idxs[i];
            idxs[i] = idxs[idx];
            idxs[idx] = tmp;
        }

        int sp=0; //Start Position
        int lp= Mathf.Min(size - sp,m_digginCount); //Loop Count

        //Diggins
        for(int r = 0; r < lp; r++)
        {
            int n = idxs[sp+r];
            Diggin diggin = DigginData.GetRandomDigginAtDepth(n,m_DigginSet);
            if(diggin != null)
                m_diggins.Add(n,diggin.m_ID);
        }

        // Advances by the requested count even if some diggins came back null, keeping holes out
        // of the diggin slice.
        sp += m_digginCount;
        lp = Mathf.Min(size - sp,m_holeCount);

        for(int r = 0; r < lp; r++)
        {
            int n = idxs[sp+r];
            m_tunnels.Add(n,0);
        }
        CalculateTunnelMasks();
    }

    /// <summary>
    /// Generation path used when bUseStdv is set: diggins placed by a per-type normal distribution
    /// over rows, then masks computed.
    /// </summary>
    void GenerateContentStdv()
    {
        DigginData.LoadDataFile(m_DigginDataFile);
        GenDiggins();
        CalculateTunnelMasks();
    }

    /// <summary>
    /// Fills a column-by-row grid of IDs, then flattens it into m_diggins and m_tunnels. Each
    /// diggin type for this set or "All" with a positive max is placed Random.Range(min, max) times
    /// (the int overload excludes max); later placements overwrite earlier ones in the same cell.
    /// Rows come from NormalRand(mean, stdv), rounded and retried up to height times until inside
    /// 1..height-1; a placement whose tries all fail is dropped. Columns start at 1.
    /// </summary>
    public void GenDiggins()
    {
        string[,] contents = new string[(int)m_size.x, (int)m_size.y];

        for (int n = 0; n < DigginData.GetDigginCount(); n++)
        {
            Diggin diggin = DigginData.GetDigginByIndex(n);
            if (!diggin.m_LevelName.Equals(this.m_DigginSet) && !diggin.m_LevelName.Equals("All"))
            {
                continue;
            }

            if (diggin.m_Max > 0)
            {
                int iMaxDug = UnityEngine.Random.Range((int)diggin.m_Min, (int)diggin.m_Max);
                int iTotalDug = 0;

                for (int i = 0; i < iMaxDug; i++)
                {
                    int xx = -1;
                    int yy = -1;

                    for (int z = 0; z < m_size.y; z++)
                    {
                        xx = (int)UnityEngine.Random.Range(1, m_size.x);
                        int y = Mathf.RoundToInt((float)DigginData.NormalRand(diggin.m_Mean, diggin.m_Stdv));

                        if (y < 1 || y >= m_size.y) continue;

                        yy = y;
                        break;
                    }

                    if (yy < 0 || yy >= m_size.y) continue;

                    contents[xx, yy] = diggin.m_ID;
                    iTotalDug++;
                }

                // Logs placed against max as a percentage, e.g. 3 of 4 gives 75%.
                Debug.Log(diggin.m_ID + " [" + iTotalDug + "/" + diggin.m_Max + "] - " + (((float)iTotalDug / diggin.m_Max) * 100) + "%");
            }

        }

        // Length is width x height, so these blocks are skipped when either is zero.
        if (contents.Length > 0)
        {
            // Holes go in free cells only, rows from 1; a busy or repeated cell is skipped, so
            // fewer holes may result.
            for (int i = 0; i < m_holeCount; i++)
            {
                int xx = (int)(UnityEngine.Random.Range(0, m_size.x));
                int yy = (int)UnityEngine.Random.Range(1, m_size.y);

                if (contents[xx, yy] != null)
                    continue;

                contents[xx, yy] = "kd_hole";
            }
        }

        if (contents.Length > 0)
        {
            // The whole last row becomes "kd_Blocking", overwriting any diggin or hole placed
            // there.
            for (int x = 0; x < m_size.x; x++)
            {
                contents[x, (int)m_size.y - 1] = "kd_Blocking";
            }
        }

        int iTotalBlocks = 0;
        int iTotalHoles = 0;


        // Flattens to index y * width + x; unset cells stay dirt, and holes become tunnels with an
        // empty mask for CalculateTunnelMasks to fill.
        for (int y = 0; y < m_size.y; y++)
        {
            for (int x = 0; x < m_size.x; x++)
            {
                string sDigginID = contents[x, y];

                if (sDigginID == "kd_hole")
                {
                    m_tunnels.Add(y * (int)m_size.x + x, 0);
                    iTotalHoles++;
                }
                else if (sDigginID != null)
                {
                    m_diggins.Add(y * (int)m_size.x + x, sDigginID);
                    iTotalBlocks++;
                }
            }
        }


    }

    /// <summary>
    /// Recomputes every tunnel mask from the tunnels inside this layer, then opens the top row of
    /// the top layer, then joins this layer's row 0 with the bottom row of the layer above, setting
    /// matching bits in both. Masks are only ORed, so links found by both passes are harmless.
    /// </summary>
    void CalculateTunnelMasks()
    {
        // Keys are copied so the loop can overwrite values without enumerating the dictionary it
        // is changing.
        int [] keys = new int[m_tunnels.Count];
        m_tunnels.Keys.CopyTo(keys,0);
        //this calculates the mask based off of the other layers tiles.  
        foreach(int key in keys)
        {
            int fill = 0;
            int off = 0;

            int x,y;
            GetCoord(key,out x,out y);

            for(int v_off = -1; v_off <= 1; v_off++)
            {
                int yy = y + v_off;

                // off += 3 skips a row outside the layer so the next row still lines up with
                // TileTable.
                if(yy < 0 || yy >= m_size.y)
                {
                    off += 3;
                    continue;
                }

                for(int h_off = -1; h_off <= 1; h_off++,off++)
                {
                    int xx = x + h_off;
                    if(xx < 0 || xx >= m_size.x)
                        continue;

                    int k = GetIndex(xx,yy);

                    if(m_tunnels.ContainsKey(k))
                    {
                        fill |= TileTable[off];
                    }
                }
            }

            m_tunnels[key] = fill;
        }

        PlayfieldController pcc = this.gameObject.GetComponentInParent<PlayfieldController>();
        // Keys are ascending, so top-row tunnels come first and the loop stops at the first one in
        // a lower row.
        if(isRootBlock())
        {
            foreach(int key in keys)
            {
                int x;
                int y;
                GetCoord(key,out x,out y);
                if(y > 0)
                    break;

                m_tunnels[key] = m_tunnels[key] | TileTopLeft | TileTopRight | TileTop;
            }
        }

        Vector3 loc = transform.localPosition;

        {
            Vector3 b = new Vector3(0f,m_size.y * 0.5f,0f);
            Transform n = pcc.GetBlock(loc + b + Vector3.up);

            // Go over the layer above me and render the transition
            if(n != null)
            {
                BlockController above = n.GetComponent<BlockController>();

                foreach(int key in keys)
                {
                    // Only keys below the width are in row 0, where the key equals the column;
                    // sorted order lets the loop stop at the first key beyond it. y is the bottom
                    // row of the layer above, indexed with this layer's height.
                    int x = key;
                    int y = (int)m_size.y - 1;
                    if(x >= m_size.x)
                        break;

                    int nidx = above.GetIndex(x, y);

                    int nflag = 0;
                    if(above.m_tunnels.TryGetValue(nidx,out nflag))
                    {
                        int flag = m_tunnels[key];

                        // A tunnel directly above gets TileBottom, and this cell's side bits turn
                        // into its diagonals, since a tunnel left of this cell is below-left of
                        // it: TileLeft 64 >> 1 = 32 TileBottomLeft, TileRight 4 << 1 = 8
                        // TileBottomRight.
                        above.m_tunnels[ nidx ] =  nflag | ((flag & TileLeft) >> 1) | ((flag & TileRight) << 1) | TileBottom;
                        above.UpdateTunnelPrefab(nidx);

                        // Mirror for this cell: the upper tunnel's TileLeft 64 << 1 = 128
                        // TileTopLeft, TileRight 4 >> 1 = 2 TileTopRight, plus TileTop. nflag is
                        // the upper value read before it was changed.
                        m_tunnels[key] = flag | ((nflag & TileLeft) << 1) | ((nflag & TileRight) >> 1) | TileTop;
                    }
                    else
                    {
                        // No tunnel straight above, so check the diagonals. x > 0 is needed
                        // because column -1 would index the last cell of the row before; column
                        // width indexes past the grid, which has no key, so the right side needs
                        // no test.
                        nidx = above.GetIndex(x - 1, y);
                        if (x > 0 && above.m_tunnels.TryGetValue(nidx, out nflag))
                        {
                            above.m_tunnels[ nidx ] = nflag | TileBottomRight;
                            if (above.m_loaded) above.UpdateTunnelPrefab(nidx);
                            m_tunnels[key] = m_tunnels[key] | TileTopLeft;
                        }

                        nidx = above.GetIndex(x + 1, y);
                        if (above.m_tunnels.TryGetValue(nidx, out nflag))
                        {

                            above.m_tunnels[ nidx ] = nflag | TileBottomLeft;
                            if (above.m_loaded) above.UpdateTunnelPrefab(nidx);
                            m_tunnels[key] = m_tunnels[key] | TileTopRight;
                        }
                    }
                }

                // Second pass from the upper layer's side: its keys from the end are its bottom
                // row, stopping at the first higher row, and each is linked to diagonal tunnels in
                // this layer's row 0, which covers upper tunnels with no tunnel straight below.
                int [] aboveKeys = new int[above.m_tunnels.Count];
                above.m_tunnels.Keys.CopyTo(aboveKeys,0);
                for(int i = aboveKeys.Length - 1; i >= 0; i--)
                {
                    int key = aboveKeys[i];
                    int x,y;
                    above.GetCoord(key, out x, out y);
                    if(y < m_size.y - 1)
                        break;

                    int nflag = 0;
                    // Column -1 gives index -1, never a key, so no guard is needed on the left; on
                    // the right, column width would be the first cell of row 1, hence the x + 1 <
                    // width test.
                    int nidx = GetIndex(x - 1 , 0);
                    if(m_tunnels.TryGetValue(nidx,out nflag))
                    {
                        above.m_tunnels[ key ] = above.m_tunnels[ key ]| TileBottomLeft;
                        if(above.m_loaded) above.UpdateTunnelPrefab(key);
                        m_tunnels[nidx] = nflag | TileTopRight;
                    }
                    nidx = GetIndex(x + 1, 0);
                    if(x + 1 < m_size.x && m_tunnels.TryGetValue(nidx,out nflag))
                    {
                        above.m_tunnels[ key ] = above.m_tunnels[ key ]| TileBottomRight;
                        if(above.m_loaded) above.UpdateTunnelPrefab(key);
                        m_tunnels[nidx] = nflag | TileTopLeft;
                    }
                }
            }
        }
    }
    void OnDrawGizmosSelected()
    {
    }

    /// <summary>
    /// Editor aid: for each tunnel draws a short segment toward each direction in its mask, and a
    /// small box when the mask picks the same prefab as an isolated tunnel. Runs only after
    /// LoadContents, since each tunnel must have an object in m_tunnelObjs.
    /// </summary>
    void OnDrawGizmos()
    {
        if(!m_loaded || !showDebugGizmos)
            return;


        Vector2 r = new Vector2(.05f,0f);
        Vector2 d = new Vector2( 0,.05f);
        Vector3 offset = new Vector3();

        foreach(KeyValuePair<int,int> kvp in m_tunnels)
        {
            Transform t = m_tunnelObjs[kvp.Key];
            Vector3 p = t.position;
            p.z = -1f * .5f;

            if((kvp.Value & TileTop)  > 0)
            {
                offset = Vector3.up;
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(Vector2.Lerp(p, p + offset, .4f), Vector2.Lerp(p, p + offset, .6f));
            }

            if((kvp.Value & TileTopRight)  > 0)
            {
                offset = Vector3.up + Vector3.right;
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(Vector2.Lerp(p, p + offset, .4f), Vector2.Lerp(p, p + offset, .6f));
            }

            if((kvp.Value & TileTopLeft)  > 0)
            {
                offset = Vector3.up + Vector3.left;
                Gizmos.color = Color.cyan;
                Gizmos.DrawLine(Vector2.Lerp(p, p + offset, .4f), Vector2.Lerp(p, p + offset, .6f));
            }

            if((kvp.Value & TileLeft)  > 0)
            {
                offset = Vector3.left;
                Gizmos.color = Color.yellow;
                // Left links are shifted up by d and bottom links right by r, so they sit apart
                // from the matching right and top links drawn from the neighbouring tunnel.
                Gizmos.DrawLine(Vector2.Lerp(p, p + offset, .4f) + d, Vector2.Lerp(p, p + offset, .6f) + d);
            }


            if((kvp.Value & TileRight)  > 0)
            {
                offset = Vector3.right;
                Gizmos.color = Color.blue;
                Gizmos.DrawLine(Vector2.Lerp(p, p + offset, .4f), Vector2.Lerp(p, p + offset, .6f));
            }

            if((kvp.Value & TileBottomLeft)  > 0)
            {
                Gizmos.color = Color.magenta;
                offset = Vector3.down + Vector3.left;
                Gizmos.DrawLine(Vector2.Lerp(p, p + offset, .4f) + r, Vector2.Lerp(p, p + offset, .6f) + r);
            }

            if((kvp.Value & TileBottomRight)  > 0)
            {
                Gizmos.color = Color.magenta;
                offset = Vector3.down + Vector3.right;
                Gizmos.DrawLine(Vector2.Lerp(p, p + offset, .4f) + r, Vector2.Lerp(p, p + offset, .6f) + r);
            }

            if((kvp.Value & TileBottom)  > 0)
            {
                Gizmos.color = Color.magenta;
                offset = Vector3.down;
                Gizmos.DrawLine(Vector2.Lerp(p, p + offset, .4f) + r, Vector2.Lerp(p, p + offset, .6f) + r);
            }

            if(TunnelTable[kvp.Value] == TunnelTable[TileCenter])
            {
                Gizmos.color = Color.magenta;
                Gizmos.DrawWireCube(p,new Vector3(.25f,.25f,0));
            }
        }

    }
    /// <summary>
    /// Saves on quit, on focus loss and on Update's countdown; each goes through Serialize, which
    /// writes nothing once the game is over.
    /// </summary>
    void OnApplicationQuit()
    {
          Serialize();
    }

    public bool SaveProgress()
    {
        return Serialize();
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if(!focusStatus)
        {
            SaveProgress();
        }
    }

    /// <summary>
    /// Counts saveIn down by frame time; at zero it saves and restarts from saveDelayTime, so the
    /// first save comes after the initial saveIn.
    /// </summary>
    void Update()
    {
        saveIn -= Time.deltaTime;
        if(saveIn <= 0f)
        {

            Serialize();

            
            saveIn = saveDelayTime;
            Debug.Log("AutoSave: Level Saved");
        }
    }




    /// <summary>
    /// Writes this layer's diggins, tunnels, diggin set, game clock, scene name and the player's
    /// position as indented JSON. Returns false without writing when the GameController reports
    /// game over, leaving the previous file in place.
    /// </summary>
    bool Serialize()
    {
        GameObject gco = GameObject.FindGameObjectWithTag("GameController");
        GameController gc = gco.GetComponent<GameController>();
        if(gc.GetGameOver())
            return false;

        // The top layer saves to save.json and any other layer to a file named after it.
        string persistentDataPath = Application.persistentDataPath + (isRootBlock() ? "/save.json" : "/save_" + name + ".json");

        // CreateText overwrites any earlier save. One file holds this layer's state for whatever
        // level is loaded.
        StreamWriter sw = File.CreateText(persistentDataPath);

        if(sw != null)
        {
            Debug.Log("LevelSave Name " + Application.loadedLevelName);
            saveData sd = new saveData();
            sd.m_LevelName = Application.loadedLevelName;
            sd.m_diggins = m_diggins;
            sd.m_tunnels = m_tunnels;
            sd.m_DigginSet = this.m_DigginSet;
            sd.m_time = ClockController.GetRawGameTime();

            GameObject player = GameObject.FindGameObjectWithTag("Player");
            sd.m_DiggerLocation = player.transform.position;

            string text = Newtonsoft.Json.JsonConvert.SerializeObject(sd,Newtonsoft.Json.Formatting.Indented);

            sw.Write(text);
            sw.Close();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads this layer's save from the same path Serialize uses and replaces the diggin and tunnel
    /// maps, set, player location and game clock. Returns false when there is no usable file,
    /// leaving the fields as they were. The level name is taken from the loaded scene, not from the
    /// file.
    /// </summary>
    bool Deserialize()
    {
        string persistentDataPath = Application.persistentDataPath + (isRootBlock() ? "/save.json" : "/save_" + name + ".json");

        if(!File.Exists(persistentDataPath))
        {
            return false;
        }

        StreamReader sr = File.OpenText(persistentDataPath);

        string text = string.Empty;
        text = sr.ReadToEnd();
        sr.Close();

        // An empty or cut-off file (a save interrupted after CreateText) counts as no save.
        saveData sd = null;
        try { sd = Newtonsoft.Json.JsonConvert.DeserializeObject<saveData>(text); } catch (Newtonsoft.Json.JsonException) { }
        if (sd == null)
            return false;

        m_diggins = sd.m_diggins;
        m_tunnels = sd.m_tunnels;
        m_LevelName = Application.loadedLevelName;
        m_DiggerLocation = sd.m_DiggerLocation;
        m_DigginSet = sd.m_DigginSet;
        ClockController.SetRawGameTime(sd.m_time);
        return true;
    }
    /// <summary>
    /// Records the scene name before Start runs.
    /// </summary>
    void Awake()
    {
        m_LevelName = Application.loadedLevelName;
    }
    /// <summary>
    /// Order matters: size must be known before generation, the maps must be filled and masked
    /// before LoadContents builds objects, and the player is spawned only after the cells exist. A
    /// new level spawns at the default point and resets player data; a restored one spawns at the
    /// saved location and reloads cargo.
    /// </summary>
    void Start()
    {
        if (m_size.x == 0 || m_size.y == 0)
        {
            PlayfieldController pc = this.gameObject.GetComponentInParent<PlayfieldController>();
            m_size = pc.m_size;
        }

        if (m_bForceNewLevel)
        {
            if (bUseStdv)
                GenerateContentStdv();
            else
                GenerateContent();
        }
        else
        {
            if (Deserialize())
            {
                Debug.Log("Loaded Level Data");
            }
            else
            {
                if (bUseStdv)
                    GenerateContentStdv();
                else
                    GenerateContent();
                // Marking the level as new makes the code below spawn the player fresh and reset
                // the inventory, as no saved location exists.
                m_bForceNewLevel = true;
            }
        }

        LoadContents();

        GameObject oPlayerSpawner = GameObject.FindGameObjectWithTag("PlayerSpawner");
        PlayerSpawnerScript oPlayerSpawnerScript = oPlayerSpawner.GetComponent<PlayerSpawnerScript>();

        if (m_bForceNewLevel)
        {
            oPlayerSpawnerScript.Spawn();

            GameObject oInv = GameObject.FindGameObjectWithTag("Inventory");
            Inventory inv = oInv.GetComponent<Inventory>();

            inv.ResetPlayerData();
        }
        else
        {
            oPlayerSpawnerScript.Spawn(m_DiggerLocation);

            GameObject player = GameObject.FindGameObjectWithTag("Player");
            CargoComponent cargo = player.GetComponent<CargoComponent>();
            cargo.Deserialize();
        }

        // Saving straight away, when it succeeds, replaces any older save with the state just
        // built or loaded.
        if (Serialize())
        {

        }
        else
        {
            // Couldn't save yet 
            Debug.LogError("Error Saving!");
        }


        BoxCollider2D bc = this.gameObject.GetComponent<BoxCollider2D>();
        if (bc != null)
        {
            Destroy(bc);
        }



    }
}
