/*
 * Stores the simulation-mode flag in player preferences as an int, 1 for true and 0 otherwise,
 * defaulting to off.
 */
using Server;

public static class SimulationSettings
{
    private const string KEY = "SimulationSettings.isSimulationMode";

    public static bool isSimulationMode
    {
        get { return PlayerPrefsModifyHelper.GetInt(KEY, 0) != 0; }
        set { PlayerPrefsModifyHelper.SetInt(KEY, value ? 1 : 0); }
    }
}
