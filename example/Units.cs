/*
 * Builds the unit templates and registers them through `Assets.AddCharacter`. `Unit` assembles the
 * common rig: components, stats, collider, a model with a body and three level markers, death and
 * effect settings, and a weapon setup that depends on the weapon kind. Each unit then gets its own
 * overrides. The order of registration fixes the `Meta` indices: 0 Swordsman, 1 Archer, 2 Knight,
 * 3 Tank, 4 Carrier, 5 Kamikaze, 6 Dragon, 7 Giant. `Make` runs inside `Assets.Make`, after the
 * shared templates exist.
 */
using UnityEngine;
using UnityEngine.AI;

public static class Units
{
    public static void Make()
    {
        // After the death type, the arguments to `Unit` are collider size, then health, damage,
        // move speed, attack range and attack delay.
        NPCBehaviour sword = Unit("Swordsman", NPCTypes.Normal, NPCWeapons.MELEE, DeadType.ByAnimation, new Vector3(2f, 3f, 2f), 100f, 20f, 5f, 0f, 6f);
        Assets.AddCharacter(sword.gameObject, CharacterTypes.Normal);

        NPCBehaviour archer = Unit("Archer", NPCTypes.Rangered, NPCWeapons.PROJECTILE, DeadType.ByRagdoll, new Vector3(1.5f, 3f, 1.5f), 70f, 12f, 4.5f, 400f, 9f);
        Assets.AddCharacter(archer.gameObject, CharacterTypes.Normal);

        // The Knight's retreat offset, retreat cooldown and stopping distance are set after `Unit`
        // returns, on top of its defaults.
        NPCBehaviour knight = Unit("Knight", NPCTypes.Cavalry, NPCWeapons.MELEE, DeadType.ByReplacingObject, new Vector3(2f, 3.5f, 4f), 150f, 25f, 8f, 25f, 3f);
        knight.GetComponent<NPCBehaviourType>().RetreatPointOffset = 10f;
        knight.GetComponent<NPCBehaviourType>().retreatCoolDown = 6f;
        knight.GetComponent<NavMeshAgent>().stoppingDistance = 2.5f;
        Assets.AddCharacter(knight.gameObject, CharacterTypes.Normal);

        NPCBehaviour tank = Unit("Tank", NPCTypes.Cars, NPCWeapons.PROJECTILE, DeadType.ByThrowingChild, new Vector3(3f, 2.5f, 4f), 250f, 30f, 4f, 625f, 12f);
        Throw(tank, "Turret", new Vector3(0f, 2.5f, 0f));
        tank.GetComponent<NPCBehaviourType>().RetreatPointOffset = 12f;
        tank.GetComponent<NPCBehaviourType>().retreatCoolDown = 4f;
        tank.GetComponent<NavMeshAgent>().stoppingDistance = 6f;
        Assets.AddCharacter(tank.gameObject, CharacterTypes.Normal);

        // The carrier holds both the Ship and the Plane as children, and the carrier is what gets
        // registered. The Plane itself never gets its own `Meta` entry.
        GameObject carrier = new GameObject("Carrier");
        carrier.AddComponent<AttributesSetter>();
        NPCBehaviour ship = Unit("Ship", NPCTypes.Ships, NPCWeapons.PROJECTILE, DeadType.ByAnimation, new Vector3(4f, 3f, 8f), 400f, 20f, 2f, 2500f, 15f);
        ship.transform.SetParent(carrier.transform, false);
        Assets.AddCharacter(carrier, CharacterTypes.Normal);
        NPCBehaviour plane = Unit("Plane", NPCTypes.AirWithContinueFire, NPCWeapons.SEQUENCIAL, DeadType.ByAnimation, new Vector3(2f, 1f, 2f), 80f, 6f, 9f, 100f, 1f);
        // `Unit` first set `StrafeRange` to the attack range of 100; this raises it to 400. The
        // Plane is the only `SEQUENCIAL` unit, so it alone has `DontShoot` false.
        plane.StrafeRange = 400f;
        Throw(plane, "Wing", new Vector3(1f, 0.5f, 0f));
        NPCBehaviourType air = plane.GetComponent<NPCBehaviourType>();
        air.Tier = AirForceTier.PatrolingAttack;
        air.rotatespeed = 180f;
        air.AttackRotateSpeed = 360f;
        // The ship was re-parented keeping its local position, which is the origin. The deck's
        // local position (0, 1.5, -2) is therefore also where the plane is put under the carrier.
        // The deck is a 3 x 3 x 3 trigger holding `PlaneParking`.
        GameObject deck = Ui.Node("Deck", ship.transform, new Vector3(0f, 1.5f, -2f));
        BoxCollider pad = deck.AddComponent<BoxCollider>();
        pad.isTrigger = true;
        pad.size = new Vector3(3f, 3f, 3f);
        PlaneParking park = deck.AddComponent<PlaneParking>();
        plane.transform.SetParent(carrier.transform, false);
        plane.transform.localPosition = deck.transform.localPosition;
        air.LandingPoint = deck.transform;
        park.PlaneToPark = plane.transform;
        park.PlaneToParkBehaviour = plane;

        NPCBehaviour kamikaze = Unit("Kamikaze", NPCTypes.Rangered, NPCWeapons.PROJECTILE, DeadType.ByReplacingObject, new Vector3(1.5f, 3f, 1.5f), 40f, 80f, 7f, 9f, 1f);
        kamikaze.GetComponent<NPCBehaviourType>().Era = NPCEra.Kamikaze;
        // This replaces the `Bullet` prefab that `Unit` assigned for `PROJECTILE` weapons.
        kamikaze.GetComponent<NPCWeapon>().BulletPrefab = Assets.Ray;
        Throw(kamikaze, "Bomb", new Vector3(0f, 2f, 0.5f));
        Assets.AddCharacter(kamikaze.gameObject, CharacterTypes.Normal);

        NPCBehaviour dragon = Unit("Dragon", NPCTypes.AirWithStaticFire, NPCWeapons.PROJECTILE, DeadType.ByAnimation, new Vector3(4f, 3f, 5f), 200f, 15f, 6f, 225f, 6f);
        Throw(dragon, "Head", new Vector3(0f, 3f, 2.5f));
        dragon.GetComponent<NPCBehaviourType>().DragonHitEffectParticle = Assets.Hit;
        Assets.AddCharacter(dragon.gameObject, CharacterTypes.Epic);

        NPCBehaviour giant = Unit("Giant", NPCTypes.Normal, NPCWeapons.MELEE, DeadType.ByAnimation, new Vector3(3f, 6f, 3f), 400f, 40f, 3f, 0f, 9f);
        // A value of 4 replaces the `Offset` of 1 that `Unit` gives every unit.
        giant.Offset = 4f;
        giant.GetComponent<NPCBehaviourType>().Era = NPCEra.Giant;
        giant.GetComponent<NPCBehaviourType>().GiantAnimationSpeed = 0.6f;
        Assets.AddCharacter(giant.gameObject, CharacterTypes.Epic);
    }

    /// <summary>
    /// `BoxCollider`, `NPCMovement`, `NPCBehaviourType` and `NPCWeapon` are read with
    /// `GetComponent` but never added in this method, so they must already be on `root` after the
    /// `AddComponent` calls above.
    /// </summary>
    static NPCBehaviour Unit(string name, NPCTypes type, NPCWeapons weapon, DeadType dead, Vector3 size, float health, float damage, float speed, float range, float delay)
    {
        GameObject root = new GameObject(name);
        root.AddComponent<AttributesSetter>();
        root.AddComponent<bl_Hud>();
        root.AddComponent<NavMeshAgent>();
        root.AddComponent<NavMeshObstacle>();
        NPCBehaviour npc = root.AddComponent<NPCBehaviour>();
        npc.Health = health;
        npc.Damage = damage;
        npc.AttackRange = range;
        npc.StrafeRange = range;
        npc.AttackDelay = delay;
        npc.Offset = 1f;
        // Only `SEQUENCIAL` weapons get `DontShoot` set to false.
        npc.DontShoot = weapon != NPCWeapons.SEQUENCIAL;
        npc.Clip = Assets.Clip(name + "Shout");
        BoxCollider box = root.GetComponent<BoxCollider>();
        // The collider is raised by half its height so its base rests on the root. For example,
        // height 3 gives a centre at y 1.5 spanning 0 to 3.
        box.center = Vector3.up * size.y / 2f;
        box.size = size;
        root.GetComponent<NPCMovement>().MoveSpeed = speed;

        GameObject model = Ui.Node("Model", root.transform, Vector3.zero);
        model.AddComponent<Animator>();
        npc.Rend = Assets.Shape<SkinnedMeshRenderer>(Ui.Node("Body", model.transform, Vector3.zero));
        npc.Rend.localBounds = new Bounds(Vector3.up * size.y / 2f, size);
        // The three level markers are children of the model, all placed at the top of the unit (y
        // = size.y).
        npc.Levels = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            npc.Levels[i] = Assets.Shape<MeshRenderer>(Ui.Node(i.ToString(), model.transform, Vector3.up * size.y)).gameObject;
        }

        NPCBehaviourType kind = root.GetComponent<NPCBehaviourType>();
        kind.Type = type;
        kind.DeadEffect = dead;
        kind.EffectPoint = Ui.Node("EffectPoint", root.transform, Vector3.up * size.y * 0.6f);
        kind.BloodEffect = Assets.Hit;
        kind.RagDoll = Assets.Ragdoll;
        kind.DeadReplacement = Assets.Wreck;
        kind.ApplyTorqueOnDead = true;
        // Every type except `Normal` and `Rangered` gets the explosion as its `Particle`.
        if (type != NPCTypes.Normal && type != NPCTypes.Rangered)
        {
            kind.Particle = Assets.Explosion;
        }

        NPCWeapon arms = root.GetComponent<NPCWeapon>();
        arms.Weapon = weapon;
        arms.AttackSound = Assets.Clip(name + "Weapon");
        // The muzzle point is at 70% of the height on the front face. For example, the Archer's
        // size (1.5, 3, 1.5) gives (0, 2.1, 0.75).
        Vector3 front = new Vector3(0f, size.y * 0.7f, size.z / 2f);
        if (weapon == NPCWeapons.MELEE)
        {
            Ui.Add<NPCMeleeWeaponAttack>("Weapon", model.transform);
        }
        else if (weapon == NPCWeapons.PROJECTILE)
        {
            Transform muzzle = Ui.Node("Muzzle", root.transform, front).transform;
            arms.BulletPrefab = Assets.Bullet;
            arms.ProjectileOrigin = new[] { muzzle };
            arms.spark = Assets.Spark;
            arms.SparkOrigin = new[] { muzzle };
            arms.OriginOffset = 1f;
        }
        else
        {
            Transform left = Ui.Node("GunL", root.transform, front + Vector3.left).transform;
            Transform right = Ui.Node("GunR", root.transform, front + Vector3.right).transform;
            arms.SequencialBulletPrefab = Assets.Bullet;
            // The origins run left, right, left, so shots alternate sides with the left gun used
            // twice in each cycle of three.
            arms.SequencialProjectileOrigin = new[] { left, right, left };
            arms.Sequencialspark = Assets.Spark;
            arms.SequencialSparkOrigin = new[] { left, right, left };
            arms.SequencialShootingDelay = 0.2f;
        }
        return npc;
    }

    /// <summary>
    /// Adds a `Body`-rendered child part at the given local position and makes it `ChildThrowing`.
    /// A second call would replace the reference but leave the first part in place.
    /// </summary>
    static void Throw(NPCBehaviour npc, string part, Vector3 position)
    {
        npc.GetComponent<NPCBehaviourType>().ChildThrowing = Assets.Shape<MeshRenderer>(Ui.Node(part, npc.transform, position)).gameObject;
    }
}
