/// <summary>
/// Power-up types, in the order of PowerUpManager's lists.
/// </summary>
public enum PowerUp {
    SniperSlowdown,
    CarsSlowdown,
    BarrelSlowdown,
    BombMalfunction,
    FasterDefus,
    MoreMoneyCoins,
    MoreTimeCoins,
    Magnet,
    GrenadierSlowdown
}
