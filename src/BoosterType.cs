/// <summary>
/// Booster kinds, which BallColors maps to and from ball colours.
/// </summary>
public enum BoosterType
{
    Bomb,
    ColorDestroyer,
    Destroyer,
    LightningBolt
}
