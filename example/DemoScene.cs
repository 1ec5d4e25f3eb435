/*
 * Builds the example's whole scene in code and keeps a handle on every part in public fields.
 * Create resets the engine and two static script flags, then runs the builders in a fixed order,
 * because later builders read fields that earlier ones filled. For instance, the player's health
 * and weapon handler take the HUD's GuiHandler, and the pause menu takes Player and Health.
 * Objects that are only ever cloned (shells, projectiles, effects and the enemy bullet) go through
 * Engine.MakePrefab, so they leave the scene and get no calls. Nothing wakes until the caller runs
 * Engine.Load.
 */
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The example's scene, built in code as the scene file would hold it: the player with health,
/// five weapons, upper-body aim and voice; the HUD; the pause menu and a checkpoint; the cursor;
/// a shotgun and an armour pickup; a robot spider to shoot and a killer saw.
/// Layers: 9 player, 12 enemy body parts, 14 projectiles, 2 the cursor and the saw's own trigger (shots pass it).
/// </summary>
public class DemoScene
{
    /// <summary>
    /// Each constant serves twice: as an object's layer and as a bit in the shots' masks, where
    /// layer n is bit 1 &lt;&lt; n. Changing one therefore keeps both in step; body parts, for
    /// example, are bit 1 &lt;&lt; 12 = 4096.
    /// </summary>
    public const int PlayerLayer = 9;
    public const int BodyPartLayer = 12;
    public const int ProjectileLayer = 14;
    /// <summary>The camera looks along -x from x 75, so the cursor, 75 in front of it, moves on the player's plane x 0.</summary>
    public const float CameraDistance = 75f;

    public GameObject Player, PlayerCenter, UpperBody, MouseCursor, Camera, PauseCanvas, RetryButton, VirtualCamera;
    public GameObject Spider, Saw, ShotgunPickup, ArmorPickup, Checkpoint;
    public GameObject[] WeaponModels = new GameObject[5];
    public WeaponManager[] Managers = new WeaponManager[5];
    public Transform[] Bones;
    public PlayerHealth Health;
    public WeaponHandler Weapons;
    public PlayerUpperBodyRotater UpperBodyRotater;
    public PlayerVocal Vocal;
    public GuiHandler Gui;
    public PauseMenu Pause;
    public Animator PlayerAnimator;
    public EnemyHealthManager SpiderHealth;

    /// <summary>
    /// Builds the scene from scratch and leaves it unloaded, so a caller may add to it before
    /// Engine.Load().
    /// </summary>
    public static DemoScene Create()
    {
        // Reset clears anything left from an earlier scene and puts the engine in building mode,
        // so none of the components added below gets Awake or OnEnable until Engine.Load.
        Engine.Reset("DemoScene");
        // These statics live on the script classes and outlast Engine.Reset, so without these two
        // lines a second Create could start paused or with IsAnimating still set.
        PauseMenu.IsPaused = false;
        WeaponHandler.IsAnimating = false;
        var scene = new DemoScene();
        // The HUD comes first, since BuildPlayer hands Gui to PlayerHealth and WeaponHandler. The
        // player comes before the pause menu, which copies Player and Health and would get nulls
        // earlier.
        scene.BuildHud();
        scene.BuildPlayer();
        scene.BuildPauseMenu();
        scene.BuildCursor();
        scene.BuildPickupsAndCheckpoint();
        scene.BuildEnemies();
        return scene;
    }

    private void BuildHud()
    {
        var hud = Build.Obj("HUD");
        Gui = hud.AddComponent<GuiHandler>();
        Gui.HealthMask = Build.Obj("HealthBar", hud.transform).AddComponent<RectMask2D>();
        Gui.ShieldMask = Build.Obj("ShieldBar", hud.transform).AddComponent<RectMask2D>();
        Gui.HealthImage = Gui.HealthMask.gameObject.AddComponent<Image>();
        Gui.ShieldImage = Gui.ShieldMask.gameObject.AddComponent<Image>();
        Gui.PistolIcon = Build.Obj("PistolIcon", hud.transform);
        Gui.ShotgunIcon = Build.Obj("ShotgunIcon", hud.transform);
        Gui.RifleIcon = Build.Obj("RifleIcon", hud.transform);
        Gui.RocketIcon = Build.Obj("RocketIcon", hud.transform);
        Gui.LaserIcon = Build.Obj("LaserIcon", hud.transform);
        Gui.AmmoText = Build.Obj("AmmoText", hud.transform).AddComponent<TextMeshProUGUI>();
    }

    private void BuildPlayer()
    {
        // A root object at the origin on layer 9, which is bit 512. The enemy bullet's mask holds
        // that bit and the projectiles' mask lacks it.
        Player = Build.Obj("Player", null, Vector3.zero, PlayerLayer);
        Build.Box(Player, new Vector3(1, 2, 1)).center = new Vector3(0, 1, 0);
        PlayerCenter = Build.Obj("PlayerCenter", Player.transform, new Vector3(0, 1, 0), PlayerLayer, "Player_Center");
        PlayerAnimator = Player.AddComponent<Animator>();

        Vocal = Player.AddComponent<PlayerVocal>();
        Build.Audio(Player);
        Vocal.Hit1 = Build.Clip("Hit1", 0.5f);
        Vocal.Hit2 = Build.Clip("Hit2", 0.5f);
        Vocal.ItemPickup1 = Build.Clip("ItemPickup1", 0.5f);
        Vocal.ItemPickup2 = Build.Clip("ItemPickup2", 0.5f);

        // PlayerHealth.UpdateGui calls GuiHandler without a null check, so this must be set before
        // any damage, armour or health is given.
        Health = Player.AddComponent<PlayerHealth>();
        Health.GuiHandler = Gui;

        // PlayerUpperBodyRotater measures its angle to the cursor from this point, 1.4 above the
        // player's feet.
        UpperBody = Build.Obj("UpperBody", Player.transform, new Vector3(0, 1.4f, 0), PlayerLayer);
        UpperBodyRotater = UpperBody.AddComponent<PlayerUpperBodyRotater>();
        // Two bones, so each weapon takes two slots of each pose array and five weapons need 10.
        // PlayerUpperBodyRotater.Start reads slot (weapon - 1) * Bones.Length + bone, so adding a
        // bone means growing the arrays and the loop below together.
        Bones = new[] { Build.Obj("Spine", UpperBody.transform).transform, Build.Obj("RightArm", UpperBody.transform).transform };
        UpperBodyRotater.Bones = Bones;
        UpperBodyRotater.Up_90 = new Vector3[10];
        UpperBodyRotater.Front_0 = new Vector3[10];
        UpperBodyRotater.Down_90 = new Vector3[10];
        // Worked example for weapon 3: spine slot 4 gets up (-35, 0, 0), front (3, 0, 0) and down
        // (35, 0, 0), and arm slot 5 gets up (0, 0, 63), front (0, 0, 3) and down (0, 0, -63).
        for (int weapon = 1; weapon <= 5; weapon++)
        {
            // Spine bends about x, the arm about z; each weapon holds its own poses.
            int spine = (weapon - 1) * 2, arm = spine + 1;
            UpperBodyRotater.Up_90[spine] = new Vector3(-(20 + 5 * weapon), 0, 0);
            UpperBodyRotater.Front_0[spine] = new Vector3(weapon, 0, 0);
            UpperBodyRotater.Down_90[spine] = new Vector3(20 + 5 * weapon, 0, 0);
            UpperBodyRotater.Up_90[arm] = new Vector3(0, 0, 60 + weapon);
            UpperBodyRotater.Front_0[arm] = new Vector3(0, 0, weapon);
            UpperBodyRotater.Down_90[arm] = new Vector3(0, 0, -(60 + weapon));
        }

        Weapons = Player.AddComponent<WeaponHandler>();
        Weapons.GuiHandler = Gui;
        Weapons.PlayerUpperBodyRotater = UpperBodyRotater;
        Weapons.animator = PlayerAnimator;
        Weapons.WeaponChangeAudio = Build.Audio(Player, "WeaponChange", 0.3f);

        // Parallel arrays: index i pairs a name with its type, in the same order as WeaponModels,
        // Managers and the Weapons fields assigned below.
        string[] names = { "Pistol", "Shotgun", "Rifle", "RocketLauncher", "Laser" };
        WeaponType[] types = { WeaponType.Pistol, WeaponType.Shotgun, WeaponType.Rifle, WeaponType.RocketLauncher, WeaponType.Laser };
        var rifleShell = Shell("RifleShell");
        var shotgunShell = Shell("ShotgunShell");
        for (int i = 0; i < 5; i++)
        {
            WeaponModels[i] = Build.Obj(names[i] + "Model", UpperBody.transform);
            WeaponModels[i].SetActive(i == 0);
            Managers[i] = Manager(names[i], types[i], rifleShell, shotgunShell);
        }
        Weapons.PistolObject = WeaponModels[0];
        Weapons.ShotgunObject = WeaponModels[1];
        Weapons.RifleObject = WeaponModels[2];
        Weapons.RocketLauncherObject = WeaponModels[3];
        Weapons.LaserObject = WeaponModels[4];
        Weapons.PistolManagerObject = Managers[0].gameObject;
        Weapons.ShotgunManagerObject = Managers[1].gameObject;
        Weapons.RifleManagerObject = Managers[2].gameObject;
        Weapons.RocketManagerObject = Managers[3].gameObject;
        Weapons.LaserManagerObject = Managers[4].gameObject;
    }

    private static GameObject Shell(string name)
    {
        var shell = Build.Obj(name);
        shell.AddComponent<Rigidbody>().useGravity = false;
        shell.AddComponent<ShellForceScript>();
        shell.AddComponent<LifeTimeScript>().lifeTime = 1f;
        return Engine.MakePrefab(shell);
    }

    private WeaponManager Manager(string name, WeaponType type, GameObject rifleShell, GameObject shotgunShell)
    {
        // Each manager is its own child of the player at height 1.2 on layer 9, with muzzle, shell
        // exit and projectile hole placed along its local z.
        var go = Build.Obj(name + "Manager", Player.transform, new Vector3(0, 1.2f, 0), PlayerLayer);
        var manager = go.AddComponent<WeaponManager>();
        manager.WeaponType = type;
        manager.WeaponHandler = Weapons;
        manager.PlayerObj = Player;
        manager.Muzzle_Object = Build.Obj("Muzzle", go.transform, new Vector3(0, 0, 0.6f));
        manager.Muzzle_Flash_Sprite_1 = Build.Obj("Flash1", manager.Muzzle_Object.transform).AddComponent<SpriteRenderer>();
        manager.Muzzle_Flash_Sprite_2 = Build.Obj("Flash2", manager.Muzzle_Object.transform).AddComponent<SpriteRenderer>();
        // Five AudioSources on one object, each with its own clip. Build.Clip makes seconds ×
        // 44100 mono samples, so 0.3 seconds gives 13230.
        manager.SFX_Start = Build.Audio(go, name + "Start", 0.3f);
        manager.SFX_Loop = Build.Audio(go, name + "Loop", 1f);
        manager.SFX_End = Build.Audio(go, name + "End", 0.3f);
        manager.SFX_Recoil = Build.Audio(go, name + "Recoil", 0.4f);
        manager.Empty = Build.Audio(go, name + "Empty", 0.2f);
        manager.ShellOutObj = Build.Obj("ShellOut", go.transform, new Vector3(0, 0.1f, 0.2f));
        manager.ProjectileHole = Build.Obj("ProjectileHole", go.transform, new Vector3(0, 0, 0.7f));
        manager.RifleShell = rifleShell;
        manager.ShotgunShell = shotgunShell;
        manager.Projectile = Projectile(name + "Projectile", type);
        return manager;
    }

    /// <summary>A shot that hits the default layer and enemy body parts; the player's own layer is not in its mask.</summary>
    public static GameObject Projectile(string name, WeaponType type)
    {
        var go = Build.Obj(name, null, Vector3.zero, ProjectileLayer);
        go.AddComponent<Rigidbody>().useGravity = false;
        Build.Box(go, new Vector3(0.2f, 0.2f, 0.2f), true);
        var script = go.AddComponent<ProjectileScript>();
        script.WeaponType = type;
        // Bits 0 and 12 make 1 | 4096 = 4097. The player's bit 512 and bit 4 of layer 2 (the
        // cursor and the saw's trigger) are absent.
        script.CollisonMask = (1 << 0) | (1 << BodyPartLayer);
        script.LifeTimeScript = go.AddComponent<LifeTimeScript>();
        script.LifeTimeScript.lifeTime = 3f;
        script.RichocetPrefab = Build.Effect("Ricochet");
        script.ShieldRichocetPrefab = Build.Effect("ShieldRicochet");
        script.GreenBloodParticles = Build.Effect("GreenBlood");
        script.RichocetParticles = Build.Effect("RicochetParticles");
        if (type == WeaponType.RocketLauncher)
        {
            script.ExplosionObj = RocketExplosion();
        }
        if (type == WeaponType.Laser)
        {
            script.ExplosionObj = Build.Effect("LaserExplosion");
            script.AdditionalEffect = Engine.MakePrefab(Build.Obj("ElectroBall"));
            script.AudioSfx = Build.SoundEffect("LaserBlast", 1f);
            // This AudioSource sits on the projectile itself, so when the prefab is cloned the
            // field is pointed at the clone's own copy.
            script.AudioEffect1 = Build.Audio(go, "LaserAttach", 0.5f);
        }
        return Engine.MakePrefab(go);
    }

    private static GameObject RocketExplosion()
    {
        // The rocket's blast: a kinematic 4 × 4 × 4 trigger on the projectile layer with
        // IsExplosion set, lasting half a second. Its mask, 4096, holds body parts only, without
        // the default layer that projectiles test.
        var go = Build.Obj("RocketExplosion", null, Vector3.zero, ProjectileLayer);
        go.AddComponent<Rigidbody>().isKinematic = true;
        Build.Box(go, new Vector3(4, 4, 4), true);
        var script = go.AddComponent<ProjectileScript>();
        script.WeaponType = WeaponType.RocketLauncher;
        script.IsExplosion = true;
        script.CollisonMask = 1 << BodyPartLayer;
        go.AddComponent<ExplosionArea>();
        go.AddComponent<LifeTimeScript>().lifeTime = 0.5f;
        return Engine.MakePrefab(go);
    }

    private void BuildPauseMenu()
    {
        var menu = Build.Obj("PauseMenu");
        Pause = menu.AddComponent<PauseMenu>();
        PauseCanvas = Build.Obj("PauseCanvas", menu.transform);
        RetryButton = Build.Obj("RetryButton", PauseCanvas.transform);
        Pause.PauseMenuCanvas = PauseCanvas;
        Pause.LoadLastCheckpointButton = RetryButton;
        Pause.MouseCursor = Build.Obj("MenuCursor", menu.transform);
        Pause.Player = Player;
        Pause.PlayerHealthScript = Health;
        VirtualCamera = Build.Obj("VirtualCamera");
        VirtualCamera.AddComponent<CinemachineVirtualCamera>();
        Pause.VirtualCamera = VirtualCamera;
    }

    private void BuildCursor()
    {
        // Placed at (75, 1, 0) and turned -90° about y, so its forward (0, 0, 1) becomes (-1, 0,
        // 0), toward the player's plane. Its right becomes +z, so screen x grows with world z.
        Camera = Build.Obj("MainCamera", null, new Vector3(CameraDistance, 1, 0), 0, "MainCamera");
        Camera.transform.localRotation = Quaternion.Euler(0, -90, 0);
        Camera.AddComponent<Camera>();

        // Layer 2 keeps the cursor out of both shot masks. The Mouse_Center tag is what
        // PlayerUpperBodyRotater.Start looks up to aim at.
        MouseCursor = Build.Obj("MouseCursor", null, Vector3.zero, 2, "Mouse_Center");
        MouseCursor.AddComponent<MeshRenderer>();
        Build.Box(MouseCursor, new Vector3(0.5f, 0.5f, 0.5f), true);
        MouseCursor.AddComponent<Mouse_Controller>();
        MouseCursor.AddComponent<MouseEnemyDetector>();
        // The centre of a 1280 × 720 screen, which ScreenPoint maps to (0, 1, 0), the camera's own
        // height.
        Input.mousePosition = new Vector3(640, 360, 0);
    }

    /// <summary>Pixels that put the cursor at the world point (0, y, z), as the camera maps them.</summary>
    public static Vector3 ScreenPoint(float y, float z)
    {
        // With a 60° vertical field of view (half angle π/6), the visible height at distance 75 is
        // 2 × 75 × tan 30° ≈ 86.6 units over 720 pixels, about 0.1203 units a pixel.
        float unitsPerPixel = 2f * CameraDistance * (float)System.Math.Tan(System.Math.PI / 6) / 720f;
        // Offsets from the screen centre: world z maps to screen x and y - 1 maps to screen y.
        // ScreenPoint(1, 3) gives about (664.9, 360).
        return new Vector3(640 + z / unitsPerPixel, 360 + (y - 1) / unitsPerPixel, 0);
    }

    private void BuildPickupsAndCheckpoint()
    {
        // Everything lies along the player's z line: the shotgun 3 ahead, the armour 3 behind and
        // the checkpoint 6 behind. Later, the spider stands at z 12 and the saw at -25.
        ShotgunPickup = Pickup("ShotgunPickup", PickupType.ShotgunWeapon, new Vector3(0, 0.5f, 3));
        ArmorPickup = Pickup("ArmorPickup", PickupType.Armor, new Vector3(0, 0.5f, -3));
        Checkpoint = Build.Obj("Checkpoint", null, new Vector3(0, 1, -6));
        Build.Box(Checkpoint, new Vector3(1, 2, 1), true);
        Checkpoint.AddComponent<CheckpointTrigger>();
    }

    public static GameObject Pickup(string name, PickupType type, Vector3 position)
    {
        var go = Build.Obj(name, null, position);
        Build.Box(go, Vector3.one, true);
        var pickup = go.AddComponent<PickupHandler>();
        pickup.PickupType = type;
        pickup.ShotGun = Build.Obj("ShotgunModel", go.transform);
        pickup.Laser = Build.Obj("LaserModel", go.transform);
        pickup.Rifle = Build.Obj("RifleModel", go.transform);
        pickup.Rocket = Build.Obj("RocketModel", go.transform);
        pickup.Armor = Build.Obj("ArmorModel", go.transform);
        pickup.BigHealth = Build.Obj("BigHealthModel", go.transform);
        pickup.Healer = Build.Obj("HealerModel", go.transform);
        pickup.SmallHealth = Build.Obj("SmallHealthModel", go.transform);
        var sfx = Build.Obj("PickupSfx");
        Build.Audio(sfx);
        sfx.AddComponent<LifeTimeScript>().lifeTime = 1f;
        pickup.SimpleAudioSfxPrefab = Engine.MakePrefab(sfx);
        pickup.WeaponPickupAudio = Build.Clip("WeaponPickup", 0.8f);
        pickup.ShieldPickupAudio = Build.Clip("ShieldPickup", 0.8f);
        pickup.HealthPickupAudio = Build.Clip("HealthPickup", 0.8f);
        pickup.BigHealthPickupAudio = Build.Clip("BigHealthPickup", 0.8f);
        return go;
    }

    private void BuildEnemies()
    {
        // The spider's root stays on the default layer. Only its body part, on layer 12, is in the
        // shots' masks.
        Spider = Build.Obj("RobotSpider", null, new Vector3(0, 0, 12));
        Spider.AddComponent<Rigidbody>().useGravity = false;
        var spider = Spider.AddComponent<RobotSpiderAI>();
        spider.SpiderAnimator = Spider.AddComponent<Animator>();
        spider.MovingAudioSource = Build.Audio(Spider, "SpiderMoving", 1f);
        spider.ShootingAudioSource = Build.Audio(Spider, "SpiderShooting", 0.5f);
        spider.FireHoleLeft = Build.Obj("FireHoleLeft", Spider.transform, new Vector3(0, 0.5f, -0.8f)).transform;
        spider.FireHoleRight = Build.Obj("FireHoleRight", Spider.transform, new Vector3(0, 0.5f, 0.8f)).transform;
        spider.ElectricityBallPrefab = EnemyBullet("ElectricityBall");
        SpiderHealth = Spider.AddComponent<EnemyHealthManager>();
        SpiderHealth.enemyType = EnemyType.Spider;
        SpiderHealth.ExplosionPrefab = Build.Effect("SpiderExplosion", 1f);
        BodyPart("SpiderBody", Spider, SpiderHealth, "AlienBody", new Vector3(0, 0.5f, 0), new Vector3(1.2f, 1, 1.2f));

        // The saw's own 1 × 1 × 1 trigger is on layer 2, outside the shot masks. The larger 1.2
        // body part below, on layer 12, is what shots hit.
        Saw = Build.Obj("KillerSaw", null, new Vector3(0, 0.5f, -25), 2);
        Saw.AddComponent<Rigidbody>().useGravity = false;
        Build.Box(Saw, Vector3.one, true);
        Saw.AddComponent<KillerSawAI>().KillerModelAnimator = Saw.AddComponent<Animator>();
        var sawHealth = Saw.AddComponent<EnemyHealthManager>();
        sawHealth.enemyType = EnemyType.Saw;
        sawHealth.ExplosionPrefab = Build.Effect("SawExplosion", 1f);
        BodyPart("SawBody", Saw, sawHealth, "AlienBody", Vector3.zero, new Vector3(1.2f, 1.2f, 1.2f));
    }

    /// <summary>A hit collider on the body-part layer, joined to its enemy's health.</summary>
    public static AlienColConnector BodyPart(string name, GameObject enemy, EnemyHealthManager health, string tag, Vector3 localPosition, Vector3 size)
    {
        // Layer 12 puts the part in both projectile masks. The connector joins it to the given
        // EnemyHealthManager, so several parts can feed one health.
        var part = Build.Obj(name, enemy.transform, localPosition, BodyPartLayer, tag);
        Build.Box(part, size);
        var connector = part.AddComponent<AlienColConnector>();
        connector.EnemyHealthManagerScript = health;
        return connector;
    }

    /// <summary>An enemy shot that hurts the player and stops on the default layer.</summary>
    public static GameObject EnemyBullet(string name)
    {
        var go = Build.Obj(name);
        go.AddComponent<Rigidbody>().useGravity = false;
        Build.Box(go, new Vector3(0.3f, 0.3f, 0.3f), true);
        // Bits 0 and 9 make 1 | 512 = 513, so body parts, projectiles and the cursor are not in
        // it.
        go.AddComponent<AlienBulletCollison>().CollisonMask = (1 << 0) | (1 << PlayerLayer);
        go.AddComponent<LifeTimeScript>().lifeTime = 3f;
        return Engine.MakePrefab(go);
    }
}
