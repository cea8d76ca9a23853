
/// <summary>
/// Timed boosts; the minutes left of each are saved.
/// </summary>
public class ZGunBuff {
	public enum KIND {
		XP_DOUBLE = 0,
		COIN_DOUBLE,
	}
}
