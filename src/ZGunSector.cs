
/// <summary>
/// The sectors of the map; a stage scene is named after its sector.
/// </summary>
public class ZGunSector {
	public enum KIND {
		BEGIN_00 = 0,
		BEGIN_01,
		BEGIN_02,
	}
}
