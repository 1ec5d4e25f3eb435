/// <summary>
/// Declares plain int-backed enumerations. None sets explicit values, so each member's number is
/// its position counting from zero, and reordering or inserting members changes those numbers.
/// </summary>
public enum EnemyType
{
    Alien,
    Spider,
    FlyingCar,
    Ufo,
    Saw
}
public enum FloorType
{
    SecondFloor,
    FirstFloor
}

public enum HitType
{
    Wall,
    EnemyBody,
    Shield
}

public enum MenuType
{
    StartGame,
    Info,
    Quit
}

public enum PickupType
{
    ShotgunWeapon,
    LaserWeapon,
    RifleWeapon,
    RocketWeapon,
    Armor,
    BigHealth,
    HealerItem,
    SmallHealth
}

/// <summary>
/// None is 0, so a default-initialised field of this type reads as None.
/// </summary>
public enum PlayerStartPosition
{
    None,
    Start,
    FirstBuildingInside,
    FirstStair,
    BeforeWindow,
    InsideMainBuilding,
    OutsideMainBuilding,
    EndHangarStairs,
    Tower
}

public enum SlicedMeshSubmesh
{
    Default,
    CutFace
}

public enum TriggerType
{
    Collision,
    Trigger,
    Keyboard
}

public enum WeaponType
{
    Pistol,
    Shotgun,
    ShotgunBig,
    Rifle,
    RocketLauncher,
    Laser
}
