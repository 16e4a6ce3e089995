/// <summary>
/// Numeric values may be stored or indexed elsewhere, so reordering breaks them.
/// </summary>
public enum CollectableType
{
	// Do not change the order of these collectibles!
	Coin = 0,
	SpeedBoostSmall,
	SpeedBoostLarge,
	HealthBoostSmall,
	HealthBoostLarge,
	CoinMagnet,
	MultiplierBoost,
	CoinBoost,
	Invincible,
	VehicleSwap,
	Sirens,
	Cone,
	FruitStand,
	Barrel,
	/// <summary>
	/// Always last, so its value equals the number of real collectibles.
	/// </summary>
	TotalCollectibles
};
