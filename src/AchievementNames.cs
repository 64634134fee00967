/// <summary>
/// Names twenty-eight achievements as enum constants, which C# numbers from zero in declaration
/// order, so inserting or reordering members changes the integer value of every later member.
/// </summary>
public enum AchievementNames{

		ClimateExplorer,
		ClimateWinner,
		ClimateBuilder,
		AllSectors,
		Win90Rounds,
		Win60Rounds,
		Win20thCentury,
		ZeroEmissions,
		WinBefore3rdPoint,
		WinBefore2ndPoint,
		WinBefore1stPoint,
		WinDespite7thPoint,
		AllCards,
		Crises20,
		Crises100,
		WinFracking,
		WinVR,
		WinGenetics,
		WinHardcore,
		WinHardcore80Rounds,
		WinIndustry,
		WinEcosystems,
		WinEcosymbiosis,
		WinNewPlanet,
		WinNoTech,
		WinAll,
		WinStreak,
		WinThermostat
	}
