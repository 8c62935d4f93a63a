// Kinds of map location.
public enum eLoc { town, @base, mission, multiplayer }
