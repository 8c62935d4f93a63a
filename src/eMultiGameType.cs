// Multiplayer game types; PvP is 0, the default of the stored setting.
public enum eMultiGameType { eMultiGameTypePvP = 0, eMultiGameTypePvE = 1 }
