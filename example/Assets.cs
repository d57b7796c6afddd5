/*
 * Builds the shared assets once and keeps them in static fields: materials, named audio clips,
 * template GameObjects, the team colour object and the character list. Scene builders and `Units`
 * read these fields afterwards, so `Make` must finish before any scene is built. Inside `Make` the
 * order matters. Materials come first because `Shape`, `Splat` and the ray's line renderer copy
 * `Body` at call time. `Units.Make` runs last because it uses the templates and fills `Meta`
 * through `AddCharacter`.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Assets
{
    public static Material Body, TeamA, TeamB, CellA1, CellA2, CellB1, CellB2;
    public static GameObject Cell, RetreatPoint, Grave, UnitButton, Bullet, Ray, Spark, Hit, Explosion, Ragdoll, Wreck;
    public static GameObject[] Blood;
    public static AudioClip[] Melee;
    public static AudioClip Calm, Fight;
    public static GameMeta Meta;
    public static WritingScriptableObject Colors;

    public static void Make()
    {
        // `Host.MakingAssets` stays true for the whole build and is cleared only after
        // `Units.Make` returns.
        Host.MakingAssets = true;
        // `Body` must exist before any `Shape` or `Splat` call, which read the field when called;
        // if it were created later, those renderers would keep a null material.
        Body = Mat("Body", Color.gray);
        TeamA = Mat("TeamA", Color.blue);
        TeamB = Mat("TeamB", Color.red);
        // Each team gets two cell shades. `ScenesGamePlay` passes them to the manager as
        // `TeamAM1`/`TeamAM2` and `TeamBM1`/`TeamBM2`.
        CellA1 = Mat("CellA1", new Color(0.2f, 0.4f, 1f));
        CellA2 = Mat("CellA2", new Color(0.6f, 0.8f, 1f));
        CellB1 = Mat("CellB1", new Color(1f, 0.3f, 0.2f));
        CellB2 = Mat("CellB2", new Color(1f, 0.7f, 0.6f));
        Melee = new[] { Clip("Clash1"), Clip("Clash2") };
        Calm = Clip("CalmMusic");
        Fight = Clip("FightMusic");

        // The cell template's collider is 3 x 3 in plan, which equals the `CellOffset` and
        // `CellOffsetZ` of 3 that the gameplay scene gives the grids.
        Cell = new GameObject("Cell");
        Cell.AddComponent<CellInfo>();
        Shape<MeshRenderer>(Cell);
        Cell.AddComponent<BoxCollider>().size = new Vector3(3f, 0.2f, 3f);
        RetreatPoint = new GameObject("RetreatPoint");
        RetreatPoint.AddComponent<DestroyObject>();
        Grave = Shape<MeshRenderer>(new GameObject("Grave")).gameObject;
        // Every component is passed to the constructor. `ScenesCommon.Panel` hands this object to
        // each `InstantiateButtons` as its `Prefab`.
        UnitButton = new GameObject("UnitButton", typeof(RectTransform), typeof(Image), typeof(Button), typeof(ShowImageOnButtons));

        Bullet = Shape<MeshRenderer>(new GameObject("Bullet")).gameObject;
        Bullet.AddComponent<NPCProjectileBullet>();
        // `Units` gives the ray template to the Kamikaze as its `BulletPrefab`, replacing the
        // default `Bullet`.
        Ray = new GameObject("Ray");
        Ray.AddComponent<LineRenderer>().sharedMaterial = Body;
        Ray.AddComponent<rayshoot>();
        Ray.AddComponent<NPCProjectileBullet>().Speed = 0f;
        Spark = Shape<MeshRenderer>(new GameObject("Spark")).gameObject;
        Hit = Shape<MeshRenderer>(new GameObject("Hit")).gameObject;
        Explosion = Shape<MeshRenderer>(new GameObject("Explosion")).gameObject;
        Explosion.AddComponent<DespawnItself>();
        Blood = new[] { Splat("Blood1"), Splat("Blood2") };

        // Every unit gets this ragdoll as `RagDoll`. `DestroyRagdoll` is given the `ConstantForce`
        // on the same root, and the capsule collider sits on the skinned "Body" child.
        Ragdoll = new GameObject("Ragdoll");
        Ragdoll.AddComponent<BoxCollider>();
        DestroyRagdoll limp = Ragdoll.AddComponent<DestroyRagdoll>();
        limp.force = Ragdoll.AddComponent<ConstantForce>();
        Shape<SkinnedMeshRenderer>(Ui.Node("Body", Ragdoll.transform, Vector3.zero)).gameObject.AddComponent<CapsuleCollider>();
        Wreck = Shape<MeshRenderer>(new GameObject("Wreck")).gameObject;

        // `Color` is a value type, so these fields hold copies of the material colours taken at
        // this moment. `ScenesMenu.Fighter` uses them for `AttributesSetter.color`.
        Colors = ScriptableObject.CreateInstance<WritingScriptableObject>();
        Colors.TeamA = TeamA.color;
        Colors.TeamB = TeamB.color;
        // `MetaData` starts empty just before `Units.Make`. Entries then sit in registration
        // order, and other code indexes them by position as character IDs.
        Meta = ScriptableObject.CreateInstance<GameMeta>();
        Meta.MetaData = new List<GameMetaData>();
        Units.Make();
        Host.MakingAssets = false;
    }

    /// <summary>
    /// Each call appends one entry, so the call order sets the index. The icon is a new `Sprite`
    /// named after the prefab plus "Icon", and both team materials are attached.
    /// </summary>
    public static void AddCharacter(GameObject prefab, CharacterTypes type)
    {
        Sprite icon = new Sprite();
        icon.name = prefab.name + "Icon";
        Meta.MetaData.Add(new GameMetaData { Prefab = prefab, Icon = icon, CharacterType = type, TeamA = TeamA, TeamB = TeamB });
    }

    /// <summary>
    /// Gives a new clip a name and nothing else; each call returns a separate object, even for a
    /// repeated name.
    /// </summary>
    public static AudioClip Clip(string name)
    {
        AudioClip clip = new AudioClip();
        clip.name = name;
        return clip;
    }

    /// <summary>
    /// Adds a renderer of type `T`, assigns the current `Body` material and returns the renderer.
    /// Callers either keep it, as `Unit` does for `Rend`, or take its `gameObject`.
    /// </summary>
    public static T Shape<T>(GameObject go) where T : Renderer
    {
        T shape = go.AddComponent<T>();
        shape.sharedMaterial = Body;
        return shape;
    }

    static Material Mat(string name, Color color)
    {
        Material mat = new Material();
        mat.name = name;
        mat.color = color;
        return mat;
    }

    /// <summary>
    /// Builds a despawning root whose "Sprite" child renders a new sprite with `Body`. The two
    /// splats become `Blood`, which both scenes pass to `NPCManager.BloodSplat`.
    /// </summary>
    static GameObject Splat(string name)
    {
        GameObject splat = new GameObject(name);
        splat.AddComponent<Despawn>();
        SpriteRenderer sprite = Ui.Add<SpriteRenderer>("Sprite", splat.transform);
        sprite.sprite = new Sprite();
        sprite.sharedMaterial = Body;
        return splat;
    }
}
