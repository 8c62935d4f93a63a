// Radar icon colours, the index of the Radar_on_sea prefab.
public enum eRadarColor { white = 0, red = 1, green = 2, blue = 3 }
