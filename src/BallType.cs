/// <summary>
/// Normal is a plain coloured gem; boosters come from the booster buttons and seashells, the
/// special booster from skin 3.
/// </summary>
public enum BallType
{
    Normal,
    Booster,
    SpecialBooster
}
