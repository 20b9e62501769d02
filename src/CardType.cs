/// <summary>
/// Lists the card kinds as integer codes; NONE is -1, and the others run from 0 to 17.
/// </summary>
public enum CardType
{
	NONE = -1,
	ATTACK = 0,
	DEFUSE = 1,
	SKIP = 2,
	FUTURE = 3,
	SHUFFLE = 4,
	EXPLOSION = 5,
	BURN = 6,
	TRAP = 7,
	STEAL = 8,
	DUPLICATE = 9,
	MASS_ATTACK = 10,
	MASS_BURN = 11,
	DRAW_CARD = 12,
	GOLD_SKIP = 13,
	COIN_CARD = 14,
	RETURN_CARD = 15,
	CLONE_CARD = 16,
	BOMB_CARD = 17,
}
