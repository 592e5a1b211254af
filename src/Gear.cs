/// <summary>
/// A gear item as read from the Gears XML by GearManager: its slot, price and look, an optional
/// characteristic bonus, and the mission and medal that unlock it.
/// </summary>
public class Gear
{
	public enum SlotType
	{
		GearGloves,
		GearBoots,
		GearPants,
		GearHat,
		GearJacket,
		GearTop,
		GearShinBoots,
		GearBells,
		GearSaddle,
		GearSaddleCloth,
		GearEarNet
	};

	public int Id;
	public SlotType Type;
	public int Price;
	public string LocalStringConstant;
	public string TextureName;
	public string MeshName;
	public int MaterialIndex;
	/// <summary>
	/// Stays HorseCarac.Aucun when the XML gives no bonus characteristic.
	/// </summary>
	public HorseCarac BonusCarac = HorseCarac.Aucun;
	public int BonusValue;
	public string Unlock_Mission;
	public MissionScript.Medal Unlock_Medal;
}
