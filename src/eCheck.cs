/// <summary>
/// The on/off settings of the options screen, kept by MUI_data. The numbers are saved and used as
/// indices (MUI_data.Set(int, bool)); Mission_AttackBase turns 8 (gyroscope steering) off for its
/// tutorial.
/// </summary>
public enum eCheck
{
	music = 0,
	sound = 1,
	fx = 2,
	observer = 3,
	night = 4,
	sailEachNight = 5,
	showSmokes = 6,
	batteryAim = 7,
	gyroscope = 8,
	performance_control = 9
}
