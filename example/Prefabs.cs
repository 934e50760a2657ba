// The example host's prefabs (blank art): the blocks and finds the level loads by name (EmptyBlock, each diggin id,
// Dynamite, DiggerExplode), the 47 tunnel pieces, the digger with its components, children and animator
// controller, and the pooled and spawned effects.
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;

public static class Prefabs
{
    public static GameObject Digger, TextFlair, WarningText, Coin, SoldText;
    public static Transform[] TunnelSet;
    public static List<string> DigginIds = new List<string>();
    public static List<GameObject> DigginIcons = new List<GameObject>();

    /// <summary>
    /// Builds and registers every prefab (needs the layer table).
    /// </summary>
    public static void Register()
    {
        DigginIds.Clear();
        DigginIcons.Clear();
        List<Dictionary<string, object>> rows = CSVReader.Read("diggins");
        if (rows != null)
        {
            foreach (Dictionary<string, object> row in rows)
                DigginIds.Add(row["ID"].ToString());
        }

        Block("EmptyBlock");
        foreach (string id in DigginIds)
        {
            Block(id);
            DigginIcons.Add(Make.Prefab(id, go => Make.Renderer(go, id), false));
        }

        TunnelSet = new Transform[47];
        for (int i = 0; i < TunnelSet.Length; i++)
        {
            string name = "Tunnel_" + i;
            TunnelSet[i] = Make.Prefab(name, go => Make.Renderer(go, name), false).transform;
        }

        Make.Prefab("DiggerExplode", go => {
            Make.Renderer(go, "explode");
            go.AddComponent<ParticleSystem>();
        });
        GameObject blast = Make.Prefab("Explosion", go => {
            GameObject anim = Make.Obj("Blast", go.transform);
            Make.Renderer(anim, "blast");
            anim.AddComponent<Animator>().runtimeAnimatorController = OneShotController();
        }, false);
        Make.Prefab("Dynamite", go => {
            Make.Renderer(go, "dynamite");
            DynamiteController dc = go.AddComponent<DynamiteController>();
            dc.m_FuseTime = 3f;
            dc.m_DestroyDelay = 0.25f;
            dc.m_Explosion = blast;
            go.AddComponent<DynamiteDamageComponent>();
            go.AddComponent<CameraShake>();
        });

        TextFlair = Make.Prefab("TextFlairFlair", go => {
            go.AddComponent<TextMeshPro>();
            go.AddComponent<FlairTextEffect>();
        }, false);
        WarningText = Make.Prefab("WarningText", go => {
            go.AddComponent<TextMeshPro>().color = Color.red;
            go.AddComponent<FlairTextEffect>();
        }, false);
        Coin = Make.Prefab("CoinDropAction", go => {
            Make.Renderer(go, "coin");
            go.AddComponent<ParticleScaler>();
            go.AddComponent<CoinDropAction>();
        }, false);
        SoldText = Make.Prefab("SoldDigginText", go => {
            go.AddComponent<TextMeshPro>();
            // Placed every frame by itself (not as a camera listener, which would outlive it once destroyed).
            ContainInsideCamera cic = go.AddComponent<ContainInsideCamera>();
            cic.m_Position = new Vector3(0.5f, 0.3f, 10f);
            cic.m_UseCameraUpdate = false;
            go.AddComponent<DigginSoldText>();
            Make.Renderer(Make.Obj("Icon", go.transform, 0f, 0.5f));
        }, false);

        Digger = Make.Prefab("Digger", BuildDigger, false);
    }

    /// <summary>
    /// A 1x1 solid block on the Terrain layer.
    /// </summary>
    static void Block(string name)
    {
        Make.Prefab(name, go => {
            go.layer = LayerMask.NameToLayer("Terrain");
            Make.Renderer(go, name);
            go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
        });
    }

    /// <summary>
    /// The digger: a 0.6 x 0.6 body whose pivot sits 0.3 above its bottom, so the 0.35 rays reach the block it
    /// stands on or presses against, and a dig (which ends 0.3 above a cell's floor, 0.2 off a block's centre)
    /// leaves it resting where it stopped.
    /// </summary>
    static void BuildDigger(GameObject go)
    {
        go.tag = "Player";
        go.layer = LayerMask.NameToLayer("Player");
        Make.Renderer(go, "digger");
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        rb.mass = 1f;
        rb.gravityScale = 0.6f;
        rb.drag = 1.5f;
        rb.freezeRotation = true;
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        go.AddComponent<Animator>().runtimeAnimatorController = DiggerController();
        go.AddComponent<SellFlairMgr>();
        go.AddComponent<CoinSpawner>().m_PreFab = Coin;

        PlayerController pc = go.AddComponent<PlayerController>();
        // The probes reach the physics' contact offset past the collider: they see ground once a contact is resolved.
        pc.rayLength = 0.31f;
        SetField(pc, "whatIsGround", (LayerMask)(LayerMask.GetMask("Terrain", "OneWayTerrain")));

        go.AddComponent<HealthComponent>().FireEffect = Make.Particles("FireEffect", go.transform);
        go.AddComponent<TempComponent>().SmokeEffect = Make.Particles("SmokeEffect", go.transform);
        go.AddComponent<FuelComponent>();
        go.AddComponent<CargoComponent>();

        Make.Obj("FlairTextSpawner", go.transform, 0f, 0.6f).AddComponent<FlairTextSpawner>().m_EffectPrefab = TextFlair;

        GameObject receive = Make.Obj("ReceiveDigginEffectMgr", go.transform);
        receive.AddComponent<GameObjectContainer>().m_GameObjects = new List<GameObject>(DigginIcons);
        receive.AddComponent<ReceiveDigginEffectMgr>();

        GameObject dig = Make.Obj("DigEffect", go.transform);
        dig.AddComponent<DigEffectController>().m_Locations = new Vector3[] { new Vector3(0f, -0.35f, -0.1f), new Vector3(-0.35f, 0f, -0.1f), new Vector3(0.35f, 0f, -0.1f) };
        Make.Particles("DigDust", dig.transform);

        GameObject exhaust = Make.Obj("Exhaust", go.transform);
        exhaust.AddComponent<DiggerExhaustController>().m_ExhaustLocations = new Vector3[] {
            new Vector3(-0.3f, 0.2f, 0f), new Vector3(0.3f, 0.2f, 0f),     // ground: facing right, facing left
            new Vector3(-0.3f, 0.3f, 0f), new Vector3(0.3f, 0.3f, 0f),     // falling and digging down
            new Vector3(-0.3f, -0.2f, 0f), new Vector3(0.3f, -0.2f, 0f) }; // flying
        Make.Particles("Smoke", exhaust.transform);

        GameObject thrust = Make.Obj("Thrust", go.transform);
        Make.Source(thrust, Make.Clip("Thrust", 2f), true);
        Make.Particles("Flame", thrust.transform);
        thrust.AddComponent<DiggerThrustController>().m_ThrustLight = Make.Obj("ThrustLight", thrust.transform);

        GameObject sound = Make.Obj("DiggerSound", go.transform);
        DiggerSoundController dsc = sound.AddComponent<DiggerSoundController>();
        dsc.m_EngineAudioSource = Make.Source(sound, null, true);
        dsc.m_DriveClip = Make.Clip("DiggerDrive", 2f);
        dsc.m_DrillClip = Make.Clip("DiggerDrill", 2f);

        GameObject fog = Make.Obj("RadarFog", go.transform);
        Make.Renderer(fog, "fog");
        fog.AddComponent<RadarComponent>();

    }

    /// <summary>
    /// The digger's animator controller: the state follows the parameters PlayerController sets. A turn plays
    /// its clip to the end (DriveTurnNode flips the digger as it leaves).
    /// </summary>
    public static RuntimeAnimatorController DiggerController()
    {
        RuntimeAnimatorController c = new RuntimeAnimatorController();
        c.name = "DiggerController";
        c.DefaultState = "Idle";
        c.ClipLengths = new Dictionary<string, float> {
            { "Idle", 1f }, { "Drive", 1f }, { "Turn_L2R", 0.25f }, { "Turn_R2L", 0.25f }, { "Fly", 1f }, { "Fall", 1f },
            { "DigLeft", 1f }, { "DigDown", 1f }, { "Dead", 1f }, { "Win", 1f } };
        c.Behaviours = new Dictionary<string, List<StateMachineBehaviour>> {
            { "Drive", new List<StateMachineBehaviour> { ScriptableObject.CreateInstance<DriveNode>() } },
            { "Turn_L2R", new List<StateMachineBehaviour> { ScriptableObject.CreateInstance<DriveTurnNode>() } },
            { "Turn_R2L", new List<StateMachineBehaviour> { ScriptableObject.CreateInstance<DriveTurnNode>() } } };
        c.Next = DiggerState;
        return c;
    }

    static string DiggerState(Animator a, string current)
    {
        if (a.GetBool("Dead"))
            return "Dead";
        if (a.GetBool("Win"))
            return "Win";
        if (a.GetBool("Digging"))
            return a.GetBool("DiggingDown") ? "DigDown" : "DigLeft";
        // A turn plays to its end; it flips the digger as it leaves, so the next state is never a turn again.
        bool turning = current == "Turn_L2R" || current == "Turn_R2L";
        if (turning && a.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            return current;
        float inputX = a.GetFloat("InputX");
        float inputY = a.GetFloat("InputY");
        if (!a.GetBool("OnGround") || inputY > 0.1f)
            return (inputY > 0.1f || a.GetFloat("ySpeed") > 0.1f) ? "Fly" : "Fall";
        bool faceLeft = a.GetBool("bFaceLeft");
        if (inputX > 0.1f && faceLeft && !turning)
            return "Turn_L2R";
        if (inputX < -0.1f && !faceLeft && !turning)
            return "Turn_R2L";
        if (Mathf.Abs(inputX) > 0.1f || a.GetFloat("Speed") > 0.1f)
            return "Drive";
        return "Idle";
    }

    /// <summary>
    /// A one-shot effect's controller: "Play" for its clip (at the speed DigMaskSpeedNodeController holds),
    /// then "Done"; leaving "Play" removes the effect's object.
    /// </summary>
    static RuntimeAnimatorController OneShotController()
    {
        RuntimeAnimatorController c = new RuntimeAnimatorController();
        c.name = "OneShot";
        c.DefaultState = "Play";
        c.ClipLengths = new Dictionary<string, float> { { "Play", 0.5f }, { "Done", 1f } };
        c.Behaviours = new Dictionary<string, List<StateMachineBehaviour>> {
            { "Play", new List<StateMachineBehaviour> { ScriptableObject.CreateInstance<DigMaskSpeedNodeController>() } } };
        c.Next = (a, current) => current == "Play" && a.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f ? "Play" : "Done";
        return c;
    }

    /// <summary>
    /// Sets a private serialized field (what the inspector would).
    /// </summary>
    public static void SetField(object target, string field, object value)
    {
        FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        f.SetValue(target, value);
    }
}
