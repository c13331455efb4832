/// <summary>
/// Twenty particle effect kinds numbered implicitly 0 to 19 in declared order, so inserting one
/// shifts every later number.
/// </summary>
public enum ParticleType
{
    SmokePuff,
    LightAir,
    Misc,
    Stars,
    LightGlowAir,
    PowderExplosion,
    ExplosionStarSmoke,
    Shining,
    ProdItem,
    FoodPlantFeed,
    Gather,
    HideInSmoke,
    StarYellow,
    StarWhite,
    StarBlue,
    SpiritFire,
    BlueLights,
    YellowLights,
    ProfessorSmoke,
    StarsHelp
}
