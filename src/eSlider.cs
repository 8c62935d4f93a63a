/// <summary>
/// The 0..1 settings kept by MUI_data. usage and level name the one move-amount slider of the cargo
/// helpers; quality and GameQuality the one graphics-quality slider.
/// </summary>
public enum eSlider
{
	music = 0,
	soundVolume = 1,
	fx = 2,
	quality = 3,
	GameQuality = quality,
	flat_resolution = 4,
	vegetation = 5,
	BankScale = 6,
	observer = 7,
	usage = 8,
	level = usage,
	GoldHm = 9
}
