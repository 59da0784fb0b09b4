/// <summary>
/// The scenes of the game's build.
/// </summary>
public enum RRScene
{
	Unknown,
	Empty,
	OpeningSplash,
	MainMenu,
	Garage,
	FullSpectrumHighway,
	ImminentDeath,
	DevilsCave,
	DevilsBridge,
	RagingPlateaus,
	RidgeRampage,
	Thundersnow,
	AmericasRuins
}
